using UnityEngine;
using UnityEngine.UI;

namespace States
{
    /// <summary>
    /// No translation tables ship, so a refresh shows the default text.
    /// </summary>
    public class TranslateText : MonoBehaviour
    {
        public string translationKey;
        public string defaultText;

        public void ForceRefresh()
        {
            GetComponent<Text>().text = defaultText;
        }
    }
}

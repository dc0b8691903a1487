using Common.Managers;
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    /// <summary>
    /// Makes its pattern the held one and closes the picker, unless the lock overlay (child 1)
    /// shows.
    /// </summary>
    public class ChoosePatternButtonController : MonoBehaviour
    {
        public int patternNo;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!transform.GetChild(1).gameObject.activeSelf)
                {
                    ExampleInventory.HeldPattern = patternNo;
                    Manager.Get<StateMachineManager>().PopState();
                }
            });
        }
    }
}

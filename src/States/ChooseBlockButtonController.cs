using Common.Managers;
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    /// <summary>
    /// Makes its block the held one and closes the menu, unless the lock overlay (child 1) shows.
    /// </summary>
    public class ChooseBlockButtonController : MonoBehaviour
    {
        public int priority;
        public ushort blockID;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (!transform.GetChild(1).gameObject.activeSelf)
                {
                    ExampleInventory.HeldBlock = blockID;
                    Manager.Get<StateMachineManager>().PopState();
                }
            });
        }
    }
}

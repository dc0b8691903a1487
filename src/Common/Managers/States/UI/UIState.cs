using UnityEngine;

namespace Common.Managers.States.UI
{
    public class UIConnector : MonoBehaviour
    {
    }

    /// <summary>
    /// A state shown by connector T, copied from the prefab Resources holds under T's type name.
    /// </summary>
    public class UIState<T> : State where T : UIConnector
    {
        protected T connector;

        public override void StartState(StartParameter parameter)
        {
            base.StartState(parameter);
            connector = Object.Instantiate(Resources.Load<GameObject>(typeof(T).Name)).GetComponent<T>();
            connector.gameObject.SetActive(true);
        }

        public override void EndState()
        {
            Object.Destroy(connector.gameObject);
            base.EndState();
        }
    }
}

/*
 * An empty UI connector for the loading state, adding nothing to UIConnector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Common.Managers;
using Common.Managers.States.UI;

namespace States
{
    public class LoadingStateConnector : UIConnector
    {
    }
}

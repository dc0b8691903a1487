/*
 * An empty UI connector for the level-loading state, adding nothing to UIConnector.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Common.Managers;
using Common.Managers.States.UI;
using States;

namespace States
{
    public class LoadLevelStateConnector : UIConnector
    {
    }
}

/*
 * A manager whose FrequentSave writes pending PlayerPrefs changes to disk.
 */
using Common.Managers;
using UnityEngine;

namespace Gameplay
{
    public class GameCallbacksManager : Manager
    {
        public void FrequentSave()
        {
            PlayerPrefs.Save();
        }
    }
}

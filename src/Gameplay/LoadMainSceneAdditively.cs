/*
 * Starts an additive load of "MainScene" in Start, then calls onLoaded on every Update once the
 * load is done, so the listener has to stop it, for example by destroying this object.
 */
using UnityEngine;
using Gameplay;

namespace Gameplay {
	public class LoadMainSceneAdditively : MonoBehaviour {

		public delegate void OnLoaded();
		public OnLoaded onLoaded;

		private AsyncOperation loadOperation;

		private void Start () {
			loadOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("MainScene", UnityEngine.SceneManagement.LoadSceneMode.Additive);
		}

		private void Update () {
			if (loadOperation.isDone) {
				if (onLoaded != null)
					onLoaded ();
			}
		}
	}
}

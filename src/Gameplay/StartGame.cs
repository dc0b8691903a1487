/*
 * On Awake it attaches an additive main-scene loader. When the load is done, it switches to
 * LoadingState and destroys its own object.
 */
using UnityEngine;
using Gameplay;
using Common.Managers;
using States;

namespace Gameplay {
	public class StartGame : MonoBehaviour {

		private void Awake() {
			var loadOnStart = gameObject.AddComponent<LoadMainSceneAdditively>();
			loadOnStart.onLoaded = OnMainSceneLoaded;	
		}

		private void OnMainSceneLoaded () {
            Manager.Get<StateMachineManager>().SetState<LoadingState>();
			// The loader sits on this same object, so destroying it also ends the loader's
			// per-frame callbacks.
			Destroy (this.gameObject);
		}
	}
}

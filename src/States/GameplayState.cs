/*
 * Defines the in-game UI connector and the gameplay state that drives it. The connector forwards
 * pause and paint clicks to delegates, shows the fall button only in flying mode, and reveals
 * diagonal arrows next to held cardinal ones. On start, the state points those delegates at
 * handlers that push PauseState or PatternState. On every update it records the whole minutes
 * since startup.
 */
using UnityEngine;
using Common.Managers;
using Common.Managers.States;
using GameUI;
using GameUIScripted;
using Common.Waterfall;

namespace States
{
	public class GameplayStateStartParameter : StartParameter
	{
		public bool resuming;
	}

    public class GameplayStateConnector : Common.Managers.States.UI.UIConnector
    {
		public UnityEngine.UI.Button pauseButton;
		public UnityEngine.UI.Button addButton;
		public UnityEngine.UI.Image addButtonBlockImage;
		public UnityEngine.UI.Button digButton;
		public UnityEngine.UI.Button paintButton;
		public UnityEngine.UI.Button doorButton;
		public UnityEngine.UI.Button mountMobButton;
		public UnityEngine.UI.Button rotateBlockButton;

		public SimpleRepeatArea leftArrowButton;
		public SimpleRepeatArea rightArrowButton;
		public SimpleRepeatArea upArrowButton;
		public SimpleRepeatArea downArrowButton;
		public SimpleRepeatArea jumpButton;
		public SimpleRepeatArea fallButton;
		public SimpleRepeatArea upLeftArrowButton;
		public SimpleRepeatArea upRightArrowButton;
		public SimpleRepeatArea downLeftArrowButton;
		public SimpleRepeatArea downRightArrowButton;
		public SimpleRepeatButton rotateButton;
		public RectTransform crosspromoPivot;

		public delegate void OnButtonClicked();
		public OnButtonClicked onPauseButtonClicked;
		public OnButtonClicked onPaintButtonClicked;

		/// <summary>
		/// The listeners are added once, but each lambda checks its delegate at click time, so the
		/// state can assign the delegate later or a click can arrive with none set.
		/// </summary>
		protected virtual void Start () {
			pauseButton.onClick.AddListener (() => {
				if (onPauseButtonClicked != null)
					onPauseButtonClicked();
			});

			paintButton.onClick.AddListener (() => {
				if (onPaintButtonClicked != null)
					onPaintButtonClicked();
			});
		}

		protected virtual void FixedUpdate()
		{
			// This is rechecked every physics step, so the fall button follows mode changes made
			// elsewhere.
			if (Gameplay.GlobalSettings.mode == Gameplay.GlobalSettings.MovingMode.FLYING)
			{
				fallButton.gameObject.SetActive(true);
			}
			else
			{
				fallButton.gameObject.SetActive(false);
			}

			// A diagonal appears when either adjacent cardinal is held, and it stays visible while
			// it is pressed itself. For example, if up and left are released but up-left is still
			// held, up-left stays on.
			if (upArrowButton.pressed || leftArrowButton.pressed)
				upLeftArrowButton.gameObject.SetActive(true);
			else if (!upLeftArrowButton.pressed)
				upLeftArrowButton.gameObject.SetActive(false);

			if (upArrowButton.pressed || rightArrowButton.pressed)
				upRightArrowButton.gameObject.SetActive(true);
			else if (!upRightArrowButton.pressed)
				upRightArrowButton.gameObject.SetActive(false);

			if (downArrowButton.pressed || leftArrowButton.pressed)
				downLeftArrowButton.gameObject.SetActive(true);
			else if (!downLeftArrowButton.pressed)
				downLeftArrowButton.gameObject.SetActive(false);

			if (downArrowButton.pressed || rightArrowButton.pressed)
				downRightArrowButton.gameObject.SetActive(true);
			else if (!downRightArrowButton.pressed)
				downRightArrowButton.gameObject.SetActive(false);
		}
    }

    public class ColorGameplayStateConnector : GameplayStateConnector
    {
    }

	public class GameplayState<T> : XCraftUIState<T> where T : GameplayStateConnector
	{
		public override void StartState(StartParameter parameter)
		{
			base.StartState(parameter);
			// Plain assignment replaces any earlier delegate, so only this state's handlers run.
			this.connector.onPauseButtonClicked = OnPauseButtonClicked;
			this.connector.onPaintButtonClicked = OnPaintButtonClicked;
		}

		private void OnPauseButtonClicked()
		{
			// Both menus open with saving and move-mode changes allowed.
			Manager.Get<StateMachineManager>().PushState<PauseState>(new PauseStateStartParameter {
				canSave = true,
				allowMoveModeChange = true
			});
		}

		private void OnPaintButtonClicked()
		{
			Manager.Get<StateMachineManager>().PushState<PatternState>(new PatternStateStartParameter {
				canSave = true,
				allowMoveModeChange = true
			});
		}

		/// <summary>
		/// Keeps the whole minutes played in "timeSinceStartup", which the menus read for the rate
		/// reminder.
		/// </summary>
		public override void UpdateState()
		{
			base.UpdateState();
			// Floors to whole minutes and is written every update, so 125 seconds of real time
			// stores 2.
			PlayerPrefs.SetInt("timeSinceStartup", Mathf.FloorToInt(Time.realtimeSinceStartup / 60f));
		}
	}

	public class ColorGameplayState : GameplayState<GameplayStateConnector>
	{
	}
}

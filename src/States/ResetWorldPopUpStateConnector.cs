/*
 * Binds the reset world popup's two buttons to public delegates in Awake, so the state that owns
 * the popup decides what reset and return do.
 */
using Common.Managers;
using Common.Managers.States;
using UnityEngine.UI;
using UnityEngine;

using Uniblocks;
using Gameplay;

namespace States
{
	public class ResetWorldPopUpStateConnector: Common.Managers.States.UI.UIConnector {
	    // Generated fields
	    //
	    // SceneObject1 --> returnButton
	    public Button returnButton;
	    // SceneObject2 --> resetButton
	    public Button resetButton;


	    // Callback events
	    //

	    public delegate void OnClick();
	    /// <summary>
	    /// Both start null; clicking a button whose delegate is still null does nothing.
	    /// </summary>
	    public OnClick onResetButtonClicked = null;
	    public OnClick onReturnButtonClicked = null;


	    // Lifecycle
	    //

	    void Awake()
	    {
	        // Bind events
	        //

	        this.resetButton.onClick.AddListener(() => {
	            if(this.onResetButtonClicked!=null)
	            {
	                this.onResetButtonClicked();
	            }
	        });

	        this.returnButton.onClick.AddListener(() => {
	            if(this.onReturnButtonClicked!=null)
	            {
	                this.onReturnButtonClicked();
	            }
	        });
	    }
	    	
	}
}

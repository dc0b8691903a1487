// The start: it does the engine's part. It adds blank placeholder prefabs for the connectors that
// starting reaches, creates the StartGame object as the first scene would, plays frames and prints
// each state the game reaches.
using System;
using Common.Managers;
using Gameplay;
using States;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        Resources.Add(nameof(LoadingStateConnector), EngineHost.MakePlaceholderPrefab<LoadingStateConnector>().gameObject);
        Resources.Add(nameof(GameplayStateConnector), EngineHost.MakePlaceholderPrefab<GameplayStateConnector>().gameObject);
        new GameObject("StartGame").AddComponent<StartGame>();

        string shown = null;
        for (int frame = 0; frame < 10; frame++)
        {
            EngineHost.PlayFrame();
            var stateMachine = UnityEngine.Object.FindObjectOfType<StateMachineManager>();
            var state = stateMachine == null ? null : stateMachine.currentState;
            if (state != null && state.GetType().Name != shown)
            {
                shown = state.GetType().Name;
                Console.WriteLine(shown);
            }
        }
        return shown == nameof(ColorGameplayState) ? 0 : 1;
    }
}

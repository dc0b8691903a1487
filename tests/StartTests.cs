/*
 * Adding a StartGame object drives a startup sequence checked frame by frame: first no state
 * machine, then the loading state with startup objects gone, then the gameplay state with only its
 * connector left.
 */
using Common.Managers;
using Gameplay;
using States;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void StartGameLoadsMainSceneThenLoadingThenGameplay()
        {
            new GameObject("StartGame").AddComponent<StartGame>();

            // The state machine manager is not expected until the second frame.
            Frame();
            Assert.Null(Live<StateMachineManager>());

            Frame();
            Assert.IsType<LoadingState>(Top);
            Assert.Null(Live<StartGame>());
            Assert.Null(Live<LoadMainSceneAdditively>());

            Frame();
            Assert.IsType<ColorGameplayState>(Top);
            Assert.Null(Live<LoadingStateConnector>());
            Assert.NotNull(Live<GameplayStateConnector>());
        }
    }
}

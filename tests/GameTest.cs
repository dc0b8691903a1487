/*
 * Gives each test a fresh game. The constructor wipes the engine host, PlayerPrefs and the game's
 * static fields, registers each state connector as a placeholder prefab in Resources under its
 * type name, and builds the child objects the connectors reach by index. The helpers wrap the
 * state machine, frame stepping and clicks. Locked and AdNumber read a list button's child 1 as
 * the lock overlay, the shape ShapeButton gives it. Parallel runs are turned off because all this
 * state is static and shared.
 */
using System.Linq;
using Common.Managers;
using Common.Managers.States;
using Gameplay;
using States;
using Uniblocks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// Starts each test on an empty scene holding the connector prefabs the engine would load,
    /// shaped where a connector walks them.
    /// </summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            // The host is cleared first so that objects left by an earlier test are gone before
            // new prefabs are made.
            EngineHost.Clear();
            PlayerPrefs.DeleteAll();
            // These static fields outlive each test instance, so they are reset by hand: an empty
            // catalogue, no saves or resets, walking mode, and nothing held.
            Engine.Blocks = new Voxel[0];
            Engine.savedWorlds = 0;
            Engine.resetWorlds = 0;
            Engine.EditMode = false;
            ExampleInventory.HeldBlock = 0;
            // -1 is the value PatternPickerTests expects after changePattern, when the picker asks
            // for a pattern again.
            ExampleInventory.HeldPattern = -1;
            GlobalSettings.mode = GlobalSettings.MovingMode.WALKING;

            AddPrefab<LoadingStateConnector>();
            AddPrefab<GameplayStateConnector>();
            AddPrefab<ResetWorldPopUpStateConnector>();
            var pause = AddPrefab<PauseStateConnector>();
            // Pause list buttons get one image and a hidden lock overlay. Pattern buttons get two
            // images, since PatternPickerTests reads the second, and block picker buttons get one;
            // both of these start with the overlay shown.
            ShapeButton(pause.blockButtonPrefab, 1, false);
            ShapeSaveButton(pause.saveWorldButton);
            var pattern = AddPrefab<PatternStateConnector>();
            ShapeButton(pattern.patternButtonPrefab, 2, true);
            var picker = AddPrefab<Pattern2StateConnector>();
            ShapeButton(picker.blockButtonPrefab, 1, true);
            ShapeSaveButton(picker.saveWorldButton);
            // Three tabs, one per block category, indexed as BlockPickerTests reads them: 0 basic,
            // 1 organic.
            picker.categoryParents = Enumerable.Range(0, 3).Select(i => Tab(picker.gameObject)).ToArray();
            // The unlock button is moved under its own bar so that tests can check the bar's
            // activeSelf through transform.parent.
            picker.unlockBlocksButton.transform.SetParent(Child(picker.gameObject, "unlockBar").transform, false);
        }

        protected static StateMachineManager StateMachine
        {
            get { return Manager.Get<StateMachineManager>(); }
        }

        protected static State Top
        {
            get { return StateMachine.currentState; }
        }

        protected static T Live<T>() where T : Object
        {
            return Object.FindObjectOfType<T>();
        }

        protected static void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++)
                EngineHost.PlayFrame();
        }

        protected static void Click(Button button)
        {
            button.onClick.Invoke();
        }

        protected static GameplayStateConnector StartGameplay()
        {
            // SetState rather than PushState, so gameplay sits at the base of the stack and menus
            // popped or closed land back on it.
            StateMachine.SetState<ColorGameplayState>(new GameplayStateStartParameter());
            Frame();
            return Live<GameplayStateConnector>();
        }

        protected static T OpenFromHud<T>(System.Func<GameplayStateConnector, Button> button) where T : Object
        {
            // Reuses a running HUD when there is one, so opening a menu twice in a test doesn't
            // start gameplay again.
            Click(button(Live<GameplayStateConnector>() ?? StartGameplay()));
            Frame();
            return Live<T>();
        }

        /// <summary>
        /// Save shows "Saved" and saves the world once, options opens the settings with move mode
        /// changes allowed, and support opens the support screen, whose return comes back to TMenu.
        /// </summary>
        protected static void AssertSaveOptionsAndSupport<TMenu>(Button save, Button options, Button support)
        {
            Click(save);
            Assert.Equal("Saved", save.GetComponent<Text>().text);
            Assert.Equal(1, Engine.savedWorlds);

            Click(options);
            Assert.True(Assert.IsType<SettingsState>(Top).startParameter.allowMoveModeChange);
            StateMachine.PopState();

            Click(support);
            // Nothing is drawn, so the support screen's return is run by calling its onReturn
            // directly.
            Assert.IsType<SupportState>(Top).startParameter.onReturn();
            Assert.IsType<TMenu>(Top);
        }

        protected static Voxel Block(Voxel.Category category, int priority)
        {
            return new Voxel { blockCategory = category, priority = priority };
        }

        protected static Transform[] Buttons(GameObject list)
        {
            // Transform enumerates all children, active or not, so this includes buttons hidden by
            // a tab.
            return list.transform.Cast<Transform>().ToArray();
        }

        protected static bool Locked(Transform button)
        {
            return button.GetChild(1).gameObject.activeSelf;
        }

        protected static string AdNumber(Transform button)
        {
            return button.GetChild(1).GetComponent<Text>().text;
        }

        private static T AddPrefab<T>() where T : Component
        {
            // Registered under the bare type name, such as "PauseStateConnector".
            var connector = EngineHost.MakePlaceholderPrefab<T>();
            Resources.Add(typeof(T).Name, connector.gameObject);
            return connector;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// A list button: its Image and Button, child 0 holding the images, child 1 the lock
        /// overlay with its Text.
        /// </summary>
        private static void ShapeButton(GameObject button, int images, bool lockShown)
        {
            button.AddComponent<Image>();
            button.AddComponent<Button>();
            var face = Child(button, "face");
            for (int i = 0; i < images; i++)
                Child(face, "image").AddComponent<Image>();
            var overlay = Child(button, "lock");
            overlay.AddComponent<Text>();
            // lockShown sets only the prefab's starting state; tests read each list button's own
            // overlay through Locked.
            overlay.SetActive(lockShown);
        }

        private static void ShapeSaveButton(Button saveButton)
        {
            // Text lets the test read "Saved" from the button after a save.
            saveButton.gameObject.AddComponent<Text>();
            saveButton.gameObject.AddComponent<TranslateText>();
        }

        private static Transform Tab(GameObject parent)
        {
            // Child order matters: 0 is idle and 1 is selected, matching BlockPickerTests'
            // GetChild checks.
            var tab = Child(parent, "tab");
            Child(tab, "idle");
            Child(tab, "selected");
            return tab.transform;
        }
    }
}

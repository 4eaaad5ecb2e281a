/*
 * Runs tasks through the configured task manager and the task manager singleton, and checks their
 * effects through a clickable test button whose OnTap counts taps. Tap sends a mouse down and up
 * straight to the input manager, so whether Taps grows shows whether input is enabled. The sound
 * test reads the sound manager's channels for the clip playing, and the waiting test chains a wait
 * for input with a step that turns the default input tag off from their shared parameter table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Inputs;
using Game.Tasks;
using Game.Utils;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class TaskTests : GameTest
    {
        class Button : ClickeableGameObject
        {
            public int Taps;
            public override void OnTap() => Taps++;
        }

        static Button NewButton() => new GameObject("button").AddComponent<Button>();

        static InputManager Input => MonoBehaviourSingleton<InputManager>.Instance;

        static void Tap(Button button)
        {
            // A down then an up on the same object makes one tap.
            Input.MouseDown(button);
            Input.MouseUp(button);
        }

        [Fact]
        public void ANamedTaskRunsItsConfiguredStepsWithTheCallersValues()
        {
            StartGame();
            var button = NewButton();

            // SetInputEnabled completes at once and takes its value as a typed parameter here, and
            // below as an anonymous object's enabled property.
            var status = TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParameter<bool>(false));
            Assert.True(status.Completed);
            Tap(button);
            Assert.Equal(0, button.Taps);

            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new { enabled = true });
            Tap(button);
            Assert.Equal(1, button.Taps);

            // A name with no configured steps still reports completed.
            Assert.True(TaskConfiguredManager.Instance.Execute("NothingConfigured", new EmptyData()).Completed);
        }

        [Fact]
        public void TheSoundTasksTheGameRunsPlayTheClipTheyAreGivenOrTheirOwn()
        {
            StartGame();
            var clip = Resources.Load<AudioClip>("AudioClips/Fx/place_voxel_3");
            // Looks for a UI sound channel whose clip name ends with the given name.
            bool Playing(string name) => MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.GetComponentsInChildren<Garvotor.Sound.SoundChannel>().Any(c => c.IsUISound && c.AudioClip.name.EndsWith(name));

            TaskConfiguredManager.Instance.Execute("PlaceVoxelWrong", new Tuple<GameObject, Transform, GameObject, AudioClip>(null, null, null, clip)); // as a placed voxel gives it
            Assert.True(Playing("place_voxel_3"));
            // Without a clip given, ButtonPressed plays its own Button_pressed sound.
            TaskConfiguredManager.Instance.Execute("ButtonPressed", new EmptyData()); // as a popup's button gives it
            Assert.True(Playing("Button_pressed"));
        }

        [Fact]
        public void AWaitingStepHoldsItsTaskAndClearAllTasksStopsIt()
        {
            StartGame();
            var button = NewButton();
            TaskStatus Run()
            {
                // Both steps read the same table, so its false reaches the enabling step after the
                // wait ends.
                var table = new Dictionary<string, ITaskParameter> { { "enable", new TaskParameter<object>(false) } };
                return MonoBehaviourSingleton<TaskManager>.Instance.Run(new Func<AbstractSubTask>[]
                {
                    () => new WaitInputSubTask(table),
                    () => new InputEnableDefaultTagSubTask(table)
                });
            }

            var status = Run();
            // The wait holds its task through five frames with no input.
            Engine.RunFrames(5);
            Assert.False(status.Completed);
            Tap(button);
            Engine.RunFrames(2);
            // The first tap ends the wait and counts, then the next step turns input off, so the
            // second tap adds nothing and Taps stays 1.
            Assert.True(status.Completed);
            Tap(button);
            Assert.Equal(1, button.Taps);

            // Input back on before the second run.
            Input.SetDefaultTagEnabled(true);
            var cleared = Run();
            // Clearing all tasks drops the run before its wait ends, so the disabling step never
            // runs: both taps count, 1 plus 2 giving 3.
            MonoBehaviourSingleton<TaskManager>.Instance.ClearAllTasks();
            Tap(button);
            Engine.RunFrames(2);
            Assert.False(cleared.Completed);
            Tap(button);
            Assert.Equal(3, button.Taps);
        }
    }
}

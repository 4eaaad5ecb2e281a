/*
 * Builds a two-state machine on the game's state machine singleton and checks that switching
 * reuses each state's logic object. StepLogic counts entries and records each update with the base
 * class's update counter, plus each exit, so the test can read one object's history across leaving
 * and coming back to the first state.
 */
using System.Collections.Generic;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class StateMachineTests : GameTest
    {
        public enum Step { First, Second }

        public abstract class StepLogic : StateLogic<Step, StepLogic>
        {
            public readonly List<string> Seen = new List<string>();
            public int Visits;

            protected override void OnEnterState() => Visits++;
            /// <summary>
            /// stateUpdatesCount comes from the base class; the test shows it is 1 on the first
            /// update after an entry.
            /// </summary>
            protected override void OnUpdateState() => Seen.Add("update " + stateUpdatesCount);
            protected override void OnExitState() => Seen.Add("exit");
        }

        public class FirstLogic : StepLogic { }

        public class SecondLogic : StepLogic { }

        public class Machine : StateMachineMonoBehaviourSingleton<Machine, Step, StepLogic>
        {
            protected override Step GetDefaultState() => Step.First;

            protected override void OnSetupStates()
            {
                AddState<FirstLogic>(Step.First);
                AddState<SecondLogic>(Step.Second);
            }
        }

        [Fact]
        public void StatesAreKeptAndCountTheirUpdatesFromOneOnEachEntry()
        {
            new GameObject("logic").AddComponent<Machine>();
            // Two frames in the default First state give updates 1 and 2.
            Engine.RunFrames(2);
            var first = MonoBehaviourSingleton<Machine>.Instance.StateLogic;
            Assert.Equal(new[] { "update 1", "update 2" }, first.Seen);

            Machine.Instance.SwitchToState(Step.Second);
            Engine.RunFrames(1);
            Machine.Instance.SwitchToState(Step.First);
            Engine.RunFrames(1);

            // Coming back to First gives back the same object, not a new one.
            Assert.Same(first, Machine.Instance.StateLogic);
            Assert.Equal(2, first.Visits);
            // Returning ran exit once, counted a second visit and restarted the update count at 1.
            Assert.Equal(new[] { "update 1", "update 2", "exit", "update 1" }, first.Seen);
        }
    }
}

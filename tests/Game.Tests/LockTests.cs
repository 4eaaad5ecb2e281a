/*
 * Builds Lock objects from unlock definitions (the helper gives each the id 7) and asks
 * LockService whether they open. The conditions are device memory, a session flag and a task
 * trigger count, switched through SystemInfo.systemMemorySize, SessionFlags and PlayerPrefs. A
 * null lock counts as open, a lock with no conditions stays shut, and ValidateLock throws on the
 * shut one.
 */
using Garvotor.Locks;
using Garvotor.Locks.Definitions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class LockTests : GameTest
    {
        static Lock LockOf(params IUnlockDefinition[] conditions)
        {
            var l = new Lock(7);
            foreach (var c in conditions) l.AddUnlockCondition(c);
            return l;
        }

        [Fact]
        public void ALockOpensOnlyWhenEveryRegisteredCheckerAgrees()
        {
            var service = LockService.Instance;
            var device = new DeviceUnlockDefinition(2048, null, null, 2, null);
            var flag = new SessionFlagsUnlockDefinition("tutorialDone", true);
            var trigger = new TaskTriggerIdUnlockDefinition("intro", 2);
            var all = LockOf(device, flag, trigger);

            SessionFlags.SetFlag("tutorialDone", true);
            // The task trigger count is stored under "taskTrigger-" plus its id; 2 matches the
            // definition's value.
            PlayerPrefs.SetInt("taskTrigger-intro", 2);
            Assert.True(service.CheckLock(all));

            PlayerPrefs.SetInt("taskTrigger-intro", 1);
            // A count of 1 falls short of 2, so the whole lock fails even though the other
            // conditions hold.
            Assert.False(service.CheckLock(all));
            PlayerPrefs.SetInt("taskTrigger-intro", 2);

            SessionFlags.RemoveFlag("tutorialDone");
            Assert.False(service.CheckLock(all));
            // A definition expecting the flag to be false opens once the flag is removed.
            Assert.True(service.CheckLock(LockOf(new SessionFlagsUnlockDefinition("tutorialDone", false))));

            SystemInfo.systemMemorySize = 1024;
            // 1024 MB is below the device condition's 2048, so it fails; 4096 passes.
            Assert.False(service.CheckLock(LockOf(device)));
            SystemInfo.systemMemorySize = 4096;
            Assert.True(service.CheckLock(LockOf(device)));
        }

        [Fact]
        public void NoLockIsOpenAndALockWithoutConditionsStaysShut()
        {
            Assert.True(LockService.Instance.CheckLock(null));
            Assert.False(LockService.Instance.CheckLock(new Lock(1)));
            Assert.Throws<System.Exception>(() => LockService.Instance.ValidateLock(new Lock(1), "island", "buy"));
        }
    }
}

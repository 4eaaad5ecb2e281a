// Stand-in for the Firebase core SDK (stubs/Plugins/Firebase): the dependency check answers that
// everything Firebase needs is on the device.
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableDisabled,
        UnavailableInvalid,
        UnavailableMissing,
        UnavailablePermission,
        UnavailableUpdateRequired,
        UnavailableUpdating,
        UnavailableOther
    }

    public class FirebaseApp
    {
        public static DependencyStatus CheckDependencies()
        {
            Debug.Log("Firebase: dependencies available");
            return DependencyStatus.Available;
        }

        public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
        {
            return Task.FromResult(CheckDependencies());
        }
    }
}

// Stand-in for Unity's Social API (stubs/UnityEngine/SocialPlatforms): Social.Active is the platform a
// plugin activates (Play Games sets itself); until then a local platform whose user is not signed in.
namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }

        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }

    /// <summary>Unity's default platform: no social network, so its user is never signed in.</summary>
    public class Local : ISocialPlatform
    {
        sealed class LocalUser : ILocalUser
        {
            public string userName => string.Empty;

            public string id => "0";

            public bool authenticated => false;
        }

        public ILocalUser localUser { get; } = new LocalUser();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get => active ??= new Local();
            set
            {
                Debug.Log("Social: active platform " + (value == null ? "none" : value.GetType().Name));
                active = value;
            }
        }

        public static ILocalUser localUser => Active.localUser;
    }
}

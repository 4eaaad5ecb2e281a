/*
 * The names of the user properties sent to analytics, so every tagger spells them the same way.
 */
namespace Garvotor.Analytics.User
{
    /// <summary>
    /// The callback type that IEventProvider.OnUserInfoUpdate registers; it receives the updated
    /// UserInfo, the same type that IUserUpdateEvent.UpdateUserInfo takes.
    /// </summary>
    public delegate void UserUpdateEvent(UserInfo userInfo);

    /// <summary>
    /// Each member returns the key string for one user property; taggers are handed an
    /// implementation through IAnalyticsTagger.SetUserAnalyticsPropertyKeys.
    /// </summary>
    public interface IUserPropertyKeys
    {
        string USERNAME { get; }
        string AGE { get; }
        string GENDER { get; }
        string EMAIL { get; }
        string IS_SOCIAL { get; }
        string IS_BUYER { get; }
        string JOIN_DATE { get; }
        string DAYS_SINCE_JOIN { get; }
        string DAYS_SINCE_INSTALL { get; }
        string REGISTRATION_TYPE { get; }
        string APPSFLYER_MEDIA_SOURCE { get; }
        string IS_PRO { get; }
        string AB_TEST_GROUP { get; }
        string TAGS { get; }
        string MOD_1000 { get; }
        string COINS_BALANCE { get; }
        string GEMS_BALANCE { get; }
        string TUTORIAL_FINISHED { get; }
        string LEVEL { get; }
        string LANGUAGE_DEVICE { get; }
        string LANGUAGE_APP { get; }
    }
}

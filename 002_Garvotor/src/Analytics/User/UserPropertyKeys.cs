/*
 * Supplies the standard profile property names as fixed lowercase strings, so the code that sets
 * user properties and the adapters that receive the key set use the same spelling.
 */
namespace Garvotor.Analytics.User
{
    public class UserPropertyKeys : IUserPropertyKeys
    {
        /// <summary>
        /// Each call returns a new instance; EventTagger.With uses it when no key set is passed.
        /// </summary>
        public static IUserPropertyKeys New()
        {
            return new UserPropertyKeys();
        }

        /// <summary>
        /// Each key is an expression-bodied property that returns a literal, so it reads the same
        /// every time and cannot be changed at run time.
        /// </summary>
        public string USERNAME => "username";
        public string AGE => "age";
        public string GENDER => "gender";
        public string EMAIL => "email";
        public string IS_SOCIAL => "is_social";
        public string IS_BUYER => "is_buyer";
        public string JOIN_DATE => "join_date";
        public string DAYS_SINCE_JOIN => "days_since_join";
        public string DAYS_SINCE_INSTALL => "days_since_install";
        public string REGISTRATION_TYPE => "registration_type";
        public string APPSFLYER_MEDIA_SOURCE => "appsflyer_media_source";
        public string IS_PRO => "is_pro";
        public string AB_TEST_GROUP => "ab_test_group";
        public string TAGS => "tags";
        public string MOD_1000 => "mod_1000";
        public string COINS_BALANCE => "coins_balance";
        public string GEMS_BALANCE => "gems_balance";
        public string TUTORIAL_FINISHED => "tutorial_finished";
        public string LEVEL => "level";
        public string LANGUAGE_DEVICE => "language_device";
        public string LANGUAGE_APP => "language_app";
    }
}

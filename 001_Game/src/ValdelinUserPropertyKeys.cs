/*
 * Supplies the fixed user-property key names the analytics layer looks up through
 * IUserPropertyKeys; each getter returns a constant lowercase string and the class holds no state.
 */
using Garvotor.Analytics;
using Garvotor.Analytics.User;

public class ValdelinUserPropertyKeys : IUserPropertyKeys
{
	public string USERNAME { get { return "username"; } }
	public string AGE { get { return "age"; } }
	/// <summary>
	/// CustomFirebaseTagger compares incoming keys with this value to decide when to map gender
	/// words to single characters, so changing it changes which property gets that mapping.
	/// </summary>
	public string GENDER { get { return "gender"; } }
	public string EMAIL { get { return "email"; } }
	public string IS_SOCIAL { get { return "is_social"; } }
	public string JOIN_DATE { get { return "join_date"; } }
	public string DAYS_SINCE_JOIN { get { return "days_since_join"; } }
	public string DAYS_SINCE_INSTALL { get { return "days_since_install"; } }
	public string REGISTRATION_TYPE { get { return "registration_type"; } }
	public string APPSFLYER_MEDIA_SOURCE { get { return "appsflyer_media_source"; } }
	public string IS_PRO { get { return "is_pro"; } }
	public string AB_TEST_GROUP { get { return "ab_test_group"; } }
	public string TAGS { get { return "tags"; } }
	public string MOD_1000 { get { return "mod_1000"; } }
	public string COINS_BALANCE { get { return "coins_balance"; } }
	public string GEMS_BALANCE { get { return "gems_balance"; } }
	public string TUTORIAL_FINISHED { get { return "tutorial_finished"; } }
	public string LEVEL { get { return "level"; } }
	public string IS_BUYER { get { return "is_buyer"; } }
	public string LANGUAGE_DEVICE { get { return "language_device"; } }
	public string LANGUAGE_APP { get { return "language_app"; } }
}

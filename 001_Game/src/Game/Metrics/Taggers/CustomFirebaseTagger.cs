/*
 * Forwards analytics events and user info to Firebase Analytics. AddEventProvider registers the
 * tagger for events and subscribes UpdateUserInfo to user updates; SetUserAnalyticsPropertyKeys
 * must run before any user update, because SetUserProperty reads the gender key from it.
 */
using System.Linq;
using Garvotor.Analytics;
using Garvotor.Analytics.Data;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.Taggers;
using Garvotor.Analytics.User;
using Firebase.Analytics;

namespace Game.Metrics.Taggers
{
	public class CustomFirebaseTagger : IAnalyticsTagger, ITagEvent, IUserUpdateEvent
	{
		private IUserPropertyKeys userPropertyKeys;

		public string Id
		{
			get { return "firebase"; }
		}

		public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys)
		{
			this.userPropertyKeys = userPropertyKeys;
		}

		public void AddEventProvider(IEventProvider eventProvider)
		{
			eventProvider.RegisterTagger(this);
			eventProvider.OnUserInfoUpdate(new UserUpdateEvent(UpdateUserInfo));
		}

		public void TagEvent(string eventKey, Properties data)
		{
			FirebaseAnalytics.LogEvent(RemoveSpaces(eventKey), parametersFrom(data));
		}

		/// <summary>
		/// Strips spaces and hyphens, e.g. level-up 2 becomes levelup2.
		/// </summary>
		private string RemoveSpaces(string str)
		{
			return str.Replace(" ", string.Empty).Replace("-", string.Empty);
		}

		private static Parameter[] parametersFrom(Properties parameters)
		{
			return parameters.Data.Select(BuildParameter.From).ToArray();
		}

		public void UpdateUserInfo(UserInfo userInfo)
		{
			FirebaseAnalytics.SetUserId(userInfo.Id);
			foreach (var property in userInfo.Properties.Data)
			{
				SetUserProperty(property.Key, property.Value);
			}
		}

		/// <summary>
		/// A null value becomes an empty string, and every key gets the Fir_ prefix, e.g. gender
		/// becomes Fir_gender.
		/// </summary>
		private void SetUserProperty(string key, object value)
		{
			var valueStr = value != null ? value.ToString() : string.Empty;
			if(key == userPropertyKeys.GENDER)
				valueStr = GetFirebaseGender(valueStr);
			FirebaseAnalytics.SetUserProperty("Fir_"+key, valueStr);
		}

		/// <summary>
		/// Matching ignores case, so Male gives m; an unmatched value is returned with its original
		/// casing.
		/// </summary>
		private string GetFirebaseGender(string gender)
		{
			switch(gender.ToLower())
			{
				case "male":
					{
						return "m";
					}
				case "female":
					{
						return "f";
					}
				case "other":
					{
						return "-";
					}
			}
			return gender;
		}
	}
}

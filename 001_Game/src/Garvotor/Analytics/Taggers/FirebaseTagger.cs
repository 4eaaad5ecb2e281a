/*
 * Sends events and user properties to Firebase Analytics. TagEvent strips spaces and hyphens from
 * the event name and turns each property into a Parameter through BuildParameter. BuildParameter
 * picks a long, double or string parameter by the value's runtime type. The tagger does not
 * implement IRevenueEvent, so AddEventProvider registers it for events and user updates only.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;
using Firebase.Analytics;

namespace Garvotor.Analytics.Taggers
{
    static class BuildParameter
    {
        internal delegate Parameter ParameterBuilder(string key, object value);

        private static readonly ParameterBuilder ParameterWithLong;
        private static readonly ParameterBuilder ParameterWithString;
        private static readonly ParameterBuilder ParameterWithDouble;
        /// <summary>
        /// The static constructor fills this once, before any call to From.
        /// </summary>
        private static readonly Dictionary<System.Type, ParameterBuilder> parameterBuilders;

        public static Parameter From(KeyValuePair<string, object> pair)
        {
            ParameterBuilder parameterBuilder = ParameterWithString;
            // Types missing from the table fall back to a string parameter, so true is sent as
            // "True"; a null value throws at GetType.
            if (parameterBuilders.ContainsKey(pair.Value.GetType()))
            {
                parameterBuilder = parameterBuilders[pair.Value.GetType()];
            }
            return parameterBuilder(pair.Key, pair.Value);
            
        }

        static BuildParameter()
        {
            ParameterWithLong = delegate (string key, object value)
            {
                return new Parameter(key, System.Convert.ToInt64(value));
            };
            ParameterWithString = delegate (string key, object value)
            {
                return new Parameter(key, System.Convert.ToString(value));
            };
            ParameterWithDouble = delegate (string key, object value)
            {
                return new Parameter(key, System.Convert.ToDouble(value));
            };

            // int and long both become long parameters, and float and double become double, so
            // 2.5f is sent as 2.5.
            parameterBuilders = new Dictionary<System.Type, ParameterBuilder>()
            {
                {typeof(double), ParameterWithDouble},
                {typeof(float), ParameterWithDouble},
                {typeof(long), ParameterWithLong},
                {typeof(int), ParameterWithLong},
                {typeof(string), ParameterWithString},
            };
        }
    }

    public class FirebaseTagger : IAnalyticsTagger, ITagEvent, IUserUpdateEvent
    {
        public string Id
        {
            get { return "firebase"; }
        }

        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys)
        {
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterTagger(this);
            eventProvider.OnUserInfoUpdate(new UserUpdateEvent(UpdateUserInfo));
        }

        public void TagEvent(string eventKey, Data.Properties data)
        {
            // Both the name and every parameter are rebuilt on each call; nothing is cached.
            FirebaseAnalytics.LogEvent(RemoveSpaces(eventKey), parametersFrom(data));
        }

        private string RemoveSpaces(string str)
        {
            // Together the two loops remove every space and hyphen, so "Level Complete-2" becomes
            // "LevelComplete2".
            while (str.IndexOf(" ") != -1)
            {
                str = str.Replace(" ", string.Empty);
            }

            while (str.IndexOf("-") != -1)
            {
                str = str.Replace("-", string.Empty);
            }

            return str;
        }

        private static Parameter[] parametersFrom(Data.Properties parameters)
        {
            return parameters.Data.Select(BuildParameter.From).ToArray();
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            FirebaseAnalytics.SetUserId(userInfo.Id);

            // Every property value is sent as its ToString text; a null value throws.
            foreach (var property in userInfo.Properties.Data)
            {
                FirebaseAnalytics.SetUserProperty(property.Key, property.Value.ToString());
            }
        }

      
    }
}

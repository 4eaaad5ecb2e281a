/*
 * Sends events and user details to Unity Analytics. UpdateUserInfo forwards the id when it is not
 * empty, maps the gender property to the Gender enum and turns an integer age into a birth year.
 * SetUserAnalyticsPropertyKeys must run before the first user update, which reads the gender and
 * age keys.
 */
using System;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers
{
    public class UnityTagger : IAnalyticsTagger, ITagEvent, IUserUpdateEvent
    {
        IUserPropertyKeys userPropertyKeys;

        public string Id
        {
            get { return "unity"; }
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

        public void TagEvent(string eventKey, Data.Properties properties)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(eventKey, properties.Data);
        }

        public void UpdateUserInfo(UserInfo userinfo)
        {
            if (!String.IsNullOrEmpty(userinfo.Id))
            {
                UnityEngine.Analytics.Analytics.SetUserId(userinfo.Id);
            }
            if (userinfo.ContainsProperty(userPropertyKeys.GENDER))
            {
                UnityEngine.Analytics.Analytics.SetUserGender(GetGenderFrom(userinfo.Properties[userPropertyKeys.GENDER]));
            }
            // The age is used only when its text parses as an Int32: "25" or 25 pass, but 25.5 is
            // skipped.
            if (userinfo.ContainsProperty(userPropertyKeys.AGE) && AgeIsInt(userinfo.Properties[userPropertyKeys.AGE]))
            {
                UnityEngine.Analytics.Analytics.SetUserBirthYear(CalculateBirthYear(userinfo.Properties[userPropertyKeys.AGE]));
            }
        }

        private UnityEngine.Analytics.Gender GetGenderFrom(Object genderObject)
        {
            var gender = genderObject.ToString();
            // The match ignores case, so "Male", "M", "FEMALE" and "f" all match; any other text
            // gives Unknown.
            if (gender.ToLower() == "male" || gender.ToLower() == "m")
            {
                return UnityEngine.Analytics.Gender.Male;
            }
            if (gender.ToLower() == "female" || gender.ToLower() == "f")
            {
                return UnityEngine.Analytics.Gender.Female;
            }
            return UnityEngine.Analytics.Gender.Unknown;
        }

        private bool AgeIsInt(Object ageObject)
        {
            int age;
            return Int32.TryParse(ageObject.ToString(), out age);
        }

        private int CalculateBirthYear(Object ageObject)
        {
            int age = Convert.ToInt32(ageObject);
            // An age of 25 gives the current year minus 25.
            return DateTime.Now.Year - age;
        }
    }
}

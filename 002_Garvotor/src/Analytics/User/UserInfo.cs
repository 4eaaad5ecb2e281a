/*
 * Holds the player's id and profile properties and raises OnUserInfoUpdated with itself after each
 * change.
 */
using Garvotor.Analytics.Data;

namespace Garvotor.Analytics.User
{
    public class UserInfo
    {
        public string Id { get; private set; }
        public Properties Properties { get; private set; }

        public event UserUpdateEvent OnUserInfoUpdated;

        public UserInfo()
        {
            Id = string.Empty;
            // Starts with an empty id and no properties rather than null.
            Properties = Properties.Empty;
        }

        public void SetUserId(string id)
        {
            Id = id;
            NotifyUpdate();
        }

        public void UpdateProperty(string key, object value)
        {
            UpdateProperties(new Properties{{key, value}});
        }

        public void UpdateProperties(Properties properties)
        {
            // Builds a merged copy and replaces the reference, so a Properties instance handed out
            // earlier keeps its old contents; new values win on shared keys.
            Properties = Properties.From(Properties).Merge(properties);
            NotifyUpdate();
        }

        private void NotifyUpdate()
        {
            OnUserInfoUpdated?.Invoke(this);
        }

        public bool ContainsProperty(string property)
        {
            return Properties.ContainsKey(property);
        }
    }
}

/*
 * Stores the player's name, age, gender and avatar, taken from constructor arguments or JSON. Only
 * Update raises Changed; CopyDataFrom and ClearAll change the fields silently.
 */
using Game.Utils;
using SimpleJSON;
using System;
using UnityEngine;

namespace Game.PlayerData
{
    public class PlayerProfile
    {
        private int _age;
        private UserGender _gender;
        private string _name;
        private UserAvatar _avatarId;

        public PlayerProfile(string name, int age, UserGender gender, UserAvatar avatarId)
        {
            _name = name;
            _age = age;
            _gender = gender;
            _avatarId = avatarId;
        }

        public PlayerProfile(JSONNode data)
        {
            // A node without a name gives the same empty profile that ClearAll produces; otherwise
            // each field is read from the node.
            if (data["name"] == null)
            {
                _name = String.Empty;
                _age = 0;
                _gender = UserGender.NONE;
                _avatarId = UserAvatar.NONE;
            }
            else
            {
                _name = data["name"].Value;
                _age = data["age"].AsInt;
                // Only "F" maps to FEMALE, and any other or missing value becomes MALE, so when a
                // name is present the gender is never NONE.
                _gender = (data["gender"].Value == "F") ? UserGender.FEMALE : UserGender.MALE;
                // StringUtils.TryParseEnum is given AVATAR_A as its fallback value.
                _avatarId = StringUtils.TryParseEnum(data["avatar"].Value, UserAvatar.AVATAR_A);
            }
        }

        public int Age
        {
            get { return _age; }
        }

        public UserGender Gender
        {
            get { return _gender; }
        }

        public string Name
        {
            get { return _name; }
        }

        public UserAvatar AvatarId
        {
            get { return _avatarId; }
        }

        public event ChangedEventHandler Changed;

        public void CopyDataFrom(PlayerProfile other)
        {
            _name = other.Name;
            _age = other.Age;
            _gender = other.Gender;
            _avatarId = other._avatarId;
        }

        public void Update(string name, UserGender gender, int age, UserAvatar avatarId)
        {
            _name = name;
            _gender = gender;
            _age = age;
            _avatarId = avatarId;

            if (Changed != null) Changed();
        }

        public void ClearAll()
        {
            _name = String.Empty;
            _age = 0;
            _gender = UserGender.NONE;
            _avatarId = UserAvatar.NONE;
        }

        /// <summary>
        /// Checks the name only, so age, gender and avatar play no part.
        /// </summary>
        public bool IsSet()
        {
            return !String.IsNullOrEmpty(_name);
        }

        #region Event Handler Types
        public delegate void ChangedEventHandler();
        #endregion
    }
}

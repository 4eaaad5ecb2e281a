/*
 * Fills one row of the ranking list from a RankingPlayer: name, avatar sprite loaded by its path,
 * position, grade icons and time. The row passed with isActive true also gets the highlight colors
 * set in the inspector.
 */
using System.Collections.Generic;
using Garvotor.Game.Ranking;
using Garvotor.Localization;
using Garvotor.Tweening;
using Garvotor.Utils.Assets;
using Game.Utils.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class RankingItemView : MonoBehaviour
    {
        public TextMeshProUGUI PlayerNameText;
        public Image PlayerAvatarIcon;
        public TextMeshProUGUI PlayerPositionText;
        public List<GameObject> PlayerGrade;
        public Image BackgroudImage;
        public Image TimeBackground;
        public Image StarsBackground;
        public TextMeshProUGUI TimeText;

        public Color UsernamePositionAndTimeBackgroundColor;
        public Color BackgroundColor;
        public Color StarsContainerColor;
        public Color TimeFontColor;

        public void Initialize(RankingPlayer player, bool isActive)
        {
            SetItemData(player);
            SetTime(player.Time);

            if (isActive)
            {
                SetActiveItem();
            }
        }

        /// <summary>
        /// Rows that are not active keep the prefab's colors; only the active row is recolored
        /// here.
        /// </summary>
        private void SetActiveItem()
        {
            BackgroudImage.color = BackgroundColor;
            PlayerNameText.color = UsernamePositionAndTimeBackgroundColor;
            PlayerPositionText.color = UsernamePositionAndTimeBackgroundColor;
            TimeBackground.color = UsernamePositionAndTimeBackgroundColor;
            TimeText.color = TimeFontColor;
            StarsBackground.color = StarsContainerColor;
        }

        private void SetItemData(RankingPlayer player)
        {
            PlayerNameText.text = player.Username;
            PlayerAvatarIcon.sprite = AssetsManager.Load<Sprite>(player.Avatar);
            PlayerPositionText.text = player.Position.ToString();
            // Hides icons from the end down to the grade. With 3 icons and grade 1, it hides
            // indices 2 and 1 and leaves one. Grade 0 hides all icons, and a grade at or above the
            // icon count hides none. Icons are never re-enabled here.
            for (int i = PlayerGrade.Count; i > player.Grade; i--)
            {
                PlayerGrade[i-1].SetActive(false);
            }
        }

        private void SetTime(int time)
        {
            // Time is in whole seconds: 125 gives timeMin 2 and timeSec 5, which the localization
            // helper writes into template labels under this object.
            var dict = new Dictionary<string, object>()
            {
                { "timeMin", System.Math.Truncate((float)(time / 60)) },
                { "timeSec", time % 60 }
            };

            LocalizationHelper.RefreshTemplateLabels(gameObject, dict);
        }
    }
}

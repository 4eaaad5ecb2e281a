/*
 * Fills one newsfeed card view from a NewsfeedCard: the title, the message and a localized age
 * label, then loads the card's image in a coroutine. Setup stores the card and has to run first,
 * because every other method reads it. While the image loads, the loading object is shown; on
 * success the image replaces it.
 */
using System.Collections;
using Game.Appboy.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Garvotor.Utils;
using Game.Localization;
using Game.Utils;

namespace Game.UI
{
    public class NewsfeedView : MonoBehaviour
    {
        public TextMeshProUGUI titleText;
        public TextMeshProUGUI messageText;
        public TextMeshProUGUI dateText;
        public GameObject mask;
        public GameObject loading;
        public RawImage image;

        private NewsfeedCard _newsfeed;

        private readonly ImageDownloader _imageDownloader = new ImageDownloader(true);

        public void Setup(NewsfeedCard newsfeed)
        {
            _newsfeed = newsfeed;
            UpdateTexts();
            StartImageDownload();
        }

        private void UpdateTexts()
        {
            SetText(titleText, _newsfeed.Title);
            SetText(messageText, _newsfeed.Message);
            SetText(dateText, GetDateText());
        }

        private static void SetText(TMP_Text text, string str)
        {
            if (text == null)
            {
                return;
            }

            // A null or empty string hides the whole text object instead of leaving a blank label,
            // and a missing text component is skipped.
            if (string.IsNullOrEmpty(str))
            {
                text.gameObject.SetActive(false);
            }
            else
            {
                text.text = str;
            }
        }

        private string GetDateText()
        {
            // Example: 0 days gives the "today" key, 1 gives the singular key with "1", and 5
            // gives the plural key with "5". Any other value, negative ones included, falls to the
            // plural default.
            int daysOld = _newsfeed.GetDaysOld(TimeHelper.ServerTime);
            switch (daysOld)
            {
                case 0:
                    return MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_news_today");
                case 1:
                    return MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_news_days_ago", new[] { daysOld.ToString() });
                default:
                    return MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText("TID_news_days_ago_plural", new[] { daysOld.ToString() });
            }
        }

        private void StartImageDownload()
        {
            // With no mask nothing is downloaded. With no image URL the mask is hidden, so the
            // card shows text only.
            if (mask == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(_newsfeed.ImageUrl))
            {
                mask.SetActive(false);
                return;
            }
            StartCoroutine(DownloadImage());
        }

        private IEnumerator DownloadImage()
        {
            ShowLoadingImage();
            _imageDownloader.Download(_newsfeed.ImageUrl);
            // WaitUntil calls IsImageDownloadComplete once per frame, and that call also runs the
            // downloader's Update.
            yield return new WaitUntil(IsImageDownloadComplete);
            ShowDownloadedImage();
        }

        private void ShowLoadingImage()
        {
            SetImageVisibility(false);
        }

        private bool IsImageDownloadComplete()
        {
            _imageDownloader.Update();
            return _imageDownloader.IsDone;
        }

        private void ShowDownloadedImage()
        {
            // On failure or a null texture only the loading object is hidden, and the image stays
            // hidden.
            if (_imageDownloader.IsOk)
            {
                Texture2D downloadedImage = _imageDownloader.Image;
                if (downloadedImage != null)
                {
                    image.texture = downloadedImage;
                    SetImageVisibility(true);
                    return;
                }
            }
            if (loading != null)
            {
                loading.SetActive(false);
            }
        }

        /// <summary>
        /// The loading object and the image are always toggled as opposites.
        /// </summary>
        private void SetImageVisibility(bool visible)
        {
            if (loading != null)
            {
                loading.SetActive(!visible);
            }
            if (image != null)
            {
                image.gameObject.SetActive(visible);
            }
        }
    }
}

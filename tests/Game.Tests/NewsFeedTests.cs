// The news feed from the base: the news feed button opens the popup with the cards of the Braze stand-in's
// data file (stubs/Plugins/Appboy/NewsFeed.json), their texts and downloaded images, and showing them
// marks them read.
using System.Linq;
using Game.Appboy.Model;
using Game.Logic;
using Game.UI;
using Game.UI.Screens.MainScreen.map;
using Garvotor.UI;
using Garvotor.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class NewsFeedTests : ServedGameTest
    {
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)";

        static UIManager UI => MonoBehaviourSingleton<UIManager>.Instance;
        static AppboyManager Appboy => MonoBehaviourSingleton<AppboyManager>.Instance;

        /// <summary>The news feed button as the map tab should hold it (its view does not have it yet).</summary>
        [Fact]
        public void TheNewsFeedButtonShowsTheCardsWithTheirImagesAndMarksThemRead()
        {
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && UI.GetVisibleScreen().Name == MainScreen.SCREEN_NAME);
            RunUntil(() => GameObject.Find("BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/Patch_a/Spot_1/SpotView(Clone)") != null);
            Assert.Equal(4, Appboy.UnreadNewsfeedsCount);

            Pointer.Click(GameObject.Find(MapTab + "/NewsFeedButton"));
            var popup = UI.GetActivePopups().Single();
            Assert.Equal(NewsfeedsPopup.POPUP_NAME, popup.Name);
            var cards = popup.GetComponentsInChildren<NewsfeedView>().Select(c => c.name).ToArray();
            Assert.Equal(new[] { "CaptionedImageCard(Clone)", "ClassicCard(Clone)", "TextAnnouncementCard(Clone)", "BannerCard(Clone)" }, cards);
            var texts = popup.GetComponentsInChildren<TextMeshProUGUI>().Select(t => t.text).ToArray();
            Assert.Contains("Welcome, builder!", texts);
            Assert.Contains("Random challenges give double coins this weekend.", texts);
            Assert.Contains("New islands", texts);
            Assert.Equal(0, Appboy.UnreadNewsfeedsCount);

            RunUntil(() => popup.GetComponentsInChildren<RawImage>().Count(i => i.texture != null && i.texture.width == 600) == 3);
            Appboy.RefreshNewsfeeds();
            Assert.Equal(0, Appboy.UnreadNewsfeedsCount);
        }
    }
}

using Game.Logic;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own start, from the first scene to the base screen, against the server stand-in.</summary>
    public class StartTests : ServedGameTest
    {
        static UIManager UI => MonoBehaviourSingleton<UIManager>.Instance;

        [Fact]
        public void TheStartShowsTheSplashesThenTheBaseWithTheServersPlayer()
        {
            StartGame();
            Assert.Equal("GarvotorSplashScreen", UI.GetVisibleScreen().Name);
            Assert.NotNull(GameObject.Find("UI/Canvas/Screens/GarvotorSplashScreen/Splash"));

            RunUntil(() => UI.GetVisibleScreen().Name == GameSplashScreen.SCREEN_NAME);
            var progress = new System.Collections.Generic.List<float>();
            RunUntil(() =>
            {
                var loading = GameLogic.Instance.GetGameStateLoading();
                if (loading != null) progress.Add(loading.Loader.Progress);
                return GameLogic.Instance.State == GameState.BaseBuilding && UI.GetVisibleScreen().Name == MainScreen.SCREEN_NAME;
            });
            Assert.Contains(progress, p => p > 0 && p < 1);
            RunUntil(() => GameObject.Find("BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/Patch_a/Spot_1/SpotView(Clone)") != null);
            var hud = UI.GetVisibleScreen().GetComponentInChildren<UserUI>();
            RunUntil(() => hud.UserNameTxt.text != "");
            Assert.Equal(new[] { "Guest", "1", "0/100", "200", "20" },
                new[] { hud.UserNameTxt.text, hud.LvlTxt.text, hud.LvlProgressTxt.text, hud.ScTxt.text, hud.HcTxt.text });
        }
    }
}

using Game.Facades;
using Game.Logic;
using Game.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tutorial flow (task triggers and their tasks from the task data) from a new player's start.</summary>
    public class TutorialTests : ServedGameTest
    {
        const string Dialogue = "UI/Canvas/Popups/DialoguePopup/";
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";

        static int Counter(string trigger) => PlayerFacade.Instance.GetPreferences().GetInt("taskTrigger-" + trigger) ?? 0;

        static string DialogueText() => GameObject.Find(Dialogue + "DialogueBoxRight/Text")?.GetComponent<TMPro.TMP_Text>().text;

        /// <summary>Taps the dialogue on until it closes: a tap shows the whole page, the next one turns it.</summary>
        static void ReadDialogue()
        {
            for (int i = 0; i < 20 && GameObject.Find(Dialogue + "NextButton") != null; i++)
            {
                Pointer.Click(GameObject.Find(Dialogue + "NextButton"));
                Engine.RunSeconds(0.5f);
            }
            Assert.Null(GameObject.Find("UI/Canvas/Popups/DialoguePopup"));
        }

        [Fact]
        public void ANewPlayersTutorialRunsItsTriggersInOrderOnceGoesOnAfterARestartAndEndsForGood()
        {
            StartGame();
            RunUntil(() => DialogueText()?.StartsWith("Hi! I'm Screeny.") == true);
            Assert.NotNull(GameObject.Find(Dialogue + "Character/screeny(Clone)"));
            Assert.Equal(GameState.BaseBuilding, GameLogic.Instance.State);
            Assert.Equal(new[] { 1, 0 }, new[] { Counter("intro"), Counter("tutorialLevel") });
            Assert.Null(GameObject.Find(MapTab + "CollectAll")); // still in the tutorial

            ReadDialogue();
            RunUntil(() => GameLogic.Instance.State == GameState.GamePlay); // the tutorial level
            Assert.Equal(new[] { 1, 1, 0 }, new[] { Counter("intro"), Counter("tutorialLevel"), Counter("starterModels") });
            Engine.RunSeconds(1f);

            Restart();
            RunUntil(() => PlayerFacade.Instance.GetPreferences() != null && Counter("starterModels") == 1);
            Assert.Equal(new[] { 1, 1 }, new[] { Counter("intro"), Counter("tutorialLevel") });
            Assert.Null(GameObject.Find("UI/Canvas/Popups/DialoguePopup"));

            GameInstances.commandsManager.SetPreference("taskTrigger-" + PlayerFacade.TutorialEndTrigger, "1");
            Engine.RunSeconds(1f);
            Restart();
            RunUntil(() => GameObject.Find(MapTab + "CollectAll") != null);
            Assert.Equal(new[] { 1, 0 }, new[] { Counter("starterModels"), Counter("firstHypercube") });
        }

        [Fact]
        public void AnIslandUnlockedOnTheMapShowsTheUnlockedFeaturePopupWithItsNameAndColoursUntilConfirmed()
        {
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/MapButton") != null);
            Pointer.Click(GameObject.Find(MapTab + "Dock/MapButton"));
            RunUntil(() => GameLogic.Instance.State == GameState.Main && GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)") != null);

            MapFacade.Instance.GetIsland(2).Activate();
            const string Popup = "UI/Canvas/Popups/UnlockedGameFeaturePopup/Island/";
            RunUntil(() => GameObject.Find(Popup + "Message") != null);
            Engine.RunSeconds(0.5f);
            var message = GameObject.Find(Popup + "Message").GetComponent<TMPro.TMP_Text>();
            Assert.Equal("Underwater Island is open: new stages wait for you on the map.", message.text);
            Assert.Equal((Color)new Color32(0xB0, 0xEC, 0xFF, 0xFF), message.color);
            Assert.Equal((Color)new Color32(0x38, 0xC6, 0xF4, 0xFF), GameObject.Find(Popup + "Background").GetComponent<Game.UI.UIGradient>().EffectGradient.Evaluate(0));

            Pointer.Click(GameObject.Find(Popup + "ConfirmButton"));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/UnlockedGameFeaturePopup") == null);
            Engine.RunSeconds(1f);
            Assert.Null(GameObject.Find("UI/Canvas/Popups/UnlockedGameFeaturePopup")); // shown once per unlock
        }
    }
}

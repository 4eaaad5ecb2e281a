/*
 * Tests of popup behaviour over a running game: each test starts the game, opens popups through
 * the static Show helpers or UIManager.ShowPopup, and advances engine time so the open and close
 * animations finish. Input is sent as pointer clicks or device key events, and each popup callback
 * records its result in a list that the asserts check in order.
 */
using System.Collections.Generic;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    public class UITests : GameTest
    {
        static UIManager UI => MonoBehaviourSingleton<UIManager>.Instance;

        static GameObject Part(UIPopup popup, string path) => popup.transform.Find(path).gameObject;

        /// <summary>
        /// Takes the last active popup, using the open-popup count as the index, so at least one
        /// popup must be open.
        /// </summary>
        static UIPopup Top => UI.GetActivePopups()[UI.OpenenedPopupsCount - 1];

        [Fact]
        public void APopupOpensOverTheScreenAnimatedAndAnswersItsButtonsOnce()
        {
            StartGame();
            UI.ShowScreen("LoaderScreen");
            Assert.IsType<LoaderScreen>(UI.GetVisibleScreen());

            var answers = new List<UIPopupResult>();
            ConfirmationPopup.Show("SELL", "TID_popup_sell_text", new[] { "50" }, (p, r) => answers.Add(r));
            var popup = Top;
            // Right after Show the popup is at zero scale; 0.4 seconds of engine time lets the
            // open animation reach full scale.
            Assert.Equal(Vector3.zero, popup.transform.localScale);
            Engine.RunSeconds(0.4f);
            Assert.Equal(Vector3.one, popup.transform.localScale);
            Assert.Equal("Sell this model for 50 coins?", Part(popup, "Message").GetComponent<TextMeshProUGUI>().text);

            // The second click, on NoButton, must add nothing, because the popup has already
            // answered Yes and is closing.
            Assert.Equal(Part(popup, "OkButton"), Pointer.Click(Part(popup, "OkButton")));
            Pointer.Click(Part(popup, "NoButton"));
            Engine.RunSeconds(0.4f);
            Assert.Equal(new[] { UIPopupResult.Yes }, answers);
            // Unity's overloaded == reports a destroyed object as null.
            Assert.True(popup == null);
            Assert.False(UI.AnyPopupActive);

            // Each pass adds exactly one answer, so with the earlier Yes the total comes to three.
            foreach (var (button, answer) in new[] { ("NoButton", UIPopupResult.No), ("CloseButton", UIPopupResult.CANCEL) })
            {
                ConfirmationPopup.Show("SELL", "TID_popup_sell_text", (p, r) => answers.Add(r));
                Engine.RunSeconds(0.4f);
                Pointer.Click(Part(Top, button));
                Engine.RunSeconds(0.4f);
                Assert.Equal(answer, answers[answers.Count - 1]);
            }
            Assert.Equal(3, answers.Count);
        }

        [Fact]
        public void QueuedAndWaitingPopupsOpenInTurnAndTheBackKeyClosesTheTopOne()
        {
            StartGame();
            var closed = new List<string>();
            MessagePopup.Show("ERROR", "TID_popup_stage_locked", (p, r) => closed.Add(p.Name + " " + r));
            // In QUEUE mode the second popup waits behind the open one, so only one popup counts
            // as open.
            UI.ShowPopup("MessagePopup", new BaseMessagePopupParameters { messageId = "TID_later" }, (p, r) => closed.Add("queued " + r), UIPopupShowMode.QUEUE);
            Assert.Equal(1, UI.OpenenedPopupsCount);

            Engine.RunSeconds(0.4f);
            // Escape with no touches closes the top popup as Cancel, and the queued popup then
            // opens in its place.
            Device.Next(new Touch[0], KeyCode.Escape);
            Engine.RunSeconds(0.5f);
            Assert.Equal(new[] { "MessagePopup Cancel" }, closed);
            Assert.Equal(1, UI.OpenenedPopupsCount);

            UI.ShowWaitBlocker();
            Assert.True(UI.waitBlocker.activeSelf);
            UI.ShowPopup("MessagePopup", new BaseMessagePopupParameters { messageId = "TID_later" }, (p, r) => closed.Add("after wait " + r), UIPopupShowMode.WaitBlocker);
            Assert.False(UI.waitBlocker.activeSelf); // the popup takes the blocker's place
            Assert.Equal(2, UI.OpenenedPopupsCount);

            // The callbacks fire in the order the popups were opened, each with Cancel.
            UI.CloseAllPopups();
            Engine.RunSeconds(0.5f);
            Assert.Equal(new[] { "MessagePopup Cancel", "queued Cancel", "after wait Cancel" }, closed);
        }
    }
}

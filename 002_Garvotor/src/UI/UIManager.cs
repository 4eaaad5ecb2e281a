/*
 * Shows the game's screens and popups, each the prefab view "UI/Screens/<name>" or
 * "UI/Popups/<name>". A screen is made once and kept: showing it again re-inits it; the visible
 * screen is the newest one open that is not an overlay. A popup is made for each showing, with a
 * blocker behind it, opens by its show mode (see UIPopupShowMode) and is removed when it closes;
 * then the next queued popup opens. The Android back key goes to the newest open popup, else to the
 * visible screen. The wait blocker covers everything while the game waits, until a popup shown in its
 * place or a screen shown (not over others) ends the wait. A screen shown IMMEDIATELY_EXCLUSIVE covers the
 * open screens, which close when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.UI.Events;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
    /// <summary>
    /// Keeps every screen and popup it shows in its own lists: show order, overlays, covered
    /// screens, popup blockers, hidden parents and the popup queue. OnViewClosed is the one place
    /// that takes closed views out of those lists and destroys them.
    /// </summary>
    public class UIManager : MonoBehaviourSingleton<UIManager>, IUIManager
    {
        /// <summary>
        /// Each path is joined to the view name given to ShowScreen or ShowPopup;
        /// ShowScreen("Shop") loads the prefab "UI/Screens/Shop".
        /// </summary>
        private const string ScreensPath = "UI/Screens/";
        private const string PopupsPath = "UI/Popups/";

        /// <summary>
        /// The parent of every screen made by Create, and the place Start looks for screens the
        /// scene already holds.
        /// </summary>
        public Transform screensContainer;
        /// <summary>
        /// New popups are made here first; a popup's GetContainer can then move it elsewhere.
        /// </summary>
        public Transform PopupsContainer;
        public Transform frontContainer;
        /// <summary>
        /// May be left unset: each use checks for null first and then does nothing with it.
        /// </summary>
        public GameObject waitBlocker;

        /// <summary>
        /// Raised by OpenPopup after Open. A queued popup raises it when it really opens, not when
        /// ShowPopup returned it.
        /// </summary>
        public event EventHandler<ShowPopupEventArgs> OnShowPopup;

        /// <summary>
        /// Holds what OpenPopup needs, so a queued popup can open later with the parameters and
        /// mode it was shown with.
        /// </summary>
        private class PendingPopup
        {
            public UIPopup Popup;
            public UIPopupParameters Parameters;
            public UIPopupShowMode Mode;
        }

        /// <summary>
        /// Name to the latest instance made. Entries stay after their screen is destroyed, and then
        /// read as null under Unity's ==, which is why readers test for null.
        /// </summary>
        private readonly Dictionary<string, UIScreen> screens = new Dictionary<string, UIScreen>();
        /// <summary>
        /// In show order: the last entry is the newest. A screen shown again is moved to the end.
        /// </summary>
        private readonly List<UIScreen> openScreens = new List<UIScreen>();
        /// <summary>
        /// Screens shown as Overlay or MODAL. GetVisibleScreen passes over these.
        /// </summary>
        private readonly HashSet<UIScreen> overlays = new HashSet<UIScreen>();
        /// <summary>
        /// An IMMEDIATELY_EXCLUSIVE screen mapped to the screens that were open under it.
        /// OnViewClosed closes those when it closes.
        /// </summary>
        private readonly Dictionary<UIScreen, List<UIScreen>> covered = new Dictionary<UIScreen, List<UIScreen>>();
        /// <summary>
        /// The last entry is the top popup, used by the back key and BLOCK_PARENT_AND_HIDE_PARENT.
        /// A BACKGROUND_IMMEDIATE popup goes in at index 0.
        /// </summary>
        private readonly List<UIPopup> openPopups = new List<UIPopup>();
        /// <summary>
        /// Popups already made but kept inactive until their turn.
        /// </summary>
        private readonly List<PendingPopup> pendingPopups = new List<PendingPopup>();
        private readonly Dictionary<UIPopup, GameObject> blockers = new Dictionary<UIPopup, GameObject>();
        /// <summary>
        /// A popup mapped to the popup it deactivated on opening.
        /// </summary>
        private readonly Dictionary<UIPopup, UIPopup> hiddenParents = new Dictionary<UIPopup, UIPopup>();
        private bool backKeyCloseEnabled = true;

        public bool AnyPopupActive
        {
            // Counts opened popups only; queued ones are left out.
            get { return openPopups.Count > 0; }
        }

        public int OpenenedPopupsCount
        {
            get { return openPopups.Count; }
        }

        /// <summary>
        /// With anchors stretched from 0 to 1 and a zero size delta and position, the rect takes
        /// exactly its parent's rect.
        /// </summary>
        public static void SetRectTransformToFillParent(RectTransform rectTransform)
        {
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.sizeDelta = Vector2.zero;
            rectTransform.anchoredPosition = Vector2.zero;
        }

        #region Screens
        public UIScreen ShowScreen(string name, UIScreenShowMode mode)
        {
            return ShowScreen(name, null, mode);
        }

        /// <summary>
        /// Every call goes through GetScreen, so each show gets a newly loaded instance.
        /// </summary>
        public UIScreen ShowScreen(string name, UIBaseParameters parameters = null, UIScreenShowMode mode = UIScreenShowMode.HIDE_PREVIOUS)
        {
            return Show(GetScreen(name), parameters, mode);
        }

        private UIScreen Show(UIScreen screen, UIBaseParameters parameters, UIScreenShowMode mode)
        {
            // A prefab that failed to load returns null before any list or popup is touched.
            if (screen == null)
            {
                return null;
            }

            if (mode == UIScreenShowMode.IMMEDIATELY_EXCLUSIVE)
            {
                // All popups, queued ones included, go before the screen changes.
                CloseAllPopups();
            }

            // Only the newest open screen is closed, even when it is an overlay; older ones stay
            // open.
            if (mode == UIScreenShowMode.HIDE_PREVIOUS && openScreens.Count > 0 && openScreens.Last() != screen)
            {
                openScreens.Last().Close();
            }
            else if (mode == UIScreenShowMode.HIDE_ALL)
            {
                // A snapshot, so the loop does not fail if a closing screen leaves openScreens
                // during it.
                foreach (var other in openScreens.Where(s => s != screen).ToArray())
                {
                    other.Close();
                }
            }
            else if (mode == UIScreenShowMode.IMMEDIATELY_EXCLUSIVE)
            {
                // Showing the same screen exclusively again replaces its earlier list.
                covered[screen] = openScreens.Where(s => s != screen).ToList(); // they stay up (and their coroutines run) under it
            }

            if (mode == UIScreenShowMode.Overlay || mode == UIScreenShowMode.MODAL)
            {
                overlays.Add(screen);
            }
            else
            {
                // A screen that was an overlay and is now shown in another mode counts as visible
                // again.
                overlays.Remove(screen);
                if (waitBlocker != null && waitBlocker.activeSelf)
                {
                    SetWaitBlockerVisibility(false); // the screen the game waited for has come (a new state's screen after a server answer)
                }
            }

            // Removing before adding moves a screen to the end without making a duplicate.
            openScreens.Remove(screen);
            openScreens.Add(screen);
            // Draws it over the other screens in its container.
            screen.transform.SetAsLastSibling();
            // Init runs on every show, before Open; Open runs only when the screen is not open
            // already.
            screen.Init(parameters);
            if (!screen.IsOpen)
            {
                screen.Open();
            }

            return screen;
        }

        /// <summary>
        /// Each show loads a fresh screen from its prefab (its OnInit builds it anew); one of that name
        /// still up is replaced.
        /// </summary>
        private UIScreen GetScreen(string name)
        {
            // Showing "Shop" twice takes the first instance out of openScreens and overlays and
            // destroys it, without Close, before the second load. A destroyed entry reads as null
            // and is skipped.
            UIScreen screen;
            if (screens.TryGetValue(name, out screen) && screen != null)
            {
                openScreens.Remove(screen);
                overlays.Remove(screen);
                Destroy(screen.gameObject);
            }

            // When the load fails, null is returned and the map keeps its old entry.
            screen = Create<UIScreen>(ScreensPath + name, screensContainer);
            if (screen != null)
            {
                screen.Name = name;
                screens[name] = screen;
            }

            return screen;
        }

        /// <summary>
        /// An open screen of that name, or one closed in this frame: it stays until its object goes at the end of the
        /// frame, as a screen stays while it animates out.
        /// </summary>
        public UIScreen GetActiveScreen(string name)
        {
            UIScreen closed;
            // The first open screen with that name in show order; otherwise the last instance made
            // under that name, even if it is not open.
            return openScreens.FirstOrDefault(s => s.Name == name) ?? (screens.TryGetValue(name, out closed) && closed != null ? closed : null);
        }

        public T GetActiveScreen<T>(string name) where T : UIScreen
        {
            // A screen of another type also gives null.
            return GetActiveScreen(name) as T;
        }

        public UIScreen GetVisibleScreen()
        {
            // With [Map, Shop(overlay)] open this gives Map. When every open screen is an overlay
            // it gives the newest one, and null when none is open.
            return openScreens.LastOrDefault(s => !overlays.Contains(s)) ?? openScreens.LastOrDefault();
        }

        public T GetVisibleScreen<T>() where T : UIScreen
        {
            return GetVisibleScreen() as T;
        }
        #endregion

        #region Popups
        public UIPopup ShowPopup(string name, UIPopupParameters parameters, UIPopupShowMode mode)
        {
            return ShowPopup(name, parameters, null, mode);
        }

        public UIPopup ShowPopup(string name, UIPopupParameters parameters = null, UIPopup.OnPopupClosedDelegate callback = null, UIPopupShowMode mode = UIPopupShowMode.ForceOverlay)
        {
            // A new instance on every call, even while another of the same name is open.
            var popup = Create<UIPopup>(PopupsPath + name, PopupsContainer);
            if (popup == null)
            {
                return null;
            }

            popup.Name = name;
            var container = popup.GetContainer();
            if (container != popup.transform.parent)
            {
                // worldPositionStays false keeps the prefab's local layout under the new parent.
                popup.transform.SetParent(container, false);
            }

            if (callback != null)
            {
                // A parameters object passed in is changed in place to carry the callback.
                parameters = parameters ?? new UIPopupParameters();
                parameters.popupClosedCallback = callback;
            }

            var pending = new PendingPopup { Popup = popup, Parameters = parameters, Mode = mode };
            // Waiting also while others are queued keeps QUEUE popups in the order they were
            // shown. Every other mode opens at once.
            bool waits = mode == UIPopupShowMode.QUEUE && (openPopups.Count > 0 || pendingPopups.Count > 0);
            if (mode == UIPopupShowMode.WaitBlocker && waitBlocker != null)
            {
                // Set inactive directly rather than through SetWaitBlockerVisibility, so the queue
                // is not run here.
                waitBlocker.SetActive(false); // the popup takes the place of the blocker that covered the wait for it
            }
            if (waits)
            {
                // The returned popup is not open yet; OpenPopup activates it later.
                popup.gameObject.SetActive(false);
                pendingPopups.Add(pending);
            }
            else
            {
                OpenPopup(pending);
            }

            return popup;
        }

        private void OpenPopup(PendingPopup pending)
        {
            var popup = pending.Popup;
            if (pending.Mode == UIPopupShowMode.IMMEDIATELY_EXCLUSIVE)
            {
                // A snapshot, since closing can change openPopups.
                foreach (var other in openPopups.ToArray())
                {
                    other.Close();
                }
            }

            // With no popup open there is no parent to hide, and the popup opens as usual.
            if (pending.Mode == UIPopupShowMode.BLOCK_PARENT_AND_HIDE_PARENT && openPopups.Count > 0)
            {
                var parent = openPopups.Last();
                parent.gameObject.SetActive(false);
                hiddenParents[popup] = parent;
            }

            var blocker = CreateBlocker(popup);
            if (pending.Mode == UIPopupShowMode.BACKGROUND_IMMEDIATE)
            {
                // Popup first, then blocker, leaves the blocker at index 0 and the popup at index
                // 1: the blocker sits under its popup, and both sit under everything else.
                popup.transform.SetAsFirstSibling();
                blocker.transform.SetAsFirstSibling();
                openPopups.Insert(0, popup);
            }
            else
            {
                // Blocker then popup leaves the popup on top with its blocker just under it.
                blocker.transform.SetAsLastSibling();
                popup.transform.SetAsLastSibling();
                openPopups.Add(popup);
            }

            // Queued popups were made inactive, and Init runs on an active object.
            popup.gameObject.SetActive(true);
            // The blocker's controller is handed over so the popup can listen for taps on it.
            popup.Init(pending.Parameters, blocker.GetComponent<BlockerController>());
            popup.Open();
            if (OnShowPopup != null)
            {
                OnShowPopup(this, new ShowPopupEventArgs(popup.Name));
            }
        }

        private GameObject CreateBlocker(UIPopup popup)
        {
            var blocker = new GameObject("Blocker", typeof(RectTransform));
            blocker.transform.SetParent(popup.transform.parent, false);
            SetRectTransformToFillParent((RectTransform)blocker.transform);
            // A 60% black layer that fills the popup's container.
            blocker.AddComponent<Image>().color = new Color(0f, 0f, 0f, 0.6f);
            blocker.AddComponent<BlockerController>();
            // A popup without a blocker still gets an inactive one, which is stored and destroyed
            // with it.
            blocker.SetActive(popup.UseBlocker);
            blockers[popup] = blocker;
            return blocker;
        }

        public List<UIPopup> GetActivePopups()
        {
            // A copy, so callers can close popups while they loop over it.
            return new List<UIPopup>(openPopups);
        }

        public void CloseAllPopups()
        {
            foreach (var pending in pendingPopups)
            {
                // Queued popups are destroyed without being opened or closed, so OnViewClosed
                // never sees them.
                Destroy(pending.Popup.gameObject);
            }

            // Cleared before the open popups close, so the OpenPendingPopups run from each close
            // finds nothing to open.
            pendingPopups.Clear();
            foreach (var popup in openPopups.ToArray())
            {
                popup.Close();
            }
        }
        #endregion

        /// <summary>
        /// Called by a view when it has closed: a screen is destroyed (the next show loads it afresh), a popup is removed with
        /// its blocker, the popup it hid comes back, and queued popups open when their turn comes.
        /// </summary>
        internal void OnViewClosed(UIBase view)
        {
            var screen = view as UIScreen;
            if (screen != null)
            {
                openScreens.Remove(screen);
                overlays.Remove(screen);
                Destroy(screen.gameObject);
                List<UIScreen> under;
                if (covered.TryGetValue(screen, out under))
                {
                    covered.Remove(screen);
                    // Only screens that still exist and are still open are closed.
                    foreach (var other in under.Where(s => s != null && openScreens.Contains(s)))
                    {
                        other.Close();
                    }
                }

                // Closing a screen leaves the popups and their queue alone.
                return;
            }

            // Any view that is not a screen is cast to UIPopup; a view of another type would throw
            // InvalidCastException.
            var popup = (UIPopup)view;
            openPopups.Remove(popup);
            GameObject blocker;
            if (blockers.TryGetValue(popup, out blocker))
            {
                blockers.Remove(popup);
                Destroy(blocker);
            }

            UIPopup parent;
            if (hiddenParents.TryGetValue(popup, out parent))
            {
                hiddenParents.Remove(popup);
                // A parent that was closed in the meantime is not made active again.
                if (parent != null && parent.IsOpen)
                {
                    parent.gameObject.SetActive(true);
                }
            }

            Destroy(popup.gameObject);
            // The queue moves on only once this popup is out of openPopups.
            OpenPendingPopups();
        }

        private void OpenPendingPopups()
        {
            // Read once, before any popup opens in this pass.
            bool blocked = waitBlocker != null && waitBlocker.activeSelf;
            foreach (var pending in pendingPopups.ToArray())
            {
                // ShowPopup only ever queues QUEUE popups, and these wait only for an empty
                // openPopups, whatever the wait blocker is doing.
                bool ready = pending.Mode == UIPopupShowMode.QUEUE ? openPopups.Count == 0 : !blocked;
                if (ready)
                {
                    pendingPopups.Remove(pending);
                    OpenPopup(pending);
                    if (pending.Mode == UIPopupShowMode.QUEUE)
                    {
                        // One QUEUE popup per pass. With [A, B] queued, closing the last popup
                        // opens A and stops here; B opens when A closes.
                        return;
                    }
                }
            }
        }

        #region Wait blocker
        public void SetWaitBlockerVisibility(bool visible)
        {
            if (waitBlocker == null)
            {
                return;
            }

            waitBlocker.SetActive(visible);
            // Keeps the blocker drawn over its siblings. It moves on hide as well.
            waitBlocker.transform.SetAsLastSibling();
            if (!visible)
            {
                // Hiding it lets queued popups open.
                OpenPendingPopups();
            }
        }

        public void ShowWaitBlocker()
        {
            SetWaitBlockerVisibility(true);
        }

        public void HideWaitBlocker()
        {
            SetWaitBlockerVisibility(false);
        }
        #endregion

        public void SetBackKeyCloseEnabled(bool enabled)
        {
            // While false, Update ignores the back key altogether.
            backKeyCloseEnabled = enabled;
        }

        private void Start()
        {
            // A screen that the scene holds in the container (the company splash) is shown at start.
            foreach (var screen in screensContainer.GetComponentsInChildren<UIScreen>())
            {
                screens[screen.name] = screen;
                screen.Name = screen.name;
                Show(screen, null, UIScreenShowMode.HIDE_PREVIOUS);
            }
        }

        private void Update()
        {
            // In Unity, KeyCode.Escape is also the Android back button.
            if (!backKeyCloseEnabled || !Input.GetKeyDown(KeyCode.Escape))
            {
                return;
            }

            // A popup deactivated by a BLOCK_PARENT_AND_HIDE_PARENT child is skipped, and the
            // child gets the key.
            var popup = openPopups.LastOrDefault(p => p.gameObject.activeInHierarchy);
            if (popup != null)
            {
                popup.OnAndroidBackKey();
                return;
            }

            // The visible screen gets the key only when no active popup is open.
            var screen = GetVisibleScreen();
            if (screen != null)
            {
                screen.OnAndroidBackKey();
            }
        }

        private T Create<T>(string path, Transform container) where T : UIBase
        {
            var prefab = AssetsManager.Load<GameObject>(path);
            // A prefab that is not found gives null, and nothing is made.
            if (prefab == null)
            {
                return null;
            }

            var view = Instantiate(prefab, container, false);
            // Drops the "(Clone)" that Unity adds, so the object keeps the prefab's name.
            view.name = prefab.name;
            var component = view.GetComponent<T>();
            if (component == null)
            {
                // The object is destroyed, and the null component is what gets returned.
                Debug.LogErrorFormat("{0} has no {1}", path, typeof(T).Name);
                Destroy(view);
            }

            return component;
        }
    }
}

/*
 * Displays the player's name, avatar, level, XP bar and soft and hard currency, and animates
 * changes to them. It keeps the last values shown and compares them with the facades' values
 * whenever a wallet or player event arrives or Refresh is called. The most recently created HUD
 * plays effects, sounds and count-up text for a difference, while other HUDs just write the new
 * value. With DeferredRefresh set, no facade listeners are registered, so values change only when
 * Refresh is called. XP bar motion runs in Update; currency counting runs in coroutines.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Localization;
using Garvotor.Sound;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Garvotor.UI;
using Game.Facades;
using Game.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class UserUI : MonoBehaviour
    {
        #region Fx Constants

        private const float XpAnimDuration = 1.5f;
        private const float CurrencyAnimDuration = 1.5f;
        /// <summary>
        /// The XP bar holds still for XpAnimDuration, then moves during the remaining 0.5 s up to
        /// TotalTime.
        /// </summary>
        private const float TotalTime = 2f;

        private const string AddGem = "addGems";
        private const string RemoveGem = "removeGems";
        private const string AddCoins = "addCoins";
        private const string RemoveCoins = "removeCoins";
        private const string AddXp = "addXp";

        private const string XpReward = "xpReward";

        private const string FxPath = "AudioClips/Fx/";

        #endregion
        
        /// <summary>
        /// Shared by all HUDs: each Awake increments it and stores the result, so the newest HUD's
        /// index equals it. Only destroying the current HUD decrements it: with A=1 and B=2,
        /// destroying B makes A current again, while destroying A first leaves B current.
        /// </summary>
        private static int HudsCount;

        #region Private variables

        private int _hudIndex;

        #endregion

        #region Public variables

        public Button MenuButton;
        public AvatarIdImage Avatar;
        public Slider XpBar;
        public TextMeshProUGUI UserNameTxt;
        public TextMeshProUGUI LvlTxt;
        public TextMeshProUGUI LvlProgressTxt;
        public TextMeshProUGUI ScTxt;
        public TextMeshProUGUI HcTxt;
        public Animator ScGlowAnimator;
        public Animator HcGlowAnimator;
        public Animator ProfileGlowAnimator;
        public Transform ScAnimHolder;
        public Transform HcAnimHolder;
        public Transform XpAnimHolder;

        #endregion

        private bool IsCurrentHud => _hudIndex == HudsCount;
        public bool IsAnimatingXp { get; private set; }

        private Animator _xpRewardAnimator;
        private Animator _scAnimator;
        private Animator _hcAnimator;
        
        #region Singletons

        private PlayerFacade PlayerFacade => AbstractFacade<PlayerFacade>.Instance;
        private WalletFacade WalletFacade => AbstractFacade<WalletFacade>.Instance;

        #endregion
        
        #region Public variables

        /// <summary>
        /// Read in both Awake and OnDestroy, so it must be set before Awake and left unchanged for
        /// subscribing and unsubscribing to match.
        /// </summary>
        public bool DeferredRefresh;

        #endregion

        /// <summary>
        /// Values last shown on screen; each change handler compares the facade's value against
        /// these to size the animation.
        /// </summary>
        private int _currentSc;
        private int _currentHc;
        private int _currentXp;
        private bool _showScNumbers;
        private float _elapsedTime;
        private float _xpTarget;
        private float _xpSource;
        
        private SoundChannel _xpSoundChannel;
        private SoundChannel _currencySoundChannel;

        #region Implementation
        
        private void Awake()
        {
            _hudIndex = ++HudsCount;
            if (!DeferredRefresh)
            {
                WalletFacade.AddSoftCurrencyChangedListener(OnSoftCurrencyChanged);
                WalletFacade.AddHardCurrencyChangedListener(OnHardCurrencyChanged);
                PlayerFacade.AddXPChangedListener(OnUserXpChanged);
                PlayerFacade.AddUserProfileChangedListener(OnUserGenderChanged);
            }
            MenuButton.onClick.AddListener(OnMenuButtonClick);
            // Capturing the baselines here means Start's Refresh finds no difference and just
            // writes the text without animating.
            _currentSc = WalletFacade.GetSoftCurrency();
            _currentHc = WalletFacade.GetHardCurrency();
            _currentXp = PlayerFacade.GetUserXp();
        }
        
        private void Start()
        {
            Refresh();
        }

        private void OnMenuButtonClick()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("SettingsPopup");
        }

        private void OnDestroy()
        {
            if (IsCurrentHud)
            {
                HudsCount--;
            }
            if (!DeferredRefresh)
            {
                WalletFacade.RemoveSoftCurrencyChangedListener(OnSoftCurrencyChanged);
                WalletFacade.RemoveHardCurrencyChangedListener(OnHardCurrencyChanged);
                PlayerFacade.RemoveXPChangedListener(OnUserXpChanged);
                PlayerFacade.RemoveUserProfileChangedListener(OnUserGenderChanged);
            }

            MenuButton.onClick.RemoveListener(OnMenuButtonClick);
            StopSoundChannel(_currencySoundChannel);
            StopSoundChannel(_xpSoundChannel);
        }

        public void Refresh()
        {
            OnSoftCurrencyChanged();
            OnHardCurrencyChanged();
            OnUserGenderChanged();
            OnUserXpChanged();
        }

        /// <summary>
        /// Lowers the soft-currency baseline so the next comparison sees a gain of quantity and
        /// shows a '+N' number: with a wallet of 500 and quantity 100, the baseline becomes 400,
        /// giving '+100'. Non-positive quantities are ignored, and with DeferredRefresh the
        /// animation waits for Refresh.
        /// </summary>
        public void ShowSoftCurrencyReward(int quantity)
        {
            if (quantity <= 0)
            {
                return;
            }

            _currentSc = Math.Max(_currentSc - quantity, 0);
            _showScNumbers = true;
            if (!DeferredRefresh)
            {
                OnSoftCurrencyChanged();
            }
        }

        private void OnUserGenderChanged()
        {
            if (PlayerFacade.HasSetProfile())
            {
                UserNameTxt.text = PlayerFacade.GetProfile().Name;
                // The avatar is only ever activated here, never hidden.
                Avatar.gameObject.SetActive(true);
            }
            else
            {
                UserNameTxt.text = MonoBehaviourSingleton<LocalizationManager>.Instance.GetText("TID_human");
            }
            Avatar.Refresh();
        }

        private void OnUserXpChanged()
        {
            // Animates only on the current HUD and only when XP differs from the last shown value;
            // otherwise the bar is set directly.
            if (IsCurrentHud && _currentXp != PlayerFacade.GetUserXp())
            {
                AnimXpChange(_currentXp, PlayerFacade.GetUserXp());
                ProfileGlowAnimator.SetTrigger("Animate");
            }
            else
            {
                var gameState = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain();
                // With a challenge result, a non-zero level percent and a positive previous XP,
                // the bar shows previous XP over the level maximum (40 of 200 gives 0.2) instead
                // of the current percent.
                var targetXp = gameState != null &&
                               gameState.HasChallengeResult() &&
                               PlayerFacade.GetUserLevelPercent() != 0f &&
                               gameState.GetPrevXp() > 0
                    ? (float) gameState.GetPrevXp() / PlayerFacade.GetLevelMaxXp()
                    : PlayerFacade.GetUserLevelPercent();
                
                XpBar.value = targetXp;
            }
            LvlTxt.text = PlayerFacade.GetUserLevel().ToString();
            LvlProgressTxt.text = string.Format("{0}/{1}", PlayerFacade.GetUserXp(), PlayerFacade.GetLevelMaxXp());
            // Stored last, so a repeat event with the same XP takes the non-animated branch.
            _currentXp = PlayerFacade.GetUserXp();
        }

        public void AnimXpChange(int from, int to)
        {
            CreateXpRewardFx();
            // The bar starts at the old fraction while the progress text already shows the
            // facade's current XP.
            XpBar.value = (float) from / PlayerFacade.GetLevelMaxXp();
            UpdateXpBySteps((float) from / PlayerFacade.GetLevelMaxXp(), (float) to / PlayerFacade.GetLevelMaxXp());
            LvlProgressTxt.text = string.Format("{0}/{1}", PlayerFacade.GetUserXp(), PlayerFacade.GetLevelMaxXp());
        }

        private void CreateXpRewardFx()
        {
            if (_xpRewardAnimator == null)
            {
                // Created on the first XP gain and reused on later ones.
                var prefab = AssetsManager.LoadPrefab("Prefabs/Screens/Main/XPRewardFx");
                var fxInstance = Instantiate(prefab, XpAnimHolder);
                _xpRewardAnimator = fxInstance.GetComponent<Animator>();
            }

            _xpRewardAnimator.Play("Experiencie");
        }

        public void Update()
        {
            if (IsAnimatingXp)
            {
                if (_elapsedTime <= TotalTime)
                {
                    // Before XpAnimDuration the bar holds still; over the next 0.5 s it lerps from
                    // source to target, and Lerp clamps once the fraction passes 1.
                    if (_elapsedTime >= XpAnimDuration)
                    {
                        XpBar.value = Mathf.Lerp(_xpSource, _xpTarget, (_elapsedTime - XpAnimDuration) / 0.5f);
                    }
                    _elapsedTime += Time.deltaTime;
                }
                else
                {
                    IsAnimatingXp = false;
                    // After TotalTime the bar takes the player's actual level percent and the
                    // looping XP sound stops.
                    XpBar.value = PlayerFacade.GetUserLevelPercent();
                    StopSoundChannel(_xpSoundChannel);
                }
            }
        }

        private void UpdateXpBySteps(float from, float to)
        {
            _elapsedTime = 0;
            _xpTarget = to;
            // When the target fraction is not above the source (e.g. 0.8 to 0.1), the bar moves up
            // from 0 to the target instead of moving backwards.
            _xpSource = from < to ? from : 0;
            IsAnimatingXp = true;
            StartCoroutine(StartHudAnim(XpAnimDuration));
        }

        private IEnumerator StartHudAnim(float delay)
        {
            var reward = Resources.Load<AudioClip>(string.Format("{0}{1}", FxPath, XpReward));
            MonoBehaviourSingleton<SoundManager>.Instance.PlayFxSound(reward, transform);
            // The delay equals XpAnimDuration, so the looping sound starts as the bar begins to
            // move; any earlier loop is stopped first.
            yield return new WaitForSeconds(delay);
            var xpAnim = Resources.Load<AudioClip>(string.Format("{0}{1}", FxPath, AddXp));
            StopSoundChannel(_xpSoundChannel);
            _xpSoundChannel = MonoBehaviourSingleton<SoundManager>.Instance.PlayLoopeableUISound(xpAnim, 1);
        }

        private void OnSoftCurrencyChanged()
        {
            var rewardValue = WalletFacade.GetSoftCurrency() - _currentSc;

            if (IsCurrentHud && rewardValue != 0)
            {
                if (_scAnimator == null)
                {
                    // Soft and hard currency each instantiate this same prefab separately under
                    // their own holder, then pick an animation by the sign of the change.
                    var prefab = AssetsManager.LoadPrefab("Prefabs/Screens/Main/RemoveRewardsAnim");
                    var fxInstance = Instantiate(prefab, ScAnimHolder);
                    _scAnimator = fxInstance.GetComponent<Animator>();
                }
                var animName = rewardValue < 0 ? RemoveCoins : AddCoins;
                _scAnimator.Play(animName);

                // The '+N' number appears only for a gain flagged by ShowSoftCurrencyReward; the
                // flag is cleared after any animated change, gain or loss.
                if (rewardValue > 0 && _showScNumbers)
                {
                    var numberPrefab = AssetsManager.LoadPrefab("Prefabs/Screens/Main/SCNumbers");
                    var number = Instantiate(numberPrefab, ScAnimHolder);
                    number.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("+{0}", rewardValue);
                    number.GetComponent<Animator>().Play("SCNumbers");
                }
                _showScNumbers = false;

                ScGlowAnimator.SetTrigger("Animate");
                StartCoroutine(UpdateScBySteps(_currentSc, WalletFacade.GetSoftCurrency()));
                // The baseline moves to the new value at once, so a further change during the
                // count-up is measured from here.
                _currentSc = WalletFacade.GetSoftCurrency();
            }
            else
            {
                _currentSc = WalletFacade.GetSoftCurrency();
                ScTxt.text = _currentSc.ToString();
            }
        }

        private void OnHardCurrencyChanged()
        {
            var rewardValue = WalletFacade.GetHardCurrency() - _currentHc;

            if (IsCurrentHud && rewardValue != 0)
            {
                
                if (_hcAnimator == null)
                {
                    var prefab = AssetsManager.LoadPrefab("Prefabs/Screens/Main/RemoveRewardsAnim");
                    var fxInstance = Instantiate(prefab, HcAnimHolder);
                    _hcAnimator = fxInstance.GetComponent<Animator>();
                }
                var animName = rewardValue < 0 ? RemoveGem : AddGem;
                _hcAnimator.Play(animName);
                HcGlowAnimator.SetTrigger("Animate");
                StartCoroutine(UpdateHcBySteps(_currentHc, WalletFacade.GetHardCurrency()));
                _currentHc = WalletFacade.GetHardCurrency();
            }
            else
            {
                _currentHc = WalletFacade.GetHardCurrency();
                HcTxt.text = _currentHc.ToString();
            }
        }
        
        private IEnumerator UpdateScBySteps(int from, int to)
        {
            PlayCurrencySound(from, to);
            yield return StartCoroutine(UpdateTextBySteps(ScTxt, from, to, CurrencyAnimDuration));
        }

        private IEnumerator UpdateHcBySteps(int from, int to)
        {
            PlayCurrencySound(from, to);
            yield return StartCoroutine(UpdateTextBySteps(HcTxt, from, to, CurrencyAnimDuration));
        }

        private void PlayCurrencySound(int from, int to)
        {
            // Sound plays only for increases; losses animate silently.
            if (from >= to)
            {
                return;
            }

            var path = string.Format("{0}{1}{2}", FxPath, AddCoins, 2);
            var clip = Resources.Load<AudioClip>(path);
            _currencySoundChannel = MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(clip, 0.6f);
        }

        private static IEnumerator UpdateTextBySteps(TMP_Text textMesh, int from, int to, float duration)
        {
            var time = 0f;
            while (time < duration)
            {
                time += Time.deltaTime;
                // The cast truncates: counting from 100 to 200 over 1.5 s shows 150 at 0.75 s. The
                // loop can end before reaching to, so the final line writes it exactly.
                var value = (int) Mathf.Lerp(from, to, time / duration);
                textMesh.text = value.ToString();
                yield return null;
            }
            textMesh.text = to.ToString();
        }

        private static void StopSoundChannel(SoundChannel soundChannel)
        {
            if (soundChannel != null)
            {
                soundChannel.Stop();
            }
        }
        
        #endregion
    }
}

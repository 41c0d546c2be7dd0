using Zalriro.Config;
using SOLLETRO.Security;
using Lib.GameEngine.States;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
namespace Zalriro.GameLogic
{
    /// <summary>
    /// Gameplay For Advertisements
    /// </summary>
    public class GLAdvertisements : GameBehaviour
    {
        #region Constants
        public const string ZONE_INTERSTITIAL = "defaultZone";
        public const string ZONE_REWARDED = "rewardedVideoZone";
        private const string IOS_ID = "IOS_GAME_ID";
        private const string ANDROID_ID = "ANDROID_GAME_ID";
        private const string KEY_DAILY_REWARD = "6d7c4fc6952b9e7c74335ebd23a037c6";
        #region Default
        private const float MIN_TIME = 5f;
        private const float MAX_TIME = 8f;
        private const int MIN_LEVEL_AD = 15;
        #endregion
        private const float MIN_TIME_WITHOUT_AD = 1f;
        private const char SEPARATOR = '|';
        #endregion

        #region Events
        public event EventHandler<RewardedVideoStateChangedEventArgs> RewardedVideoStateChanged;
        #endregion

        #region Properties
        public bool RewardedReady
        {
            get => _isRewardedReady;
            set
            {
                _isRewardedReady = value;
                RewardedVideoStateChangedEventArgs args = new RewardedVideoStateChangedEventArgs(RewardedReady);
                OnRewardedVideoStateChanged(args);
            }
        }

        public bool IsAdReady => ShouldAdBePlayed && Advertisement.IsReady(ZONE_INTERSTITIAL);

        public bool ShouldAdBePlayed
        {
            get => _isAdWaiting && _isMinimumLevelPassed && !_hasNoAds;
            private set
            {
                _timer = 0f;
                _isAdWaiting = value;
            }
        }

        private float TimerInMinutes => _timer / 60;
        #endregion
        #region Variables
        private float _minTime;
        private float _maxTime;
        private int _minLevelAd;
        private float _timer;
        private bool _isAdWaiting;
        private bool _hasNoAds;
        private bool _isMinimumLevelPassed;
        private bool _isRewardedReady;
        private bool _isRewardedLimitReached;
        #endregion

        #region Singleton 
        public static GLAdvertisements instance;
        internal void Awake()
        {
            if (instance != null) { DestroyImmediate(this); return; };
            instance = this;
            _hasNoAds = false;
            _isRewardedLimitReached = false;
            _isMinimumLevelPassed = ZalriroUtils.IsTriggerRecorded("250f6d981abc8aeb56fd38602a79771d");
            ShouldAdBePlayed = false;
            // ----------- Variables to evaluate only ---------
            _minTime = MIN_TIME;
            _maxTime = MAX_TIME;
            _minLevelAd = MIN_LEVEL_AD;
            _timer = GetTimer();
            if (TimerInMinutes >= MAX_TIME) _timer = 60f * (MAX_TIME - 1f);
        }
        #endregion
        #region Unity Methods
        internal override void VAwake()
        {
            base.VAwake();
            GLStore.InGameInstance.LocalStoreInitialized += OnLocalStoreInitialized;
            GLStore.InGameInstance.OnMarketItemPurchased += OnItemPurchased;
            GLGlobalStates.instance.LevelEntered += OnLevelEntered;
            GLNetwork.instance.ConfigReceived += OnConfigReceived;
            if (!Advertisement.isInitialized)
                InitializeService();
        }

        private void OnConfigReceived(object sender, ConfigReceivedEventArgs e)
        {
            _minTime = e.AdsMin;
            _maxTime = e.AdsMax;
            _minLevelAd = e.AdsMinLevel;
        }

        private void OnDestroy()
        {
            GLStore.InGameInstance.LocalStoreInitialized -= OnLocalStoreInitialized;
            GLStore.InGameInstance.OnMarketItemPurchased -= OnItemPurchased;
            GLGlobalStates.instance.LevelEntered -= OnLevelEntered;
            GLNetwork.instance.ConfigReceived -= OnConfigReceived;
            if (GLLevelStates.instance != null) GLLevelStates.instance.OnLevelStateChanged -= OnLevelStateChanged;
        }

        internal override void VStart()
        {
            base.VStart();
            RewardedReady = false;
        }
        internal override void VUpdate()
        {
            base.VUpdate();
            if (GLGlobalStates.instance.Inlevel)
            {
                switch (GLLevelStates.instance.CurrentState)
                {
                    case LevelState.Started:
                    case LevelState.Resumed:
                        _timer += Time.deltaTime;
                        break;
                }
            }
            if (TimerInMinutes >= _maxTime && !_isAdWaiting)
            {
                ShouldAdBePlayed = true;
            }
            if (RewardedReady != (Advertisement.IsReady(ZONE_REWARDED) && !_isRewardedLimitReached))
            {
                RewardedReady = Advertisement.IsReady(ZONE_REWARDED) && !_isRewardedLimitReached;
            }
        }
        #endregion
        #region Service Methods
        private void InitializeService()
        {
            if (Advertisement.isInitialized) return;
#if UNITY_IOS
            Advertisement.Initialize(IOS_ID, false);
#else
            Advertisement.Initialize(ANDROID_ID, false);
#endif
        }
        /// <summary>
        /// Shows an Ad has a callback for finish
        /// </summary>
        /// <param name="OnVideoEnded">Method to execute after the finish</param>
        public void ShowAd(Action<ShowResult> OnVideoEnded)
        {
            if (Advertisement.IsReady(ZONE_INTERSTITIAL))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = result =>
                {
                    ResetTimer();
                    OnVideoEnded?.Invoke(result);
                };
                Advertisement.Show(ZONE_INTERSTITIAL, options);
            }
        }
        public void ShowRewardedVideo(Action<ShowResult> OnVideoEnded)
        {
            if (RewardedReady)
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = result =>
                {
                    if (result == ShowResult.Finished)
                    {
                        RewardCrystals();
                        AddAView();
                    }
                    OnVideoEnded?.Invoke(result);
                };
                Advertisement.Show(ZONE_REWARDED, options);
            }
        }
        #endregion
        #region Handler Methods
        public void ResetTimer()
        {
            ShouldAdBePlayed = false;
        }
        private void SaveTimer()
        {
            string time = _timer.ToString();
            PlayerPrefs.SetString("c67e92776537d493572384951d6d3a2f", Encrypter.Encrypt(time));
        }
        private float GetTimer()
        {
            try
            {
                string time = PlayerPrefs.GetString("c67e92776537d493572384951d6d3a2f", "0");
                string result = Encrypter.Decrypt(time);
                return float.Parse(result);
            }
            catch (Exception)
            {
                return 0f;
            }
        }
        #endregion
        #region Event Handler
        private void OnLocalStoreInitialized(object sender, LocalStoreInitializedEventArgs args)
        {
            _hasNoAds = args.HasPremium;
        }
        private void OnItemPurchased(string item, decimal price, string currency)
        {
            if (!_hasNoAds) _hasNoAds = item == "pack.premium";
        }
        private void OnLevelEntered(object sender, EventArgs args)
        {
            GLLevelStates.instance.OnLevelStateChanged -= OnLevelStateChanged;
            GLLevelStates.instance.OnLevelStateChanged += OnLevelStateChanged;
        }
        private void OnLevelStateChanged(LevelState state)
        {
            SaveTimer(); // In case the user closed unexpectly
            switch (state)
            {
                case LevelState.Initialized:
                    if (!_isMinimumLevelPassed)
                    {
                        _isMinimumLevelPassed = GetCurrentLevelNumber() >= _minLevelAd;
                        if (_isMinimumLevelPassed)
                            ZalriroUtils.RecordTrigger("250f6d981abc8aeb56fd38602a79771d");
                    }
                    break;
                case LevelState.Won:
                    if (TimerInMinutes >= _minTime) ShouldAdBePlayed = true;
                    break;
            }
        }

        private void OnRewardedVideoStateChanged(RewardedVideoStateChangedEventArgs args)
        {
            RewardedVideoStateChanged?.Invoke(this, args);
        }

        private void OnApplicationPause(bool paused)
        {
            if (paused) SaveTimer();
        }

        private void OnApplicationQuit()
        {
            SaveTimer();
        }
        #endregion
        #region Rewarded Methods
        private void AddAView()
        {
            try
            {
                if (PlayerPrefs.HasKey(KEY_DAILY_REWARD))
                {
                    string value = PlayerPrefs.GetString(KEY_DAILY_REWARD);
                    string value2 = Encrypter.Decrypt(value);
                    DateTime savedDate = Convert.ToDateTime(value2.Split(SEPARATOR)[0]);
                    if (DateTime.Now.Date == savedDate.Date)
                    {
                        int val = int.Parse(value2.Split(SEPARATOR)[1]);
                        _isRewardedLimitReached = (++val) >= 10;
                        RecordAmount(val);
                    } else
                    {
                        RecordAmount(1);
                    }
                }
                else
                {
                    RecordAmount(1);
                }
            }
            catch (Exception e)
            {
                GameManager.instance.LogWarning($"Could not get value.{e.Message}", this);
                RecordAmount(1);
            }
        }
        private void RecordAmount(int amount)
        {
            string value = Encrypter.Encrypt($"{DateTime.Now.Date}{SEPARATOR}{amount}");
            PlayerPrefs.SetString(KEY_DAILY_REWARD,value);
        }
        private void RewardCrystals()
        {
            GLStore.MenuInstance.GiveCrystals(50);
        }
        #endregion
        #region Auxiliar Methods
        private int GetCurrentLevelNumber()
            => GameData.GDDataManager.ModelGame.currentLevelData.number;
        #endregion
    }
}

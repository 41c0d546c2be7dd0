/*
 * Keeps one game model for the running scene and the saved state behind it. It loads world and
 * custom item definitions from XML, reads the encrypted JSON save from the persistent data folder,
 * and merges the two so every defined world and level exists in the model. It can also push the
 * model to Google Play saved games or the GLICloud wrapper. A remote load replaces the model and
 * writes it locally, then sets a flag so the next VUpdate raises the loaded events, reinitializes
 * and loads scene 0. Sound, music and accelerometer choices live in PlayerPrefs and are announced
 * through boolean events.
 */
using System;
using UnityEngine;
using System.IO;
using System.Text;
using Lib.GameEngine.States;
using System.Collections.Generic;
using Zalriro.GameLogic;
using System.Linq;
using Zalriro.GameData.Models;
using SOLLETRO.Utils;
using SOLLETRO.Security;
using Lib.Localization;
using Lib.Utils;
using GooglePlayGames.BasicApi.SavedGame;
using Zalriro.GameView.Menu;
using SOLLETRO.Data;

namespace Zalriro.GameData
{
    public class GDDataManager : GameBehaviour
    {
        public delegate void OnBooleanChangedHandler(bool value);

        public event OnBooleanChangedHandler OnSoundMuteChanged;
        public event OnBooleanChangedHandler OnMusicMuteChanged;
        public event OnBooleanChangedHandler OnUseAcceleroChanged;

        public event EventHandler RemoteDataLoaded;
        public event EventHandler RemoteDataError;
        public event EventHandler RemoteDataLoading;
        public event EventHandler RemoteDataSaved;
        public event EventHandler DataLoaded;
        public event EventHandler GPSConfirmReplaceData;
        public event EventHandler BeforeSavingData;

        /// <summary>
        /// Levels after which no next level is chained; SetNextLevel leaves nextLevelData null for
        /// these ids. A new array is built on every read.
        /// </summary>
        public static string[] GoToMenuLevels
        {
            get
            {
                return new string[]
                {
                    "103X","106X",
                    "109X","160","240",
                };
            }
        }

        GameDefinitionXML _gameDefinitionXML;
        UserItemsXML userItemXML;
        ModelGame _modelGame;
        bool _initializeScene;

        #region StaticPart
        /// <summary>
        /// Set by the first Awake; the static ModelGame property reads through it, so nothing may
        /// touch ModelGame before that Awake has run.
        /// </summary>
        public static GDDataManager instance;

        public static ModelGame ModelGame
        {
            get { return instance._modelGame; }
            private set { instance._modelGame = value; }
        }
        #endregion

        string worldDataXMLPath = "config/worlds";
        string userItemXMLPath = "config/customitems";

        /// <summary>
        /// A second manager only destroys its own component and returns early, so the first
        /// instance and its loaded model are kept.
        /// </summary>
        internal void Awake()
        {
            if (GDDataManager.instance != null)
            {
                DestroyImmediate(this);
                return;
            }

            GDDataManager.instance = this;
            // Loads the model here, since VAwake's SetCurrentAndNextLevel walks ModelGame.worlds
            // and needs it filled.
            Initialize();
        }

        internal override void VAwake()
        {
            // Assigning null to the events from inside the class drops every current subscriber,
            // so only handlers added after this point are called. RemoteDataError, RemoteDataSaved
            // and GPSConfirmReplaceData keep theirs.
            _initializeScene = false;
            OnSoundMuteChanged = null;
            OnMusicMuteChanged = null;
            OnUseAcceleroChanged = null;
            RemoteDataLoading = null;
            BeforeSavingData = null;
            DataLoaded = null;
            RemoteDataLoaded = null;

            base.VAwake();

            SetCurrentAndNextLevel();

            // Each language change is stored in PlayerPrefs under a fixed key.
            Localize.instance.OnLanguageChanged += (language) =>
                {
                    PlayerPrefs.SetString("5be76b0f352d00ea6cc1e74156f52ec5", language);
                };

            //GPS Events
            GLGooglePlay.instance.Error -= OnGPSError;
            // Removing each handler before adding it means that running VAwake again on the same
            // instance never leaves a handler subscribed twice.
            GLGooglePlay.instance.Error += OnGPSError;
            GLGooglePlay.instance.DataSaved -= OnGPSDataSaved;
            GLGooglePlay.instance.DataSaved += OnGPSDataSaved;

            // The GLICloud hookup is made only when that instance exists. Its loads end in
            // ICDataLoaded.
            if (GLICloud.Instance != null)
            {
                GLICloud.Instance.DataLoaded -= ICDataLoaded;
                GLICloud.Instance.DataLoaded += ICDataLoaded;
            }
        }

        internal override void VUpdate()
        {
            base.VUpdate();

            // The remote load callbacks only raise this flag. The work runs here instead: events
            // first, then Initialize reads back the file just written and merges it with the XML
            // definitions, then scene 0 is loaded.
            if (_initializeScene)
            {
                _initializeScene = false;
                OnRemoteDataLoaded();
                Initialize();
                UnityEngine.Application.LoadLevel(0);
            }
        }

        internal override void VStart()
        {
            //Fire Toggle Setting Event
            int soundFlag = PlayerPrefs.GetInt("a4675a2ada4d114217a068e0a6d8108e");
            // PlayerPrefs.GetInt gives 0 for a missing key, so a setting that was never stored is
            // reported as false. Only a stored 1 counts as true.
            if (OnSoundMuteChanged != null) OnSoundMuteChanged(soundFlag.Equals(1));

            //Fire Toggle Setting Event
            int musicFlag = PlayerPrefs.GetInt("c680737ea68271e63d7f9b8f08dfb4bb");
            if (OnMusicMuteChanged != null) OnMusicMuteChanged(musicFlag.Equals(1));

            //Fire Toggle Setting Event
            int acceleroFlag = PlayerPrefs.GetInt("9ebd05ae0ab6b3d04f209d09e9c94c55");
            if (OnUseAcceleroChanged != null) OnUseAcceleroChanged(acceleroFlag.Equals(1));

            // Signed in to Google Play or not: no remote load follows at start, so the data is ready now.
            if (DataLoaded != null) OnDataLoaded();
        }

        public void OnGPSLoggedOut()
        {
        }

        public void Initialize()
        {
            LoadData();
            SearchLastLevelSucceed();
        }


        /// <summary>
        /// BeforeSavingData is raised first, so every handler runs before the model is handed to
        /// the save job under the fixed save file name.
        /// </summary>
        public static void SaveGameData()
        {
            GDDataManager.instance.OnBeforeSavingData();
            GDDataManager.instance.Persist(GDDataManager.ModelGame, "d27ae88cddc45a5071f2a7670dcb59f6");
        }

        void Persist(object objectToSave, string filename)
        {
            PersistLocal(objectToSave, filename, OnSaveCompleted);
        }

        /// <summary>
        /// The target path is the persistent data folder joined with the file name. The callback is
        /// whatever the SaveJob passes back when it finishes.
        /// </summary>
        void PersistLocal(object objectToSave, string filename, System.Action<string> callback)
        {
            new SaveJob()
            {
                ObjectToSave = objectToSave,
                Path = Application.persistentDataPath + Path.DirectorySeparatorChar + filename,
                Callback = callback,
            }.Start();
        }

        void OnSaveCompleted (string encrypted)
        {
        }

        void PersistGPS()
        {
            // playedTime is read as seconds, so 90 becomes a span of 1 minute 30 seconds, which is
            // sent with the save.
            TimeSpan timePlayed = TimeSpan.FromSeconds(ModelGame.playedTime);

            var serializedData = SOLLETRO.Utils.JSONCoder.Serialize(ModelGame);
            var encrypted = SOLLETRO.Security.Encrypter.Encrypt(serializedData);
            // The model is serialized and encrypted before the slot is opened. On success the
            // bytes are written, and the saved event comes later through OnGPSDataSaved. A failed
            // open raises RemoteDataError at once.
            GLGooglePlay.instance.Open("save", (status, metadata) =>
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    GLGooglePlay.instance.SaveGameState(StringUtils.GetBytes(encrypted), timePlayed);
                }
                else
                {
                    OnRemoteDataErrorOccured();
                    Debug.Log("GPS Error : " + status);
                }
            });
        

        }

        /// <summary>
        /// Three outcomes raise RemoteDataError: the slot fails to open, the read fails, or the
        /// slot reads back as an empty string. Only non-empty content reaches LoadGPSData.
        /// </summary>
        void ReadAndLoadGPS()
        {
            GLGooglePlay.instance.Open("save", (status, metadata) =>
            {
                if (status == SavedGameRequestStatus.Success)
                {
                    GLGooglePlay.instance.Read((statusRead, data) =>
                            {
                                if (statusRead == SavedGameRequestStatus.Success)
                                {
                                    string readData = StringUtils.GetString(data);
                                    if (readData != string.Empty)
                                    {
                                        LoadGPSData(readData);
                                    }
                                    else
                                    {
                                        OnRemoteDataErrorOccured();
                                    }
                                }
                                else
                                {
                                    OnRemoteDataErrorOccured();
                                }
                            }
                        );
                }
                else
                {
                    OnRemoteDataErrorOccured();
                }
            });
        }

        /// <summary>
        /// Returns an empty string whenever reading or decrypting throws, a missing file included.
        /// LoadData treats empty as no save.
        /// </summary>
        private static string GetLocalData(string filename)
        {
            //path
            string path = Application.persistentDataPath + Path.DirectorySeparatorChar + filename;
            string loadedData = string.Empty;

            try
            {
                using System.IO.StreamReader sr = new System.IO.StreamReader(path, Encoding.UTF8, true);
                loadedData = Encrypter.Decrypt(sr.ReadToEnd());
                sr.Close();
            }
            catch (FileNotFoundException ex)
            {
                Debug.LogWarning(ex.Message);
            }
            catch (Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }

            return loadedData;
        }

        void LoadData()
        {
            /* WorldsXML */
            _gameDefinitionXML = GameDefinitionXML.Load(worldDataXMLPath);

            /* Load ModelGame */
            string readData = GetLocalData("d27ae88cddc45a5071f2a7670dcb59f6");
            // When no save was read, the model keeps its earlier value. It is null on first start,
            // and then the check below creates a fresh model.
            if (readData != string.Empty)
            {
                ModelGame game = new ModelGame();
                ModelGame = (ModelGame)JSONCoder.Deserialize(readData, game);
            }
            
            /* Independance between newData and OldData */
            if (ModelGame == null)
                ModelGame = new ModelGame();

            userItemXML = UserItemsXML.Load(userItemXMLPath);
            // Custom items always come from the XML and replace any list that came with the save.
            ModelGame.customItems = userItemXML.listCustomItems;

            MergeGameDefinitionAndModelGame(_gameDefinitionXML.listWorlds, ModelGame);
        }

        public void LoadGPSData(string gpsDatas)
        {
            if (gpsDatas != string.Empty)
            {
                var decrypted = SOLLETRO.Security.Encrypter.Decrypt(gpsDatas);
                ModelGame gameGPS = new ModelGame();
                ModelGame newGame = (ModelGame)JSONCoder.Deserialize(decrypted, gameGPS);
                //GPS player object must to stay in the windows object, so modif id player object
                newGame.player.localUser = GLGooglePlay.instance.LocalUser.id;
                ModelGame = newGame;

                // The model is written locally before the scene is rebuilt, because Initialize in
                // VUpdate reloads from this file.
                PersistLocal(ModelGame, "d27ae88cddc45a5071f2a7670dcb59f6", (param) =>
                    {
                        _initializeScene = true;
                    }
                );
            }
        }

        /// <summary>
        /// The world and level order comes from the XML. Saved progress is reused by world number
        /// and level id, and saved entries missing from the XML are dropped when the arrays are
        /// rebuilt. SingleOrDefault throws InvalidOperationException if a save holds two worlds
        /// with one number or two levels with one id.
        /// </summary>
        void MergeGameDefinitionAndModelGame(List<WorldXML> worldsXML, ModelGame game)
        {
            List<World> mergeWorld = new List<World>();
            // Declared outside the world loop, so the 1-2-3 numbering of bonus levels carries on
            // across worlds. For example, two bonus levels in world 1 get 1 and 2, and the first
            // one in world 2 gets 3.
            int mNumber = 1;

            for (int i = 0; i < worldsXML.Count; i++)
            {
                var worldNumber = worldsXML[i].number;
                World origin = game.worlds.SingleOrDefault(q => q.number == worldNumber);

                if (origin == null)
                    origin = new World(worldNumber);

                mergeWorld.Add(origin);
                var levelsXML = worldsXML[i].levels;
                var mergeLevel = new List<Level>();

                for (int j = 0; j < levelsXML.Count; j++)
                {
                    var levelXML = levelsXML[j];
                    var level = origin.levels.SingleOrDefault(q => q.levelId == levelsXML[j].levelId);

                    if (level == null)
                        level = new Level(levelXML.levelId);

                    mergeLevel.Add(level);

                    // These two values are always taken from the XML, overwriting whatever the
                    // save held.
                    level.totalLarvas = levelXML.totalLarvas;
                    level.bonusTrigger = levelXML.bonusTrigger;

                    if (level.levelId.IndexOf("X") != -1) //bonus
                    {
                        level.number = mNumber;
                        mNumber = mNumber == 3 ? 1 : mNumber + 1;
                    }
                    else 
                    {
                        // Regular levels are numbered by their position in the XML list, and bonus
                        // entries count toward that position. A regular level at index 3 gets 4
                        // even when an earlier entry is a bonus.
                        level.number = j + 1;
                    }
                }

                origin.levels = mergeLevel.ToArray();
            }

            game.worlds = mergeWorld.ToArray();
        }


        /// <summary>
        /// Sets the current and target level.
        /// </summary>
        void SetCurrentAndNextLevel()
        {
            // Matches the loaded scene's name against the level ids. The search stops only when
            // SetNextLevel returns true, so a menu-ending level lets the search continue, and a
            // later world holding the same id would replace the current level.
            for (int i = 0; i < ModelGame.worlds.Length; i++)
            {
                World world = ModelGame.worlds[i];
                Level[] allLevels = world.levels;

                Level level = world.levels.SingleOrDefault<Level>(q => q.levelId == Application.loadedLevelName);

                if (level != null)
                {
                    ModelGame.currentLevelData = level;
                    ModelGame.currentWorldData = world;

                    if (SetNextLevel(level, allLevels))
                        break;
                }
            }
        }

        /// <summary>
        /// Sets the target level.
        /// </summary>
        /// <param name="mLevel">M level.</param>
        /// <param name="mAllLevels">M all levels.</param>
        bool SetNextLevel(Level mLevel, Level[] mAllLevels)
        {
            bool isNextLevelCorrectSeted = false;

            Level[] levels = null;
            // Any id containing "X" is a bonus level. The next level is looked for only among
            // levels of the same kind in this world.
            bool isBonusMode = mLevel.levelId.IndexOf("X") != -1;

            if (isBonusMode)
                levels = mAllLevels.Where(q => q.levelId.IndexOf("X") != -1).ToArray();
            else
                levels = mAllLevels.Where(q => q.levelId.IndexOf("X") == -1).ToArray();

            // find target level
            levels = levels.OrderBy(q => q.levelId).ToArray();
            int index = Array.IndexOf(levels, mLevel);

            if (index != -1)
            {
                // For ids in GoToMenuLevels, nextLevelData is set to null and false is returned.
                // Any other found level gets the following sorted entry as its next level, and
                // true is returned.
                if (!GoToMenuLevels.Contains(mLevel.levelId)) // no more world
                {
                    // load next level in game
                    string nextLevelId = levels[index + 1].levelId;
                    Level mTargetLevel = levels.SingleOrDefault<Level>(q => q.levelId == nextLevelId);

                    ModelGame.nextLevelData = mTargetLevel;
                    isNextLevelCorrectSeted = true;
                }
                else
                {
                    ModelGame.nextLevelData = null;
                }

            }
            else
            {
                Debug.LogError("SetNextLevel, index not found");
            }

            return isNextLevelCorrectSeted;
        }

        /// <summary>
        /// Scans the worlds in array order and keeps overwriting. The result is the last succeeded
        /// level of the last world with any success. If world 1 has 101 done and world 2 has 201
        /// done, the result is 201.
        /// </summary>
        void SearchLastLevelSucceed()
        {
            ModelGame.lastLevelSucceed = null;
            for (int i = 0; i < ModelGame.worlds.Length; i++)
            {
                World world = ModelGame.worlds[i];
                Level mLevel = world.levels.LastOrDefault(q => q.succeed == true);

                if (mLevel != null)
                    ModelGame.lastLevelSucceed = mLevel;
            }
        }

        void ResetPlayerPref()
        {
            PlayerPrefs.DeleteAll();
            UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
        }

        #region AK events
        public void AddSession()
        {
            ModelGame.nbSessions++;
        }

        public void ToggleSound()
        {
            int soundFlag = PlayerPrefs.GetInt("a4675a2ada4d114217a068e0a6d8108e");
            // Any stored value other than 1 reads as off, so toggling from it stores 1. The event
            // receives the new state.
            bool sound = soundFlag.Equals(1);
            PlayerPrefs.SetInt("a4675a2ada4d114217a068e0a6d8108e", sound ? 0 : 1);

            if (OnSoundMuteChanged != null) OnSoundMuteChanged(!sound);
        }

        public void ToggleMusic()
        {
            int musicFlag = PlayerPrefs.GetInt("c680737ea68271e63d7f9b8f08dfb4bb");
            bool music = musicFlag.Equals(1);
            PlayerPrefs.SetInt("c680737ea68271e63d7f9b8f08dfb4bb", music ? 0 : 1);

            if (OnMusicMuteChanged != null) OnMusicMuteChanged(!music);
        }

        public void ToggleAcceleroAction()
        {
            int acceleroFlag = PlayerPrefs.GetInt("9ebd05ae0ab6b3d04f209d09e9c94c55");
            bool accelero = acceleroFlag.Equals(1);
            PlayerPrefs.SetInt("9ebd05ae0ab6b3d04f209d09e9c94c55", accelero ? 0 : 1);

            if (OnUseAcceleroChanged != null) OnUseAcceleroChanged(!accelero);
        }

        /// <summary>
        /// A mode other than the two handled leaves the stored choice unchanged, but the event
        /// still fires with false.
        /// </summary>
        public void SetDirectionMode(DirectionMode mode)
        {
            switch (mode)
            {
                case DirectionMode.Buttons:
                    PlayerPrefs.SetInt("9ebd05ae0ab6b3d04f209d09e9c94c55", 0);
                    break;

                case DirectionMode.Accelerometer:
                    PlayerPrefs.SetInt("9ebd05ae0ab6b3d04f209d09e9c94c55", 1);
                    break;
            }

            if (OnUseAcceleroChanged != null) OnUseAcceleroChanged(mode.Equals(DirectionMode.Accelerometer));
        }

        #endregion

        void ICDataLoaded(object sender, ICloudDataLoadedEventArgs e)
        {
            // Clearing all PlayerPrefs also erases the sound, music, accelerometer and language
            // choices. Only the one flag built by appending 1 to a fixed key is set again.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt(string.Format("{0}{1}", "021d9d11e4f2faf264ad86124e888951", 1), 1);

            // The iCloud payload is decrypted, deserialized and made the current model. It then
            // goes through the same write-then-flag path as a Google Play load.
            string loadedData = Encrypter.Decrypt(e.Data);
            ModelGame game = new ModelGame();
            game = (ModelGame)JSONCoder.Deserialize(loadedData, game);
            ModelGame = game;
            //save local
            PersistLocal(ModelGame, "d27ae88cddc45a5071f2a7670dcb59f6", (param) =>
            {
                _initializeScene = true;
            }
            );
        }

        #region Common Synchronization
        public void SynchronizeICloud(SyncAction action)
        {
            if (action == SyncAction.Save)
            {
                string serializedData = JSONCoder.Serialize(ModelGame);
                string encrypted = Encrypter.Encrypt(serializedData);
                // RemoteDataSaved is raised as soon as GLICloud.Save returns. No completion
                // callback is waited for.
                GLICloud.Save(encrypted);
                OnRemoteDataSaved();
            }
            else if (action == SyncAction.Load)
            {
                // The load result arrives later through the ICDataLoaded handler.
                GLICloud.Load();
            }
        }

        public void SynchronizeGPS(SyncAction action)
        {
            if (action == SyncAction.Save)
            {
                PersistGPS();
            }
            else if (action == SyncAction.Load)
            {
                ReadAndLoadGPS();
            }
        }

        #endregion

        #region Event Management
        void OnRemoteDataLoading()
        {
            // Copying the event to a local first keeps the null check and the call on the same
            // delegate, even if a subscriber leaves in between.
            EventHandler handler = RemoteDataLoading;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        void OnRemoteDataLoaded()
        {
            EventHandler handler = RemoteDataLoaded;
            if (handler != null)
                handler(this, EventArgs.Empty);

            // A remote load also counts as a general data load, so DataLoaded listeners fire after
            // RemoteDataLoaded ones.
            if (DataLoaded != null) OnDataLoaded();

        }

        void OnRemoteDataSaved()
        {
            EventHandler handler = RemoteDataSaved;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        void OnRemoteDataErrorOccured()
        {
            EventHandler handler = RemoteDataError;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        void OnGPSError(object sender, GooglePlayErrorEventArgs e)
        {
            // Only saved-game errors are forwarded. Other Google Play errors are ignored here.
            if (e.Error == GooglePlayCommonData.Error.SavedGameData)
            {
                OnRemoteDataErrorOccured();
            }
        }

        void OnGPSDataSaved(object sender, EventArgs e)
        {
            OnRemoteDataSaved();
        }

        void OnDataLoaded()
        {
            EventHandler handler = DataLoaded;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        void OnGPSConfirmReplaceData()
        {
            EventHandler handler = GPSConfirmReplaceData;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        void OnBeforeSavingData()
        {
            EventHandler handler = BeforeSavingData;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion
        #region ZalriroPANELTest

        /// <summary>
        /// Removes the stored settings and the save file. The model in memory stays as it is until
        /// it is loaded again.
        /// </summary>
        public void ResetData()
        {
            PlayerPrefs.DeleteAll();
            File.Delete(Application.persistentDataPath + Path.DirectorySeparatorChar + "d27ae88cddc45a5071f2a7670dcb59f6");
        }

        public void LockAllLevels()
        {
            for (int i = 0; i < ModelGame.worlds.Length; i++)
            {
                List<Level> allLevels = ModelGame.worlds[i].levels.ToList<Level>();

                for (int j = 0; j < allLevels.Count; j++)
                {
                    Level level = allLevels[j];
                    level.highscore = 0;
                    level.succeed = false;
                    level.highscoreLarvasCollected = 0;
                    level.freshUnlocked = true;
                }
            }

            // The reset model is saved and lastLevelSucceed is recomputed, which leaves it null
            // since nothing has succeeded. Then the current scene is reloaded.
            SaveGameData();
            SearchLastLevelSucceed();
            UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
        }

        public void UnlockAllLevels()
        {
            // counter advances for every level, the skipped bonus ids included, so only the first
            // 80 positions across all worlds are touched.
            int numberOfLevels = 80;
            int counter = 0;

            for (int i = 0; i < ModelGame.worlds.Length; i++)
            {
                List<Level> allLevels = ModelGame.worlds[i].levels.ToList<Level>();

                for (int j = 0; j < allLevels.Count; j++)
                {
                    if (counter < numberOfLevels)
                    {
                        Level level = allLevels[j];
                        // The ids 103X, 106X and 109X are left untouched but still use up a
                        // position.
                        if (level.levelId.IndexOf("103X") == -1 && level.levelId.IndexOf("106X") == -1 && level.levelId.IndexOf("109X") == -1)
                        {
                            // Positions 78 and 79 are marked succeed and freshUnlocked. If one of
                            // them is a skipped bonus id, only the other gets the flag.
                            if (counter >= numberOfLevels - 2)//2 last levels
                            {
                                level.succeed = true;
                                level.freshUnlocked = true;
                            }
                            else
                            {
                                level.succeed = true;
                                level.freshUnlocked = false;
                            }
                        }

                    }

                    counter++;


                }
            }

            SaveGameData();
            UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
        }

        public void UnlockAllLevelsNoBonus()
        {
            // With a limit of 9999, in practice every level passes the check, and each level whose
            // id lacks "X" is marked succeeded.
            int numberOfLevels = 9999;
            int counter = 0;

            for (int i = 0; i < ModelGame.worlds.Length; i++)
            {
                List<Level> allLevels = ModelGame.worlds[i].levels.ToList<Level>();

                for (int j = 0; j < allLevels.Count; j++)
                {
                    if (counter < numberOfLevels)
                    {
                        Level level = allLevels[j];
                        if (level.levelId.IndexOf("X") == -1)
                        {
                            level.succeed = true;
                            level.freshUnlocked = false;
                        }

                    }

                    counter++;


                }
            }

            SaveGameData();
            UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
        }
        #endregion
    }

    /// <summary>
    /// The new constant hides the base KEY only for code that reads KEY through GLEncrypter. Code
    /// that reads the base class constant still gets the base value.
    /// </summary>
    public class GLEncrypter : Encrypter
    {
        protected new const string KEY = "ENCRYPTION_KEY_PLACEHOLDER";
    }
}

/*
 * Keeps the player's save state in one lazily loaded instance, serialized as XML under
 * Application.persistentDataPath. The first read of Instance tries Load and falls back to a fresh
 * instance built by Init, which sizes the per-minigame, per-difficulty and per-character lists.
 * During play the Add methods update both the current run and the persistent player totals, and
 * AddScore feeds character experience and level. Nothing reaches disk until Save is called, and
 * ResetSave replaces the data in memory only.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// In charge of storing and saving data accross game sessions.
/// This singleton instance that stores all the player environment data
/// data should be accessed through GameData.Instance
/// </summary>
[Serializable]
public class GameData  
{
    public PlayerData CurrentPlayerData;
    public RunData CurrentRunData;
    public List<CharacterLevelProgression> CharacterLevelProgressionTable;
    public PlayerPreferences Preferences;

    /// <summary>
    /// Results of one run. PlayerData reuses the same type as the best record for each minigame and
    /// difficulty.
    /// </summary>
    [Serializable]
    public class RunData
    {
        public bool Played;
        public bool Win;
        public int Coins;
        public int TotalScore;
        public int CoinScore;
        public float DistanceScore;
        public int DifficultyBonus;
        public int TimeBonus;
        public int Money;
        public int SecondChances;
        public bool HasLevelledUp;
        public int SaveCount;
        public int StarCount;

        /// <summary>
        /// Folds a finished run into a stored best record. Score-like fields keep the larger value,
        /// Win stays true once any run has won, and the other fields take the latest run's values.
        /// For example, stored Coins 40 and new Coins 25 keep 40, while SaveCount always becomes
        /// the new run's value.
        /// </summary>
        public void MergeBestData(RunData currentRunData)
        {
            Coins = Mathf.Max(Coins, currentRunData.Coins);
            CoinScore = Mathf.Max(CoinScore, currentRunData.CoinScore);
            DistanceScore = Mathf.Max(DistanceScore, currentRunData.DistanceScore);
            DifficultyBonus = Mathf.Max(DifficultyBonus, currentRunData.DifficultyBonus);
            TimeBonus = Mathf.Max(TimeBonus, currentRunData.TimeBonus);
            Money = Mathf.Max(Money, currentRunData.Money);
            StarCount = Mathf.Max(StarCount, currentRunData.StarCount);
            TotalScore = Mathf.Max(TotalScore, currentRunData.TotalScore);

            Played = currentRunData.Played;
            Win = Win || currentRunData.Win;
            SecondChances = currentRunData.SecondChances;
            HasLevelledUp = currentRunData.HasLevelledUp;
            SaveCount = currentRunData.SaveCount;
        }
    }

    [Serializable]
    public class PlayerData
    {
        public int Coins;
        public int Money;
        public int SecondChances;

        public int CurrentMovie;
        public GameManager.Characters CurrentCharacter;

        /// <summary>
        /// Holds one entry per minigame, indexed by the Minigame enum value; Init fills each with
        /// 0.
        /// </summary>
        public List<int> MiniGamesUnlockDifficultyLevel;

        /// <summary>
        /// Indexed first by minigame, then by difficulty inside each entry's LevelData.
        /// </summary>
        public List<MiniGameBestData> RunsBestData;

        [Serializable]
        public class MiniGameBestData
        {
            public List<RunData> LevelData; 

            /// <summary>
            /// Creates kNumDifficulty empty RunData records, one per difficulty, all starting with
            /// zero and false fields.
            /// </summary>
            public void Init()
            {
                LevelData = new List<RunData>();
                for (int index = 0; index < GameManager.kNumDifficulty; ++index)
                {
                    LevelData.Add(new RunData());
                }
            }
        }

        /// <summary>
        /// Builds both lists in step so that index i in each refers to the same minigame. With
        /// three minigames and four difficulties, that gives three unlock entries and twelve
        /// RunData records.
        /// </summary>
        public void Init()
        {
            MiniGamesUnlockDifficultyLevel = new List<int>();
            RunsBestData = new List<MiniGameBestData>();
            for (int i = 0; i < (int)GameManager.Minigame.Count; i++)
            {
                MiniGamesUnlockDifficultyLevel.Add(0);
                MiniGameBestData runData = new MiniGameBestData();
                runData.Init();
                RunsBestData.Add(runData);
            }
        }
    }

    [Serializable]
    public class CharacterLevelProgression
    {
        // Current account level
        public int Level;

        // Current xp
        public float CumulativeScore;
    }

    // Fake UniPrefs
    [Serializable]
    public class PlayerPreferences
    {
        public bool RateMeAlreadyShowed;

        public bool PushNotificationPromptAlreadyShown;

        public bool ArePushNotificationsEnabled;
    }

    /// <summary>
    /// Save file name
    /// </summary>
    const string kSaveName = "savegamedata.xml";

    /// <summary>
    /// Instance of the singleton
    /// </summary>
    private static GameData _sInstance = null;

    /// <summary>
    /// Global instance accessor
    /// </summary>
    public static GameData Instance
    {
        // Load leaves the instance null when there is no file or reading fails, so the inner check
        // creates default data in that case. A file that loads keeps its lists as stored, and Init
        // is not run on it.
        get
        {
            if (_sInstance == null)
            {
                Load();
                if (_sInstance == null)
                {
                    _sInstance = new GameData();
                    _sInstance.Init();
                }
            }
            return _sInstance;
        }
    }

    /// <summary>
    /// Resets the save data
    /// </summary>
    static public void ResetSave()
    {
        // Only the in-memory data is replaced; the file on disk keeps the old values until Save
        // runs.
        _sInstance = new GameData();
        _sInstance.Init();
    }

    /// <summary>
    /// Static save call for external calls
    /// </summary>
    static public void Save()
    {
        // No instance has been loaded or created yet, so there is nothing to write.
        if (_sInstance == null)
        {
            return;
        }

        string lFilePath = Application.persistentDataPath + "/" + kSaveName;

        try
        {
            XmlSerializer lSerializer = new XmlSerializer(typeof(GameData));
            // FileMode.Create truncates an existing save, so each call rewrites the whole
            // instance.
            FileStream lStream = new FileStream(lFilePath, FileMode.Create);
            lSerializer.Serialize(lStream, _sInstance);
            lStream.Close();
        }
        catch (Exception e)
        {
            // Failures are logged and swallowed, so the caller gets no signal that the file was
            // not written.
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Static load call for external calls
    /// </summary>
    static public void Load()
    {
        string lFilePath = Application.persistentDataPath + "/" + kSaveName;

        try
        {
            // Without a file the instance is left unchanged, and Instance relies on that to fall
            // back to defaults.
            if (File.Exists(lFilePath))
            {
                XmlSerializer lSerializer = new XmlSerializer(typeof(GameData));
                FileStream lStream = new FileStream(Application.persistentDataPath + "/" + kSaveName, FileMode.Open);
                _sInstance = lSerializer.Deserialize(lStream) as GameData; ;
                lStream.Close();
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// Initialize the data structure with default values
    /// </summary>
    public void Init()
    {
        // PlayerData needs its own Init to build its lists. RunData needs none, because all its
        // fields start at zero or false.
        CurrentPlayerData = new PlayerData();
        CurrentPlayerData.Init();

        CurrentRunData = new RunData();

        CharacterLevelProgressionTable = new List<CharacterLevelProgression>();
        // Adds one progression entry per character, each at level 0 with no score, so
        // GetCurrentCharacterLevelProgression can index by the character enum.
        for (int i = 0; i < (int)GameManager.Characters.Count; i++)
        {
            CharacterLevelProgressionTable.Add(new CharacterLevelProgression());
        }
    }

    public void ResetMinigameData()
    {
        // Starts a fresh run record; player totals and level progress are left untouched.
        CurrentRunData = new RunData();
    }

    public void AddDistanceScore(float distanceScore)
    {
        // Distance counts twice: once in the run's DistanceScore and once as experience through
        // AddScore.
        CurrentRunData.DistanceScore += distanceScore;
        AddScore(distanceScore);
    }

    public void AddCoins(int coins)
    {
        // Coins, like money and second chances below, go to both the run and the persistent
        // totals, so a negative amount subtracts from both.
        CurrentRunData.Coins += coins;
        CurrentPlayerData.Coins += coins;
    }

    public void AddMoney(int money)
    {
        CurrentRunData.Money += money;
        CurrentPlayerData.Money += money;
    }

    public void AddSecondChances(int secondChances)
    {
        CurrentRunData.SecondChances += secondChances;
        CurrentPlayerData.SecondChances += secondChances;
    }

    /// <summary>
    /// Takes the level before the gain from the truncated cumulative score, so 12.7 is read as 12.
    /// It then adds the score and lets RefreshLevel store the new level. HasLevelledUp is set when
    /// the stored level differs from the earlier one.
    /// </summary>
    public void AddScore(float score)
    {
        // If level up
        int lCurLevel = GameManager.GetLevelByCumulativeScore((int)GetCurrentCharacterLevelProgression().CumulativeScore);
        GetCurrentCharacterLevelProgression().CumulativeScore += score;
        RefreshLevel();
        if (GetCurrentCharacterLevelProgression().Level != lCurLevel)
        {
            CurrentRunData.HasLevelledUp = true;
        }
    }

    public void RefreshLevel()
    {
        // Derives the level from the truncated cumulative score and caps it at kMaxPlayerLevel.
        GetCurrentCharacterLevelProgression().Level = Mathf.Min(GameManager.kMaxPlayerLevel, GameManager.GetLevelByCumulativeScore((int)GetCurrentCharacterLevelProgression().CumulativeScore));
    }

    public int GetMinigameTotalScore()
    {
        // Sums the distance, time, difficulty and coin parts and truncates the result; for
        // example, 120.6 + 10 + 5 + 30 gives 165. The stored TotalScore field is not read here.
        return (int)(CurrentRunData.DistanceScore + CurrentRunData.TimeBonus + CurrentRunData.DifficultyBonus + CurrentRunData.CoinScore);
    }

    public CharacterLevelProgression GetCurrentCharacterLevelProgression()
    {
        // Precondition: the table holds an entry for the current character's enum value, as Init
        // creates. A shorter loaded table makes the list indexer throw.
        return CharacterLevelProgressionTable[(int)CurrentPlayerData.CurrentCharacter];
    }
}

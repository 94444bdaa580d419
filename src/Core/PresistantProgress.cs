/*
 * Keeps the game's progress (player, stored variables and the status of every battle in
 * Configuration) in memory, and writes it to a local save file as JSON passed through DataCrypto.
 * The constructor loads the configuration if needed and moves an old cloud backup file to a
 * per-player name. LoadProgress must run before Player or Variables are used; it reads the save,
 * or creates and saves a new game. Loading copies the saved battle statuses into the
 * configuration's battle objects and rebuilds a map of beaten opponents, which GetNextOpponentId
 * and IsNextEpisode read. VariablesContainer holds the string-valued variables that go into the
 * same save.
 */
using RallaLia.DiceBreaker.Core.Presistance;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RallaLia.DiceBreaker.Core
{
    public class PresistantProgress
    {
        /// <summary>
        /// Highest JudgmentClockHandSpeed among opponents of Done battles; UpdateOpponentStatus
        /// only raises it, so it never drops within one instance.
        /// </summary>
        public float MinClockHandSpeed = 0;
        public System.TimeSpan TotalTimePlayed = System.TimeSpan.Zero;
        private byte[] SaveCoverImage;
        /// <summary>
        /// Set only by CreateNewGameAndSave with newCloudGame true, to "DB_" plus an 18-digit
        /// timestamp.
        /// </summary>
        private string _currentGameFileName = null;// If this is null - game is local.

        #region Properties
        /// <summary>
        /// True only after LoadProgressFromPresistantData has applied a save; from then on
        /// LoadProgress returns at once.
        /// </summary>
        public bool IsInitialized { get; private set; }
        public Player Player { get; private set; }
        public BalanceData Configuration { get; private set; }
        public VariablesContainer Variables { get; private set; }
        public bool IsLocalGame { get { return _currentGameFileName == null; } }
        #endregion Properties
        #region Construction
        public PresistantProgress(BalanceData configuration, Texture2D saveCoverImage)
        {
            IsInitialized = false;
            // The PNG bytes are taken here, so later changes to the texture do not reach them.
            SaveCoverImage = saveCoverImage.EncodeToPNG();
            Configuration = configuration;

            // Configuration is the same object as configuration here; it is loaded before anything
            // reads its Episodes.
            if (Configuration.IsInitialized == false)
            {
                configuration.LoadGameData();
            }
            FixLoadGameBackupData();
        }
        #endregion Construction
        #region Presistance
        /// <summary>
        /// Maps an opponent id to a beaten flag. Entries are only ever set to true, and an id
        /// missing from the map counts as not beaten; 300 is only the initial capacity.
        /// </summary>
        private Dictionary<string, bool> _opponentsStatus = new Dictionary<string, bool>(300);

        /// <summary>
        /// Loading happens at most once per instance: after a successful load, the callback runs
        /// immediately and the file is not read again.
        /// </summary>
        public void LoadProgress(System.Action callback)
        {
            if (IsInitialized)
            {
                callback();
                return;
            }
            LoadLocalGame(callback);
        }
        private void LoadLocalGame(System.Action callback)
        {
            if (File.Exists(GameVariables.SAVE_PATH))
            {
                try
                {
                    // An empty file gives null data, and using it throws here too. The callback
                    // also runs inside this try, so an exception from it lands in the same catch.
                    PresistantData data = DecryptAndDeserializeData(File.ReadAllText(GameVariables.SAVE_PATH));
                    LoadProgressFromPresistantData(data, callback);
                }
                catch (System.Exception)
                {
                    // A failure to read, decrypt or parse the save, or a shape mismatch, closes
                    // the application rather than replacing the save.
                    Application.Quit();
                }
            }
            else
            {
                // With no save yet, a new local game is created and written at once, and the
                // callback runs after that write.
                CreateNewGameAndSave(false, callback);
            }
        }
        private void LoadProgressFromPresistantData(PresistantData data, System.Action callback)
        {
            // Null saved variables give an empty container.
            Variables = new VariablesContainer(data.Variables);
            Player = new Player("DiceRanger", Configuration.BaseSettings.PlayerBaseStatistics, data.PlayerData);
            // Only the first three entries of Episodes are walked. data.Statuses must have the
            // same shape as Configuration.Episodes; for example, a level with 4 episodes needs 4
            // status arrays. Otherwise the IndexOutOfRangeException ends in the catch of
            // LoadLocalGame.
            for (int level = 0; level < 3; level++)
            {
                for (int ep = 0; ep < Configuration.Episodes[level].Length; ep++)
                {
                    for (int i = 0; i < Configuration.Episodes[level][ep].Battles.Length; i++)
                    {
                        var battle = Configuration.Episodes[level][ep].Battles[i];
                        // Battle objects belong to Configuration, so the statuses are written into
                        // the shared configuration and not kept here.
                        battle.Status = data.Statuses[level][ep][i];

                        UpdateOpponentStatus(battle);
                    }
                }
            }
            // Set before the callback, so a LoadProgress call made from inside the callback
            // returns at once.
            IsInitialized = true;
            callback();
        }
        public static string GetTimestamp()
        {
            // Uses a 24-hour clock down to ten-thousandths of a second, 18 digits in all. Because
            // the width is fixed, names made in order also sort in time order as strings.
            return System.DateTime.Now.ToString("yyyyMMddHHmmssffff");
        }

        private void CreateNewGameAndSave(bool newCloudGame, System.Action callback)
        {
            if (newCloudGame)
            {
                _currentGameFileName = "DB_" + GetTimestamp();
            }

            Player = new Player("DiceRanger", Configuration.BaseSettings.PlayerBaseStatistics, new PresistantPlayerData());
            // A new game starts with one harmonizer item at level Lv6 in the first equipment slot.
            Player.Equipment[0] = new EquipmentItem(EquipmentItem.GetDiceRangerSkinName(), ItemType.add_harmonizer, ItemLevel.Lv6);
            Variables = new VariablesContainer(null);
            // The fresh game is written right away, so the next start finds a save file.
            SaveGame(callback);
        }

        /// <summary>
        /// Writes to SAVE_PATH whatever IsLocalGame says, replacing the whole file. If the write
        /// throws, the callback is not called.
        /// </summary>
        public void SaveGame(System.Action callback)
        {
            string toSave = SerializeAndEncryptData();
            File.WriteAllText(GameVariables.SAVE_PATH, toSave);

            callback();
        }
        private string SerializeAndEncryptData()
        {
            var data = PreparePresistantData();
            // Writes indented JSON; IsoDateTimeConverter writes Date in ISO 8601 form.
            string jsonData = JsonConvert.SerializeObject(data, Formatting.Indented, new IsoDateTimeConverter());
            return DataCrypto.Encrypt(jsonData);
        }
        private PresistantData DecryptAndDeserializeData(string encryptedData)
        {
            if (string.IsNullOrEmpty(encryptedData))
                return null;

            // Text that starts with '{' is read as plain JSON, and anything else is decrypted
            // first, so both plain and encrypted saves load.
            if (encryptedData[0] == '{')
                return JsonConvert.DeserializeObject<PresistantData>(encryptedData);
            else
                return JsonConvert.DeserializeObject<PresistantData>(DataCrypto.Decrypt(encryptedData));
        }

        private PresistantData PreparePresistantData()
        {
            // The outer array has exactly three levels, matching the loop in
            // LoadProgressFromPresistantData. Each inner array takes the current length of its
            // episode's Battles.
            BattleStatus[][][] statuses = new BattleStatus[3][][];
            for (int level = 0; level < 3; level++)
            {
                statuses[level] = new BattleStatus[Configuration.Episodes[level].Length][];
                for (int ep = 0; ep < Configuration.Episodes[level].Length; ep++)
                {
                    statuses[level][ep] = new BattleStatus[Configuration.Episodes[level][ep].Battles.Length];
                    for (int i = 0; i < Configuration.Episodes[level][ep].Battles.Length; i++)
                    {
                        statuses[level][ep][i] = Configuration.Episodes[level][ep].Battles[i].Status;
                    }
                }
            }
            // Variables is a copy from GetDictionary, so later Set calls do not change this
            // snapshot.
            return new PresistantData()
            {
                Date = System.DateTime.Now,
                PlayerData = Player.GetPresistantData(),
                Statuses = statuses,
                Variables = Variables.GetDictionary()
            };
        }

        /// <summary>
        /// Recomputes from the current battle statuses, but it only adds beaten opponents and
        /// raises MinClockHandSpeed; nothing set earlier is cleared.
        /// </summary>
        public void UpdateOpponentsStatuses()
        {
            for (int level = 0; level < 3; level++)
            {
                for (int ep = 0; ep < Configuration.Episodes[level].Length; ep++)
                {
                    for (int i = 0; i < Configuration.Episodes[level][ep].Battles.Length; i++)
                    {
                        var battle = Configuration.Episodes[level][ep].Battles[i];
                        UpdateOpponentStatus(battle);
                    }
                }
            }
        }

        private void UpdateOpponentStatus(Battle battle)
        {
            if (battle.Status == BattleStatus.Done)
            {
                _opponentsStatus[battle.OpponentId] = true;
                if (battle.ContinueWidth != null)
                {
                    // The ContinueWidth opponent is marked beaten too, but its clock hand speed is
                    // not counted in MinClockHandSpeed.
                    _opponentsStatus[battle.ContinueWidth.OpponentId] = true;
                }

                // Example: with MinClockHandSpeed at 1.5, an opponent with 1.2 leaves it at 1.5,
                // and one with 2 raises it to 2. Configuration.Opponents must contain OpponentId.
                MinClockHandSpeed = Mathf.Max(MinClockHandSpeed, Configuration.Opponents[battle.OpponentId].JudgmentClockHandSpeed);
            }
        }
        public bool GetOpponentStatus(string opponentId)
        {
            bool status = false;
            _opponentsStatus.TryGetValue(opponentId, out status);
            return status;
        }

        /// <summary>
        /// Casts the enum to byte to pick the level, then checks whether any battle of the given
        /// episode faces the next opponent. Once every opponent is beaten, the next id is null.
        /// </summary>
        public bool IsNextEpisode(int episodeIndex, DificultyLevel dificultyLevel)
        {
            string nextOpponent = GetNextOpponentId();
            for (int i = 0; i < Configuration.Episodes[(byte)dificultyLevel][episodeIndex].Battles.Length; i++)
            {
                if (Configuration.Episodes[(byte)dificultyLevel][episodeIndex].Battles[i].OpponentId == nextOpponent)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Walks OpponentsOrder and returns the first opponent whose predecessor is not beaten.
        /// With the order A, B, C: nothing beaten gives A; A beaten gives B; A and B beaten gives
        /// C; all three beaten gives null. OpponentsOrder needs at least one entry.
        /// </summary>
        public string GetNextOpponentId()
        {
            string lastOpponent = Configuration.OpponentsOrder[0];
            bool status = false;
            for (int i = 1; i < Configuration.OpponentsOrder.Length; i++)
            {
                if (_opponentsStatus.TryGetValue(Configuration.OpponentsOrder[i - 1], out status) && status)
                {
                    lastOpponent = Configuration.OpponentsOrder[i];
                    continue;
                }
                return lastOpponent;
            }
            // Every opponent before the last is beaten: the last one, or null once it is beaten too.
            _opponentsStatus.TryGetValue(lastOpponent, out status);
            return status ? null : lastOpponent;
        }

        /// <summary>
        /// Only removes the local save file; Player, Variables and IsInitialized stay as they are
        /// in memory. For a cloud game only the callback runs.
        /// </summary>
        public void RestartCurrentGame(System.Action callback)
        {
            if (IsLocalGame)
            {
                if (File.Exists(GameVariables.SAVE_PATH))
                {
                    File.Delete(GameVariables.SAVE_PATH);
                }
            }
            callback();
        }
        public void RestoreCurrentGame(System.Action callback)
        {
            if (IsLocalGame)
            {
                if (File.Exists(GameVariables.SAVE_BACKUP_PATH))
                {
                    // Overwrites the save with the backup; without a backup file the save is left
                    // unchanged.
                    File.Copy(GameVariables.SAVE_BACKUP_PATH, GameVariables.SAVE_PATH, true);
                }
            }
            callback();
        }
        /// <summary>
        /// For local games, copies the save over the backup. Any exception is swallowed, and the
        /// finally block calls the callback in every case.
        /// </summary>
        public void BackupCurrentGame(System.Action callback)
        {
            try
            {
                if (IsLocalGame)
                {
                    if (File.Exists(GameVariables.SAVE_PATH))
                    {
                        File.Copy(GameVariables.SAVE_PATH, GameVariables.SAVE_BACKUP_PATH, true);
                    }
                }
            }
            catch (System.Exception)
            {

            }
            finally
            {
                callback();
            }
        }
        /// <summary>
        /// Only for cloud games: writes the current state to a file named by the backup prefix and
        /// the player's GUID.
        /// </summary>
        public void SaveGameBackup()
        {
            if (IsLocalGame == false)
            {
                string toSave = SerializeAndEncryptData();
                File.WriteAllText(GameVariables.CLOUD_SAVE_BACKUP_PREFIX_PATH + Player.GUID, toSave);
            }
        }
        /// <summary>
        /// Returns null when that file is missing or fails to read, decrypt or parse.
        /// </summary>
        private PresistantData LoadGameBackupData(string gameId)
        {
            if (File.Exists(GameVariables.CLOUD_SAVE_BACKUP_PREFIX_PATH + gameId))
            {
                try
                {
                    return DecryptAndDeserializeData(File.ReadAllText(GameVariables.CLOUD_SAVE_BACKUP_PREFIX_PATH + gameId));
                }
                catch (System.Exception)
                {

                }
            }
            return null;
        }
        /// <summary>
        /// Moves a backup kept at the single CLOUD_SAVE_BACKUP_PATH to the prefix-plus-GUID name
        /// that SaveGameBackup uses, copying the encrypted text unchanged. The write comes before
        /// the delete, so a failure leaves the old file in place.
        /// </summary>
        private void FixLoadGameBackupData()
        {
            if (File.Exists(GameVariables.CLOUD_SAVE_BACKUP_PATH))
            {
                try
                {
                    string encryptedData = File.ReadAllText(GameVariables.CLOUD_SAVE_BACKUP_PATH);
                    PresistantData data = DecryptAndDeserializeData(encryptedData);
                    File.WriteAllText(GameVariables.CLOUD_SAVE_BACKUP_PREFIX_PATH + data.PlayerData.GUID, encryptedData);
                    File.Delete(GameVariables.CLOUD_SAVE_BACKUP_PATH);
                }
                catch (System.Exception)
                {

                }
            }
        }
        #endregion Presistance
    }

    /// <summary>
    /// A string-valued key store that is saved with the game. Numbers and bools are kept as
    /// ToString text and parsed back when read.
    /// </summary>
    public class VariablesContainer
    {
        private Dictionary<string, string> _variables;

        public VariablesContainer(Dictionary<string, string> variables)
        {
            // A null dictionary is replaced by an empty one; a dictionary that is passed in is
            // used directly, not copied.
            _variables = variables ?? new Dictionary<string, string>(10);
        }

        /// <summary>
        /// Returns defaultValue when the key is missing or its text does not parse; for example,
        /// "abc" with a default of 5 gives 5.
        /// </summary>
        public int GetInt(string key, int defaultValue)
        {
            string result = null;
            int output;
            if (_variables.TryGetValue(key, out result) && int.TryParse(result, out output))
            {
                return output;
            }
            return defaultValue;
        }
        public void SetInt(string key, int value)
        {
            _variables[key] = value.ToString();
        }

        public float GetFloat(string key, float defaultValue)
        {
            string result = null;
            float output;
            if (_variables.TryGetValue(key, out result) && float.TryParse(result, out output))
            {
                return output;
            }
            return defaultValue;
        }
        public void SetFloat(string key, float value)
        {
            _variables[key] = value.ToString();
        }

        /// <summary>
        /// bool.ToString writes "True" or "False", which bool.TryParse reads back.
        /// </summary>
        public bool GetBool(string key, bool defaultValue)
        {
            string result = null;
            bool output;
            if (_variables.TryGetValue(key, out result) && bool.TryParse(result, out output))
            {
                return output;
            }
            return defaultValue;
        }
        public void SetBool(string key, bool value)
        {
            _variables[key] = value.ToString();
        }

        /// <summary>
        /// Returns the stored value even if it is null; the default applies only to missing keys.
        /// </summary>
        public string GetString(string key, string defaultValue)
        {
            string result = null;
            if (_variables.TryGetValue(key, out result))
            {
                return result;
            }
            return defaultValue;
        }
        public void SetString(string key, string value)
        {
            _variables[key] = value;
        }

        public Dictionary<string, string> GetDictionary()
        {
            // Returns a copy, so a saved snapshot is not changed by later Set calls.
            return new Dictionary<string, string>(_variables);
        }
    }
}

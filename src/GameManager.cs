/*
 * Fronts one PresistantProgress object, which holds both the save and the balance data, and
 * answers queries from it. Initialize has to run as a coroutine to its end before any other
 * member, since nearly every one reads through _progress or its Configuration. Battle results
 * enter through UpdateProgressAndSave, which sets a battle's status, updates opponent statuses and
 * saves. Episode availability and progress are later derived from those statuses and the opponent
 * order. The remaining getters format player values as text, or look up balance tables by a fixed
 * key with an enum value as the index.
 */
using System;
using System.Collections;
using System.Linq;
using RallaLia.DiceBreaker.Core;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// The game's front: the saved progress and the player, the levels, episodes and battles with
    /// their labels, and the balance values.
    /// </summary>
    public class GameManager : Singleton<GameManager>
    {
        private const string CLOCK_HAND_CALIBRATION_KEY = "clock_hand_calibration";

        /// <summary>
        /// The picture stored with the save.
        /// </summary>
        public Texture2D SaveCoverImage;

        /// <summary>
        /// Holds both the save and the balance data. It is null until Initialize runs, and
        /// RestartGameProgress swaps it for a new object.
        /// </summary>
        private PresistantProgress _progress;

        /// <summary>
        /// Read through _progress on each call, so after a restart every getter sees the newly
        /// built balance data and not the old one.
        /// </summary>
        private BalanceData Configuration { get { return _progress.Configuration; } }

        #region Progress
        /// <summary>
        /// The touch delay of this device, so it is kept in PlayerPrefs rather than in the save.
        /// </summary>
        public float ClockHandCalibration
        {
            // Reads 0 until a value has been set on this device.
            get { return PlayerPrefs.GetFloat(CLOCK_HAND_CALIBRATION_KEY, 0f); }
            set { PlayerPrefs.SetFloat(CLOCK_HAND_CALIBRATION_KEY, value); }
        }

        public bool IsLocalGame { get { return _progress.IsLocalGame; } }

        public VariablesContainer Variables { get { return _progress.Variables; } }

        /// <summary>
        /// Loads the balance data and the saved progress, or starts and saves a new game. An
        /// unreadable save quits the application, and then this never ends.
        /// </summary>
        public IEnumerator Initialize()
        {
            bool loaded = false;
            _progress = new PresistantProgress(new BalanceData(), SaveCoverImage);
            // The callback only flips the flag, and the loop below yields one frame at a time
            // until it does. If the callback has already run, the loop is skipped and the
            // coroutine ends at once.
            _progress.LoadProgress(() => loaded = true);
            while (!loaded)
            {
                yield return null;
            }
        }

        public void SaveGame()
        {
            // The empty callback means nothing waits for the save to finish.
            _progress.SaveGame(() => { });
        }

        /// <summary>
        /// Deletes the save and starts a new game. The battle statuses live in the balance data, so
        /// it is read again.
        /// </summary>
        public void RestartGameProgress(Action callback)
        {
            // The new progress is built only inside the callback, after the old game is gone. The
            // caller's callback goes to LoadProgress, so the caller hears back only once the new
            // game has loaded.
            _progress.RestartCurrentGame(() =>
            {
                _progress = new PresistantProgress(new BalanceData(), SaveCoverImage);
                _progress.LoadProgress(callback);
            });
        }

        /// <summary>
        /// A battle once won stays won, whatever the later results.
        /// </summary>
        public void UpdateProgressAndSave(Core.Battle battle, BattleStatus status)
        {
            // For example, a Done battle that is replayed and lost keeps Done, while a battle not
            // yet Done takes whatever status is passed.
            if (battle.Status != BattleStatus.Done)
            {
                battle.Status = status;
            }
            // Runs after the status change and before SaveGame, so the save holds both the new
            // battle status and whatever this updates from it.
            _progress.UpdateOpponentsStatuses();
            SaveGame();
        }

        public bool GetOpponentStatus(string opponentId)
        {
            // GetEpisodes reads true as this opponent being beaten, which opens the episode whose
            // first opponent comes next in the order.
            return _progress.GetOpponentStatus(opponentId);
        }

        public Player GetPlayer()
        {
            return _progress.Player;
        }

        public OpponentData GetOpponentData(string opponentId)
        {
            // Comes from the balance data, not the save.
            return Configuration.Opponents[opponentId];
        }
        #endregion Progress

        #region Levels and episodes
        public DificultyLevelsContext GetDificultyLevels()
        {
            // One container per difficulty level. The level count is the length of
            // Configuration.Episodes and each index is cast to DificultyLevel, so the enum values
            // must follow that array's order from 0.
            var context = new DificultyLevelsContext() { EpisodesOnLevel = new EpisodesContainer[Configuration.Episodes.Length] };
            for (int level = 0; level < context.EpisodesOnLevel.Length; level++)
            {
                EpisodeContext[] episodes = GetEpisodes((DificultyLevel)level);
                // A level takes its availability from its first episode, so every level needs at
                // least one episode. It is next if any of its episodes is, and its progresses are
                // all its battles in one array, so the progress strings give level-wide totals.
                context.EpisodesOnLevel[level] = new EpisodesContainer()
                {
                    IsAvailable = episodes[0].IsAvailable,
                    IsNext = episodes.Any(e => e.IsNext),
                    Progresses = episodes.SelectMany(e => e.Progresses).ToArray()
                };
            }
            return context;
        }

        /// <summary>
        /// An episode is open once the opponent before its first battle is beaten; the first
        /// episode of the game is always open.
        /// </summary>
        public EpisodeContext[] GetEpisodes(DificultyLevel dificulty)
        {
            // The difficulty, as a byte, picks that level's episode array.
            Episode[] episodes = Configuration.Episodes[(byte)dificulty];
            var result = new EpisodeContext[episodes.Length];
            for (int i = 0; i < episodes.Length; i++)
            {
                // Position of the episode's opening opponent in the global order, so that opponent
                // must appear in OpponentsOrder. For example, with order [A, B, C], an episode
                // opening with C has index 2 and opens once B is beaten, while one opening with A
                // is always open.
                int orderIndex = Array.IndexOf(Configuration.OpponentsOrder, episodes[i].Battles[0].OpponentId);
                // Progresses holds 1 for each Done battle and 0 for any other status. For example,
                // three battles with only the first Done give [1, 0, 0], which the progress
                // strings below sum.
                result[i] = new EpisodeContext()
                {
                    Episode = episodes[i],
                    IsAvailable = orderIndex == 0 || GetOpponentStatus(Configuration.OpponentsOrder[orderIndex - 1]),
                    IsNext = _progress.IsNextEpisode(i, dificulty),
                    Progresses = episodes[i].Battles.Select(b => b.Status == BattleStatus.Done ? 1f : 0f).ToArray()
                };
            }
            return result;
        }

        public Sprite GetEpisodeCoverSprite(Episode episode)
        {
            // Looks for a sprite named after the episode id in an EpisodeCovers folder under
            // Resources; Resources.Load returns null when there is none.
            return Resources.Load<Sprite>("EpisodeCovers/" + episode.Id);
        }

        public string GetEpisodeNumberString(Episode episode)
        {
            // The episode's place is found by reference in its own difficulty's array and passed
            // 1-based to ConversionHelper.ToRomanNumber, so the first episode passes 1.
            int index = Array.IndexOf(Configuration.Episodes[(byte)episode.Dificulty], episode);
            return string.Format(LocalizationManager.GetLocalizedString("episode_number_format"), ConversionHelper.ToRomanNumber(index + 1));
        }

        public string GetEpisodeNameString(Episode episode)
        {
            // The episode id is also its localization key.
            return LocalizationManager.GetLocalizedString(episode.Id);
        }

        /// <summary>
        /// Done battles of all, e.g. "2/4".
        /// </summary>
        public string GetEpisodeProgressString(float[] progresses)
        {
            // Sums the 0/1 entries, so [1, 0, 0] gives "1/3".
            return progresses.Sum() + "/" + progresses.Length;
        }

        /// <summary>
        /// Done battles in percent, e.g. "50%".
        /// </summary>
        public string GetEpisodeProgressLabelString(float[] progresses)
        {
            // Rounded to a whole percent: [1, 0, 0] gives 33.3 and so "33%".
            return string.Format("{0:0}%", 100f * progresses.Sum() / progresses.Length);
        }
        #endregion Levels and episodes

        #region Player
        public int GetPlayerLevelIndex(long experience)
        {
            // One experience threshold per level. Entry 0 is never compared, so the first level
            // needs no experience.
            long[] levels = Configuration.BaseSettings.LevelsExperience;
            int index = 0;
            // Advances while the experience reaches the next threshold. With [0, 100, 250], an
            // experience of 120 gives 1 and 250 or more gives 2, the last index. An empty or
            // one-entry table gives 0.
            while (index + 1 < levels.Length && experience >= levels[index + 1])
            {
                index++;
            }
            return index;
        }

        public float GetLevelLifeModifireValue(int levelIndex)
        {
            // Grows linearly from 0 at the first level: level index 3 with a LifePerLevel of 10
            // gives 30.
            return levelIndex * Configuration.BaseSettings.LifePerLevel;
        }

        public float GetLevelDamageModifireValue(int levelIndex)
        {
            // Same linear rule, with DamagePerLevel.
            return levelIndex * Configuration.BaseSettings.DamagePerLevel;
        }

        public string GetPlayerLevelString()
        {
            // LevelIndex is 0-based, so it is shown plus one.
            return (GetPlayer().LevelIndex + 1).ToString();
        }

        /// <summary>
        /// The experience and what the next level needs, e.g. "120 / 150"; at the top level only the
        /// experience.
        /// </summary>
        public string GetPlayerExperienceString()
        {
            long[] levels = Configuration.BaseSettings.LevelsExperience;
            // Uses the player's stored LevelIndex rather than recomputing it with
            // GetPlayerLevelIndex.
            int next = GetPlayer().LevelIndex + 1;
            return next < levels.Length ? GetPlayer().Experience + " / " + levels[next] : GetPlayer().Experience.ToString();
        }

        public string GetPlayerLifeString()
        {
            // Rounded to a whole number.
            return GetPlayer().Statistics.Life.ToString("0");
        }

        public string GetPlayerDamageString()
        {
            // At most one decimal: 12.34 gives "12.3" and 12 gives "12".
            return GetPlayer().Statistics.Damage.ToString("0.#");
        }

        public string GetPlayerCriticalDamageChanceString()
        {
            // The chance is a fraction shown as a whole percent, so 0.25 gives "25%". The defense
            // and ChanceToGetDiamond strings below follow the same rule.
            return string.Format("{0:0}%", GetPlayer().Statistics.CriticalDamageChance * 100f);
        }

        public string GetPlayerDefenseChanceString()
        {
            return string.Format("{0:0}%", GetPlayer().Statistics.DefenseChance * 100f);
        }

        public string GetPlayerAttackTimeString()
        {
            // The localized TIME_FORMAT string decides how AttackTime is shown.
            return string.Format(LocalizationManager.GetLocalizedString("TIME_FORMAT"), GetPlayer().Statistics.AttackTime);
        }

        public string GetPlayerPantsuChanceString()
        {
            return string.Format("{0:0}%", GetPlayer().Statistics.ChanceToGetDiamond * 100f);
        }
        #endregion Player

        #region Items and boxes
        public GameObject GetItemModel(EquipmentItem item)
        {
            // The item's Skin names a prefab in a Dices folder under Resources; the result is null
            // if there is none.
            return Resources.Load<GameObject>("Dices/" + item.Skin);
        }

        public int GetBoxPrice(DiceBoxSize size)
        {
            // The DiceBoxSize value indexes BoxPrices, so the enum order must match that array;
            // the dice counts below rely on the same order.
            return Configuration.BoxPrices[(int)size];
        }

        public int GetBoxDicesCount(DiceBoxSize size)
        {
            return Configuration.BoxDicesCounts[(int)size];
        }

        public float GetBoxSkinDiceChance()
        {
            return Configuration.BoxSkinDiceChance;
        }

        public float GetChanceToGetBlank()
        {
            return Configuration.ChanceToGetBlank;
        }

        private float GetItemLevelValue(string name, ItemLevel level)
        {
            // The name picks a row of per-level values and the level, cast to sbyte, picks its
            // column, so a level with value 2 reads the third entry. Every getter below passes a
            // fixed name that must exist as a key in ItemLevelValues.
            return Configuration.ItemLevelValues[name][(sbyte)level];
        }

        public float GetLifeStatsModifireValue(ItemLevel level) { return GetItemLevelValue("LifeStatsModifireValue", level); }
        public float GetDamageStatsModifireValue(ItemLevel level) { return GetItemLevelValue("DamageStatsModifireValue", level); }
        public float GetCriticalDamageChanceStatsModifireValue(ItemLevel level) { return GetItemLevelValue("CriticalDamageChanceStatsModifireValue", level); }
        public float GetDefenseChanceStatsModifireValue(ItemLevel level) { return GetItemLevelValue("DefenseChanceStatsModifireValue", level); }
        public float GetAttackTimeStatsModifireValue(ItemLevel level) { return GetItemLevelValue("AttackTimeStatsModifireValue", level); }
        public float GetIncomeStatsModifireValue(ItemLevel level) { return GetItemLevelValue("IncomeStatsModifireValue", level); }
        public float GetIncreaseInitiativeModifireValue(ItemLevel level) { return GetItemLevelValue("IncreaseInitiativeModifireValue", level); }

        /// <summary>
        /// Durations are kept as floats and the cast truncates them, so 2.9 gives 2. The other int
        /// getters below do the same.
        /// </summary>
        public int GetHarmonizerModifireDuration(ItemLevel level) { return (int)GetItemLevelValue("HarmonizerModifireDuration", level); }
        public float GetIncreaseAttackTimeModifireValue(ItemLevel level) { return GetItemLevelValue("IncreaseAttackTimeModifireValue", level); }
        public int GetIncreaseAttackTimeModifireDuration(ItemLevel level) { return (int)GetItemLevelValue("IncreaseAttackTimeModifireDuration", level); }
        public float GetIncreaseBonusHitSectionsModifireValue(ItemLevel level) { return GetItemLevelValue("IncreaseBonusHitSectionsModifireValue", level); }
        public int GetIncreaseBonusHitSectionsModifireDuration(ItemLevel level) { return (int)GetItemLevelValue("IncreaseBonusHitSectionsModifireDuration", level); }
        public float GetIncreaseCriticalDamageChanceModifireValue(ItemLevel level) { return GetItemLevelValue("IncreaseCriticalDamageChanceModifireValue", level); }
        public int GetIncreaseCriticalDamageChanceModifireDuration(ItemLevel level) { return (int)GetItemLevelValue("IncreaseCriticalDamageChanceModifireDuration", level); }
        public float GetIncreaseDamageModifireValue(ItemLevel level) { return GetItemLevelValue("IncreaseDamageModifireValue", level); }
        public int GetIncreaseDamageModifireDuration(ItemLevel level) { return (int)GetItemLevelValue("IncreaseDamageModifireDuration", level); }
        public float GetIncreaseDefenseChanceModifireValue(ItemLevel level) { return GetItemLevelValue("IncreaseDefenseChanceModifireValue", level); }
        public int GetIncreaseDefenseChanceModifireDuration(ItemLevel level) { return (int)GetItemLevelValue("IncreaseDefenseChanceModifireDuration", level); }

        public float GetPoisonChance(ItemLevel level) { return GetItemLevelValue("PoisonChance", level); }
        public float GetPotionHealingAmount(ItemLevel level) { return GetItemLevelValue("PotionHealingAmount", level); }
        public float GetShieldDuration(ItemLevel level) { return GetItemLevelValue("ShieldDuration", level); }
        public float GetSpecialAttackDamage(ItemLevel level) { return GetItemLevelValue("SpecialAttackDamage", level); }

        /// <summary>
        /// Shop data for the four consumables, read straight from the balance data.
        /// </summary>
        public ShopItemData GetPotionShopItemData() { return Configuration.PotionShopItem; }
        public ShopItemData GetShieldShopItemData() { return Configuration.ShieldShopItem; }
        public ShopItemData GetSpecialAttackShopItemData() { return Configuration.SpecialAttackShopItem; }
        public ShopItemData GetPoisonShopItemData() { return Configuration.PoisonShopItem; }
        #endregion Items and boxes

        #region Battle
        public int GetJudgmentClockBonus()
        {
            return Configuration.JudgmentClockBonus;
        }

        public float GetJudgmentClockHandDefaultSpeed()
        {
            return Configuration.JudgmentClockHandDefaultSpeed;
        }

        /// <summary>
        /// The clock hand speed of the fastest opponent beaten, the floor of the player's clock.
        /// </summary>
        public float GetMinClockHandSpeed()
        {
            // Read from the progress, not from the balance data.
            return _progress.MinClockHandSpeed;
        }

        public float GetOpponentChanceToGetDiamondsModifire()
        {
            return Configuration.OpponentChanceToGetDiamondsModifire;
        }

        private float GetDificultyValue(string name, DificultyLevel dificulty)
        {
            // Same scheme as GetItemLevelValue: the name picks a row of DificultyValues and the
            // difficulty, as a byte, picks its column.
            return Configuration.DificultyValues[name][(byte)dificulty];
        }

        /// <summary>
        /// The int getters here truncate the stored float, as the duration getters above do.
        /// </summary>
        public int GetFakeDiceBreakerDefense_ProtectorHits(DificultyLevel d) { return (int)GetDificultyValue("FakeDiceBreakerDefense_ProtectorHits", d); }
        public float GetFireballsAttack_OpponentReloadTime(DificultyLevel d) { return GetDificultyValue("FireballsAttack_OpponentReloadTime", d); }
        public float GetFireballsAttack_OpponentReloadTimeVariation(DificultyLevel d) { return GetDificultyValue("FireballsAttack_OpponentReloadTimeVariation", d); }
        public float GetFireballsAttack_PlayerReloadTime(DificultyLevel d) { return GetDificultyValue("FireballsAttack_PlayerReloadTime", d); }
        public float GetMegaBlastAttack_IntroAnimationDuration(DificultyLevel d) { return GetDificultyValue("MegaBlastAttack_IntroAnimationDuration", d); }
        public float GetMegaBlastAttack_OpponentPowerPerSecond(DificultyLevel d) { return GetDificultyValue("MegaBlastAttack_OpponentPowerPerSecond", d); }
        public float GetMegaBlastAttack_PlayerPower(DificultyLevel d) { return GetDificultyValue("MegaBlastAttack_PlayerPower", d); }

        public int GetFatGuyAttack_MaxSumos(DificultyLevel d) { return (int)GetDificultyValue("FatGuyAttack_MaxSumos", d); }
        public float GetFatGuyAttack_SumoEmitRate(DificultyLevel d) { return GetDificultyValue("FatGuyAttack_SumoEmitRate", d); }
        public float GetFatGuy_Attack_TimeModifire(DificultyLevel d) { return GetDificultyValue("FatGuy_Attack_TimeModifire", d); }
        public float GetFatGuyDefense_ProtectorHits(DificultyLevel d) { return GetDificultyValue("FatGuyDefense_ProtectorHits", d); }
        public float GetSwipeSumo_FlyAwaySpeed(DificultyLevel d) { return GetDificultyValue("SwipeSumo_FlyAwaySpeed", d); }
        public float GetSwipeSumo_MinSwipeDistance(DificultyLevel d) { return GetDificultyValue("SwipeSumo_MinSwipeDistance", d); }
        public float GetSwipeSumo_MinVelocity(DificultyLevel d) { return GetDificultyValue("SwipeSumo_MinVelocity", d); }

        public float GetMadScientist_Attack_TimeModifire(DificultyLevel d) { return GetDificultyValue("MadScientist_Attack_TimeModifire", d); }
        public float GetRocket_RocketSpeed(DificultyLevel d) { return GetDificultyValue("Rocket_RocketSpeed", d); }
        public float GetRocket_SwipeModifire(DificultyLevel d) { return GetDificultyValue("Rocket_SwipeModifire", d); }
        public float GetSwipeTarget_MinSwipeDistance(DificultyLevel d) { return GetDificultyValue("SwipeTarget_MinSwipeDistance", d); }
        public float GetSwipeTarget_MinVelocity(DificultyLevel d) { return GetDificultyValue("SwipeTarget_MinVelocity", d); }

        public float GetMasterOfPuppets_Attack_TimeModifire(DificultyLevel d) { return GetDificultyValue("MasterOfPuppets_Attack_TimeModifire", d); }
        public float GetMasterOfPuppetsAttack_ChanceToEmitSecondSkull(DificultyLevel d) { return GetDificultyValue("MasterOfPuppetsAttack_ChanceToEmitSecondSkull", d); }
        public float GetMasterOfPuppetsAttack_EmitCircleRadius(DificultyLevel d) { return GetDificultyValue("MasterOfPuppetsAttack_EmitCircleRadius", d); }
        public float GetMasterOfPuppetsAttack_SkullEmitRate(DificultyLevel d) { return GetDificultyValue("MasterOfPuppetsAttack_SkullEmitRate", d); }
        public float GetMasterOfPuppetsDefense_ProtectorHits(DificultyLevel d) { return GetDificultyValue("MasterOfPuppetsDefense_ProtectorHits", d); }
        public float GetFlyingSkull_1_Speed(DificultyLevel d) { return GetDificultyValue("FlyingSkull_1_Speed", d); }
        public float GetFlyingSkull_2_Speed(DificultyLevel d) { return GetDificultyValue("FlyingSkull_2_Speed", d); }

        public float GetMegaLeader_Attack_TimeModifire(DificultyLevel d) { return GetDificultyValue("MegaLeader_Attack_TimeModifire", d); }
        public float GetMegaLeaderAttack_BulletEmitRate(DificultyLevel d) { return GetDificultyValue("MegaLeaderAttack_BulletEmitRate", d); }
        public float GetFlyingBullet_Speed(DificultyLevel d) { return GetDificultyValue("FlyingBullet_Speed", d); }
        public float GetLivingWall_Acceleration(DificultyLevel d) { return GetDificultyValue("LivingWall_Acceleration", d); }
        public float GetLivingWall_DisapearTreshold(DificultyLevel d) { return GetDificultyValue("LivingWall_DisapearTreshold", d); }
        public float GetLivingWall_Dump(DificultyLevel d) { return GetDificultyValue("LivingWall_Dump", d); }
        public float GetLivingWall_SwipeWidth(DificultyLevel d) { return GetDificultyValue("LivingWall_SwipeWidth", d); }
        public float GetLivingWall_Treshold(DificultyLevel d) { return GetDificultyValue("LivingWall_Treshold", d); }

        public float GetTetrahedronDefense_Modifire1(DificultyLevel d) { return GetDificultyValue("TetrahedronDefense_Modifire1", d); }
        public float GetTetrahedronDefense_Modifire2(DificultyLevel d) { return GetDificultyValue("TetrahedronDefense_Modifire2", d); }
        public float GetTetrahedronDefense_Modifire3(DificultyLevel d) { return GetDificultyValue("TetrahedronDefense_Modifire3", d); }
        public float GetTetrahedronDefense_Modifire4(DificultyLevel d) { return GetDificultyValue("TetrahedronDefense_Modifire4", d); }
        #endregion Battle

        public string GetDataVersionString()
        {
            // A DataVersion of 12 gives "data 12".
            return "data " + Configuration.DataVersion;
        }
    }
}

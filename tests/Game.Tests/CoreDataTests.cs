/*
 * Checks the game's data layer without playing battles: new-game defaults, the encrypted save and
 * loading it back, backup, restore and restart, the dice merge rules, localized item texts, the
 * balance getters, episode progress and player statistics. Each test gets a fresh data folder; the
 * constructor resets the engine and sets language 0, and Dispose resets it again and deletes the
 * folder. Most tests start the game through TestGame.Start, which returns the GameManager;
 * starting again loads what the previous instance saved, which is how the save tests check round
 * trips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Core.Presistance;
using UnityEngine;
using Xunit;

public class CoreDataTests : IDisposable
{
    /// <summary>
    /// Fresh data folder for this test, deleted with everything in it by Dispose.
    /// </summary>
    private readonly string _folder = TestGame.NewDataFolder();

    public CoreDataTests()
    {
        Engine.Reset();
        // Language 0 is English in the description test's data, so each test starts from English
        // whatever an earlier test chose.
        LocalizationManager.SetLangCode(0);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(_folder, true);
    }

    private static GameManager StartGame()
    {
        return TestGame.Start();
    }

    /// <summary>
    /// The Easy episodes unwrapped from their contexts, in the order GetEpisodes gives.
    /// </summary>
    private static Episode[] EasyEpisodes(GameManager gameManager)
    {
        return gameManager.GetEpisodes(DificultyLevel.Easy).Select(e => e.Episode).ToArray();
    }

    [Fact]
    public void NewGameStartsWithTheHarmonizerInSlotZeroAndIsSavedEncrypted()
    {
        Player player = StartGame().GetPlayer();

        // A new game holds only one die, a level-6 harmonizer with the dice ranger skin in
        // equipment slot 0; every other equipment slot and the whole bag are null.
        EquipmentItem die = player.Equipment[0];
        Assert.Equal(ItemType.add_harmonizer, die.Type);
        Assert.Equal(ItemLevel.Lv6, die.Level);
        Assert.Equal(EquipmentItem.GetDiceRangerSkinName(), die.Skin);
        Assert.All(player.Equipment.Skip(1).Concat(player.Bag), Assert.Null);

        string saved = File.ReadAllText(GameVariables.SAVE_PATH);
        // A save that starts with '{' would be plain JSON, so this checks the file is written
        // encrypted; once decrypted it is a PresistantData with the same player.
        Assert.NotEqual('{', saved[0]);
        PresistantData data = JsonConvert.DeserializeObject<PresistantData>(DataCrypto.Decrypt(saved));
        Assert.Equal(player.GUID, data.PlayerData.GUID);
        Assert.Equal(ItemType.add_harmonizer, data.PlayerData.Equipment[0].Type);
        Assert.Equal(3, data.Statuses.Length);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void SaveLoadsBackEncryptedOrPlain(bool encrypted)
    {
        GameManager gameManager = StartGame();
        Player player = gameManager.GetPlayer();
        player.Cash = 321;
        player.Experience = 160;
        player.AddNewBox(DiceBoxSize.Mega);
        player.PlaceEquipmentItemInBag(new EquipmentItem("_wood", ItemType.stats_increase_life, ItemLevel.Lv3));
        gameManager.Variables.SetBool("autoattack", true);
        // Recording a win also saves, so the changes made above are on disk before the game is
        // started again.
        gameManager.UpdateProgressAndSave(EasyEpisodes(gameManager)[0].Battles[0], BattleStatus.Done);
        string guid = player.GUID;
        if (!encrypted)
        {
            // For the plain case the decrypted JSON is written back, so loading must accept both
            // forms.
            File.WriteAllText(GameVariables.SAVE_PATH, DataCrypto.Decrypt(File.ReadAllText(GameVariables.SAVE_PATH)));
        }

        gameManager = StartGame();

        player = gameManager.GetPlayer();
        Assert.Equal(guid, player.GUID);
        Assert.Equal(321, player.Cash);
        Assert.Equal(2, player.LevelIndex);
        Assert.Equal(new[] { DiceBoxSize.Mega }, player.Boxes);
        Assert.Equal("_wood", player.Bag[0].Skin);
        Assert.Equal(ItemLevel.Lv3, player.Bag[0].Level);
        Assert.True(gameManager.Variables.GetBool("autoattack", false));
        Assert.Equal(BattleStatus.Done, EasyEpisodes(gameManager)[0].Battles[0].Status);
        // The beaten battle's opponent is marked as beaten after loading too.
        Assert.True(gameManager.GetOpponentStatus("00_0_01"));
    }

    [Fact]
    public void UnreadableSaveQuitsAndKeepsTheFile()
    {
        Directory.CreateDirectory(_folder);
        File.WriteAllText(GameVariables.SAVE_PATH, "not a save");
        // The GameManager is made by hand so Initialize can be stepped one yield at a time.
        var gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        gameManager.SaveCoverImage = new Texture2D(1, 1);

        IEnumerator initialize = gameManager.Initialize();

        Assert.True(initialize.MoveNext());
        Assert.True(Engine.QuitRequested);
        // The first step asks to quit, the coroutine still has a further step, and the unreadable
        // file is left as it was.
        Assert.True(initialize.MoveNext());
        Assert.Equal("not a save", File.ReadAllText(GameVariables.SAVE_PATH));
    }

    [Fact]
    public void BackupRestoreAndRestart()
    {
        GameManager gameManager = StartGame();
        gameManager.GetPlayer().Cash = 50;
        gameManager.SaveGame();
        var progress = new PresistantProgress(new BalanceData(), new Texture2D(1, 1));
        // The backup holds the save with Cash 50; the later save with 999 is replaced when it is
        // restored.
        progress.BackupCurrentGame(() => { });
        gameManager.GetPlayer().Cash = 999;
        gameManager.SaveGame();

        progress.RestoreCurrentGame(() => { });
        gameManager = StartGame();
        Assert.Equal(50, gameManager.GetPlayer().Cash);

        string guid = gameManager.GetPlayer().GUID;
        gameManager.UpdateProgressAndSave(EasyEpisodes(gameManager)[0].Battles[0], BattleStatus.Done);
        bool restarted = false;
        // The callback has run by the time RestartGameProgress returns.
        gameManager.RestartGameProgress(() => restarted = true);

        Assert.True(restarted);
        Assert.Equal(0, gameManager.GetPlayer().Cash);
        Assert.NotEqual(guid, gameManager.GetPlayer().GUID);
        Assert.Equal(BattleStatus.None, EasyEpisodes(gameManager)[0].Battles[0].Status);
        Assert.False(gameManager.GetOpponentStatus("00_0_01"));
        // After the restart cash, progress and beaten opponents are back to a new game with a new
        // GUID, and that new game is already saved, so starting again loads the same GUID.
        Assert.Equal(gameManager.GetPlayer().GUID, StartGame().GetPlayer().GUID);
    }

    [Fact]
    public void MergeRules()
    {
        StartGame();
        EquipmentItem result;
        var potion = new EquipmentItem("_eyes", ItemType.add_potion, ItemLevel.Lv2);
        var blank = EquipmentItem.CreateBlankDice();
        var skin = new EquipmentItem("_metal", ItemType.skin, ItemLevel.None);

        // A merge with nothing fails.
        Assert.False(EquipmentItem.MergeItems(potion, null, out result));
        foreach (var pair in new[] { (blank, potion), (potion, blank) })
        {
            // A blank die with a potion, in either order, gives the potion's skin and type one
            // level up: Lv2 becomes Lv3.
            Assert.True(EquipmentItem.MergeItems(pair.Item1, pair.Item2, out result));
            Assert.Equal(("_eyes", ItemType.add_potion, ItemLevel.Lv3), (result.Skin, result.Type, result.Level));
        }
        EquipmentItem.MergeItems(blank, new EquipmentItem("x", ItemType.add_shield, ItemLevel.Lv6), out result);
        // A blank merged with a level-6 die stays at Lv6.
        Assert.Equal(ItemLevel.Lv6, result.Level);
        foreach (var pair in new[] { (skin, potion), (potion, skin) })
        {
            // A skin die with a potion, in either order, gives the potion's type and level with
            // the skin die's skin.
            Assert.True(EquipmentItem.MergeItems(pair.Item1, pair.Item2, out result));
            Assert.Equal(("_metal", ItemType.add_potion, ItemLevel.Lv2), (result.Skin, result.Type, result.Level));
        }
        var otherSkin = new EquipmentItem("_wood", ItemType.skin, ItemLevel.None);
        Assert.True(EquipmentItem.MergeItems(skin, otherSkin, out result));
        Assert.Equal(ItemType.skin, result.Type);
        // Two skin dice make a skin die whose skin is neither input's nor "default".
        Assert.DoesNotContain(result.Skin, new[] { "_metal", "_wood", "default" });
        // A blank cannot merge with a skin die, and a skinned potion cannot merge with a potion
        // made by CreateDiceOfType.
        Assert.False(EquipmentItem.MergeItems(blank, skin, out result));
        Assert.False(EquipmentItem.MergeItems(potion, EquipmentItem.CreateDiceOfType(ItemType.add_potion), out result));

        var plainPotion = new EquipmentItem(ItemType.add_potion.ToString(), ItemType.add_potion, ItemLevel.Lv2);
        // A potion whose skin is its type name merged with a skinned potion of the same level
        // keeps the skinned one's skin and goes up a level, whichever is given first.
        Assert.True(EquipmentItem.MergeItems(plainPotion, potion, out result));
        Assert.Equal(("_eyes", ItemLevel.Lv3), (result.Skin, result.Level));
        Assert.True(EquipmentItem.MergeItems(potion, plainPotion, out result));
        Assert.Equal("_eyes", result.Skin);

        var shield = new EquipmentItem("_eyes", ItemType.add_shield, ItemLevel.Lv2);
        var kinds = new HashSet<bool>();
        // Two different types of the same level give a die of that level of a third type whose
        // skin is its type name; over a hundred merges both blank and non-blank results must
        // appear.
        for (int i = 0; i < 100; i++)
        {
            Assert.True(EquipmentItem.MergeItems(potion, shield, out result));
            Assert.Equal(ItemLevel.Lv2, result.Level);
            Assert.NotEqual(ItemType.add_potion, result.Type);
            Assert.NotEqual(ItemType.add_shield, result.Type);
            Assert.Equal(result.Type.ToString(), result.Skin);
            kinds.Add(result.Type == ItemType.blank);
        }
        Assert.Equal(2, kinds.Count);
    }

    [Theory]
    [InlineData(0, "Level 3", "Potions in the shop. One heals 30% of life.", "Harmonizer in the shop for 1 turn.", "Harmonizer in the shop for 2 turns.", "Level None")]
    [InlineData(1, "Poziom 3", "Mikstury w sklepie. Jedna leczy 30% życia.", "Harmonizator w sklepie na 1 turę.", "Harmonizator w sklepie na 2 tury.", "Poziom Brak")]
    public void ItemDescriptionsAndLevelsInBothLanguages(int language, string level, string potion, string harmonizer, string harmonizers, string skinLevel)
    {
        StartGame();
        LocalizationManager.SetLangCode(language);

        Assert.Equal(level, new EquipmentItem("x", ItemType.add_potion, ItemLevel.Lv3).GetItemLevelString());
        // The space before a percent sign is removed so both spacings match the expected text.
        Assert.Equal(potion, new EquipmentItem("x", ItemType.add_potion, ItemLevel.Lv3).GetItemDescriptionString().Replace(" %", "%"));
        Assert.Equal(harmonizer, new EquipmentItem("x", ItemType.add_harmonizer, ItemLevel.Lv1).GetItemDescriptionString());
        Assert.Equal(harmonizers, new EquipmentItem("x", ItemType.add_harmonizer, ItemLevel.Lv3).GetItemDescriptionString());
        Assert.Equal(skinLevel, EquipmentItem.CreateSkinDice().GetItemLevelString());
        Assert.Contains("+10%", new EquipmentItem("x", ItemType.add_increase_defense, ItemLevel.Lv2).GetItemDescriptionString());
        // Every type's description at Lv1 and Lv6 must be translated, with no description_of_ key
        // left in it.
        foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
        {
            foreach (ItemLevel itemLevel in new[] { ItemLevel.Lv1, ItemLevel.Lv6 })
            {
                Assert.DoesNotContain("description_of_", new EquipmentItem("x", type, itemLevel).GetItemDescriptionString());
            }
        }
        Assert.Equal(language, LocalizationManager.GetLangCodeIndex());
        // The chosen language is stored in PlayerPrefs under lang_code.
        Assert.Equal(LocalizationManager.GetLangCode(), PlayerPrefs.GetString("lang_code"));
    }

    [Fact]
    public void EveryBalanceGetterHasItsValuesAndBothTablesTheSameKeys()
    {
        GameManager gameManager = StartGame();
        // Every public one-argument getter taking an ItemLevel or a DificultyLevel is called with
        // each value but None; any exception it throws fails the test.
        foreach (var method in typeof(GameManager).GetMethods().Where(m => m.GetParameters().Length == 1))
        {
            Type parameter = method.GetParameters()[0].ParameterType;
            if (parameter == typeof(ItemLevel) || parameter == typeof(DificultyLevel))
            {
                foreach (object value in Enum.GetValues(parameter).Cast<object>().Where(v => !ItemLevel.None.Equals(v)))
                {
                    method.Invoke(gameManager, new[] { value });
                }
            }
        }
        var opponents = EnumerateBattles(gameManager).Select(b => gameManager.GetOpponentData(b.OpponentId).Prefab).Distinct();
        // All three difficulty levels together use seven distinct opponent prefabs.
        Assert.Equal(7, opponents.Count());

        Func<string, IEnumerable<string>> keys = code => JsonConvert.DeserializeObject<Dictionary<string, string>>(
            Resources.Load<TextAsset>("Localization_" + code).text).Keys.OrderBy(k => k);
        // The English and Polish localization tables must have the same keys, compared after
        // sorting.
        Assert.Equal(keys("en"), keys("pl"));
    }

    private static IEnumerable<Battle> EnumerateBattles(GameManager gameManager)
    {
        // Covers the difficulty levels 0, 1 and 2, each level's episodes in order.
        return Enumerable.Range(0, 3).SelectMany(l => gameManager.GetEpisodes((DificultyLevel)l)).SelectMany(e => e.Episode.Battles);
    }

    [Fact]
    public void NextOpponentAndAvailableEpisodesFollowTheStatuses()
    {
        GameManager gameManager = StartGame();
        EpisodeContext[] easy = gameManager.GetEpisodes(DificultyLevel.Easy);
        // In a new game only the first Easy episode is open and next, and only the Easy level is
        // open.
        Assert.Equal(new[] { (true, true), (false, false) }, easy.Select(e => (e.IsAvailable, e.IsNext)));
        Assert.Equal(new[] { true, false, false }, gameManager.GetDificultyLevels().EpisodesOnLevel.Select(l => l.IsAvailable));

        Battle[] battles = easy[0].Episode.Battles;
        gameManager.UpdateProgressAndSave(battles[0], BattleStatus.Fail);
        // A failed battle does not mark its opponent as beaten.
        Assert.False(gameManager.GetOpponentStatus(battles[0].OpponentId));
        foreach (Battle battle in battles)
        {
            gameManager.UpdateProgressAndSave(battle, BattleStatus.Done);
        }
        gameManager.UpdateProgressAndSave(battles[0], BattleStatus.Fail);

        easy = gameManager.GetEpisodes(DificultyLevel.Easy);
        // A later fail does not undo a battle already done.
        Assert.Equal(BattleStatus.Done, battles[0].Status);
        Assert.Equal(new[] { (true, false), (true, true) }, easy.Select(e => (e.IsAvailable, e.IsNext)));
        // All four battles of the first episode are done, and the second episode is now next; with
        // one of the two Easy episodes finished the level shows 50%.
        Assert.Equal("4/4", gameManager.GetEpisodeProgressString(easy[0].Progresses));
        Assert.Equal("Episode II", gameManager.GetEpisodeNumberString(easy[1].Episode));
        EpisodesContainer[] levels = gameManager.GetDificultyLevels().EpisodesOnLevel;
        Assert.Equal("50%", gameManager.GetEpisodeProgressLabelString(levels[0].Progresses));
        Assert.False(levels[1].IsAvailable);

        foreach (Battle battle in easy[1].Episode.Battles)
        {
            gameManager.UpdateProgressAndSave(battle, BattleStatus.Done);
        }
        levels = gameManager.GetDificultyLevels().EpisodesOnLevel;
        // Finishing the second Easy episode opens the next level and makes it next.
        Assert.Equal(new[] { (true, false), (true, true), (false, false) }, levels.Select(l => (l.IsAvailable, l.IsNext)));

        // All but the last beaten: the last is next, until it is beaten too.
        Battle[] all = EnumerateBattles(gameManager).ToArray();
        foreach (Battle battle in all.Take(all.Length - 1))
        {
            gameManager.UpdateProgressAndSave(battle, BattleStatus.Done);
        }
        Assert.Equal(new[] { false, false, true }, gameManager.GetDificultyLevels().EpisodesOnLevel.Select(l => l.IsNext));
        Assert.True(gameManager.GetEpisodes(DificultyLevel.Hard).Last().IsNext);
        gameManager.UpdateProgressAndSave(all.Last(), BattleStatus.Done);
        // Once the last battle is beaten, no level is next any more.
        Assert.DoesNotContain(gameManager.GetDificultyLevels().EpisodesOnLevel, l => l.IsNext);
    }

    [Fact]
    public void PlayerStatisticsBoxesAndBag()
    {
        GameManager gameManager = StartGame();
        Player player = gameManager.GetPlayer();
        float life = player.Statistics.Life;
        player.Experience = 150;
        player.Equipment[1] = new EquipmentItem("x", ItemType.stats_increase_life, ItemLevel.Lv2);
        player.Equipment[2] = new EquipmentItem("x", ItemType.stats_increase_initiative, ItemLevel.Lv1);
        // With experience 150 and the two dice equipped, life must be the starting life plus 2 *
        // 10 + 20, and the diamond chance 0.2 + 0.02.
        Assert.Equal(life + 2 * 10 + 20, player.Statistics.Life);
        Assert.Equal(0.2f + 0.02f, player.Statistics.ChanceToGetDiamond, 5);
        Assert.Equal("3", gameManager.GetPlayerLevelString());
        Assert.Equal("150 / 300", gameManager.GetPlayerExperienceString());

        player.AddNewBox(DiceBoxSize.Small);
        player.AddNewBox(DiceBoxSize.Mega);
        // Four bag slots are left free: enough to open the Small box but not the Mega box.
        for (int i = 0; i < Player.BAG_SLOTS - 4; i++)
        {
            player.PlaceEquipmentItemInBag(EquipmentItem.CreateBlankDice());
        }
        Assert.False(player.CanOpenBox(1));
        Assert.True(player.CanOpenBox(0));
        Assert.Single(player.OpenBox(0));
        Assert.Equal(new[] { DiceBoxSize.Mega }, player.Boxes);
        // Opening the Small box gives one item into the bag, so three slots stay free, still too
        // few for the Mega box.
        Assert.Equal(3, player.Bag.Count(d => d == null));
        Assert.False(player.CanOpenBox(1));
    }
}

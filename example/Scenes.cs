/*
 * Builds every scene and prefab the game asks for, from code. Register must run before the first
 * scene load. It clears earlier registrations, fills Filler.Prefabs, hooks Load into Resources,
 * and registers one builder per scene name. Each builder creates the scene's objects, sets only
 * what this class knows, and then calls FillScene so Filler completes the rest. The helpers Child,
 * Button, Row and SlotRow create named children under a component, so View and Find can show and
 * address them by the same names. Prefab runs its setup and then Filler.Fill inside the
 * CreatePrefab callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Comics;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Screens;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The scenes and prefabs the engine would load, as blank placeholders: each holds the game's
    /// components, and Filler gives them the objects their fields refer to. Only what Filler cannot
    /// know is named here: which prefab carries which component, the sizes of slot rows, the items
    /// placed in a scene, the data files of the comics.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Every box prefab gets this many slot children, Slots0 to Slots4, whatever its size.
        /// </summary>
        private const int BOX_SLOTS = 5;
        /// <summary>
        /// Prefabs made by Load, keyed by resource path, so a repeated load of one path returns the
        /// same prefab; Register empties it.
        /// </summary>
        private static readonly Dictionary<string, GameObject> Loaded = new Dictionary<string, GameObject>();

        public static void Register()
        {
            // Both registries are cleared first, so a second Register starts from nothing instead
            // of mixing old prefabs with cached loads.
            Loaded.Clear();
            Filler.Prefabs.Clear();
            // The keys are the prefab names the game's components refer to, so they are kept
            // letter for letter, odd spellings included.
            Filler.Prefabs["DialogBoxPrefab"] = Prefab<DialogBox>("DialogBox");
            Filler.Prefabs["DraggableItemPrefab"] = Prefab<DraggableItem>("DraggableItem");
            // The episode container holds a CaruselItem with an EpisodeElement child that is also
            // a Button; the box carousel slot gets an empty Box child to hold a box.
            Filler.Prefabs["EpisodeElementConatinerPrefab"] = Prefab<CaruselItem>("EpisodeElementConatiner",
                slot => Filler.Child(slot.transform, "EpisodeElement", typeof(Button), typeof(EpisodeElement)));
            Filler.Prefabs["DiceBoxCaruselSlotPrefab"] = Prefab<CaruselItem>("DiceBoxCaruselSlot", slot => Filler.Child(slot.transform, "Box"));
            // The three box sizes share one builder, so each has the same animator transitions and
            // the same number of slots.
            Filler.Prefabs["SmallBoxPrefab"] = BoxPrefab("SmallBox");
            Filler.Prefabs["LargeBoxPrefab"] = BoxPrefab("LargeBox");
            Filler.Prefabs["MegaBoxPrefab"] = BoxPrefab("MegaBox");
            Filler.Prefabs["DicePresenterSlotPrefab"] = Prefab<Animator>("DicePresenterSlot");
            Filler.Prefabs["HandMarkerPrefab"] = Prefab<ClockHandMarker>("ClockHandMarker");
            Filler.Prefabs["_sectionPrefab"] = Prefab<ClockSection>("ClockSection");
            Filler.Prefabs["LevelUpEffectPrefab"] = Prefab<LevelUpEffect>("LevelUpEffect", effect => effect.gameObject.AddComponent<Animator>());
            // From here on, Resources loads are answered by Load below.
            Resources.RegisterLoader(Load);

            SceneManager.RegisterScene("SplashScreen", () => new GameObject("SplashScreen", typeof(SplashScreen)));
            SceneManager.RegisterScene("core", Core);
            // The gift scene is registered under the constant that GiftAfterFirstBattle declares,
            // so the registered name always matches the name used to load it.
            SceneManager.RegisterScene(GiftAfterFirstBattle.GIFT_NAME, () =>
            {
                new GameObject("GiftAfterFirstBattle", typeof(GiftAfterFirstBattle));
                FillScene();
            });

            // The flag says whether the scene gets a NavigationBar; the setup, when given, adds
            // the children whose layout Filler cannot guess.
            Screen<MainMenuScreen>(false);
            Screen<ComicScreen>(false);
            Screen<TutorialScreen>(false);
            Screen<CreditsScreen>(false);
            Screen<DicesScreen>(false);
            Screen<BattleSummaryScreen>(false);
            Screen<RefreshScreen>(false);
            Screen<VideoAdScreen>(false);
            Screen<RewardVideoAdScreen>(false);
            Screen<BattleRobottoScreen>(false);
            Screen<TutorialsScreen>(true);
            Screen<EpisodeSelectionScreen>(true);
            // Settings controls get the range their values need: whole numbers for quality, a 0.2
            // maximum for the calibration delay, and two language options in order, so option 0 is
            // English and option 1 is Polski.
            Screen<SettingsQuality>(true, screen => screen.QualitySlider = Child<Slider>(screen, "QualitySlider", slider => slider.wholeNumbers = true));
            Screen<SettingsCalibrationScreen>(true, screen => screen.DelayValue = Child<Slider>(screen, "DelayValue", slider => slider.maxValue = 0.2f));
            Screen<SettingsScreen>(true, screen => screen.LanguageSelect = Child<Dropdown>(screen, "LanguageSelect",
                dropdown => dropdown.options.AddRange(new[] { new Dropdown.OptionData("English"), new Dropdown.OptionData("Polski") })));
            Screen<ShopScreen>(true, screen =>
            {
                // The Id tells this shopkeeper apart from the battle shop's keeper, which gets
                // "battle".
                screen.ShopKeeper = Child<ShopKeeperController>(screen, "ShopKeeper", keeper => keeper.Id = "shop");
                screen.Carusel = Child<ItemsCarusel>(screen, "Carusel");
                // One carousel item per box kind, with the object named after its ItemName, so
                // commands can address small_box, large_box and mega_box.
                foreach (string box in new[] { "small_box", "large_box", "mega_box" })
                {
                    Child<CaruselItem>(screen.Carusel, box, item => item.ItemName = box);
                }
            });
            Screen<BoxesScreen>(true);
            Screen<PlayerProfileScreen>(true, screen =>
            {
                // Slot rows are sized from the Player constants, so the bag and equipment on
                // screen have as many slots as the player's data.
                screen.Bag = SlotRow<EquipmentBag>(screen, "Bag", Player.BAG_SLOTS);
                screen.Equiped = SlotRow<EquipmentEquiped>(screen, "Equiped", Player.EQUIPMENT_SLOTS);
                Child<DiceInfo>(screen, "DiceInfo");
            });
            Screen<DiceFusionScreen>(true, screen =>
            {
                screen.Bag = SlotRow<EquipmentBag>(screen, "Bag", Player.BAG_SLOTS);
                Child<DiceInfo>(screen, "DiceInfo");
            });

            // Fill runs first so that the status images exist before their sprites are named lock,
            // done, fail and new; View reports a picture by its sprite's name, which shows the
            // status.
            Filler.Prefabs["BattleElementPrefab"] = Prefab<BattleElement>("BattleElement", element =>
            {
                Filler.Fill(element.gameObject);
                element.StatusLock.sprite = new Sprite() { name = "lock" };
                element.StatusDone.sprite = new Sprite() { name = "done" };
                element.StatusFail.sprite = new Sprite() { name = "fail" };
                element.StatusNew.sprite = new Sprite() { name = "new" };
            });
            Screen<BattleSelectionScreen>(true);
            Filler.Prefabs["SlotPrefab"] = Prefab<BattleShopItemSlot>("BattleShopItemSlot");
            // SlotPrefab and BattleElementPrefab are registered before the battle scene; Opponents
            // and Bosses then add their own registrations.
            SceneManager.RegisterScene(typeof(BattleScreen).Name, Battle);
            Opponents.Register();
            Bosses.Register();
        }

        /// <summary>
        /// The battle scene: the screen, the battle manager with its widgets, the effects and the
        /// auto-attack manager. What Filler cannot know: the choice and activator widgets are
        /// buttons themselves, the dice come in rows of six and the values to pick in six buttons,
        /// a banner per action, the player's own powerups panel and wear, the shopkeeper in the
        /// shop, and the pictures named after the levels, items and the knock-out they show.
        /// </summary>
        private static void Battle()
        {
            new GameObject(typeof(BattleScreen).Name, typeof(BattleScreen));
            BattleManager battle = new GameObject("BattleManager").AddComponent<BattleManager>();
            battle.BattleInfo = Child<BattleInfo>(battle, "BattleInfo", info => info.gameObject.AddComponent<Animator>());
            battle.BtnSelectAttack = Button<ButtonSelectAttack>(battle, "BtnSelectAttack");
            battle.BtnSelectDefens = Button<ButtonSelectDefens>(battle, "BtnSelectDefens");
            battle.BtnSelectShop = Button<ButtonSelectShop>(battle, "BtnSelectShop");
            battle.BtnSelectSurrender = Button<ButtonSelectSurrender>(battle, "BtnSelectSurrender");
            // Each activator is created, stored on the battle manager, and handed the Button on
            // its own object, all in one loop over the assigned values.
            foreach (ActivatorButton activator in new ActivatorButton[] { battle.BtnUsePotion = Button<PotionActivatorButton>(battle, "BtnUsePotion"),
                battle.BtnUseShield = Button<ShieldActivatorButton>(battle, "BtnUseShield"),
                battle.BtnUseSpecialAttack = Button<SpecialAttackActivatorButton>(battle, "BtnUseSpecialAttack") })
            {
                activator.Button = activator.GetComponent<Button>();
            }
            // Both dice rows use the rules' dice count, and Row names the widgets DiceWidgets0,
            // DiceWidgets1 and so on.
            battle.PlayerDiceThrowResults = Child<DiceThrowResults>(battle, "PlayerDiceThrowResults",
                results => results.DiceWidgets = Row<DiceWidget>(results, "DiceWidgets", DiceBreakerRules.DICES_COUNT, widget =>
                {
                    // The value asked for is written on the reroll mark.
                    widget.RerollMark = Filler.Child(widget.transform, "RerollMark");
                    widget.DesiredValueText = Child<Text>(widget.RerollMark.transform, "DesiredValueText");
                }));
            battle.DiceThrowResults = Child<ShowDiceThrowResults>(battle, "DiceThrowResults",
                results => results.Dices = Row<Dice3d>(results, "Dices", DiceBreakerRules.DICES_COUNT));
            // One button per DiceValue, named "Value" plus the enum's int plus one, so an enum
            // value of 0 gives Value1.
            battle.DiceDesiredValue = Child<DiceDesiredValue>(battle, "DiceDesiredValue", picker => picker.ValueButtons = Enum.GetValues(typeof(DiceValue))
                .Cast<DiceValue>().Select(value => Child<Button>(picker, "Value" + ((int)value + 1))).ToArray());
            string[] actions = Enum.GetNames(typeof(BattleAction));
            // Action names go into Filler.Marks so that a childless banner named after an action
            // shows in the view as a mark; Marks is a set, so loading the battle again adds no
            // duplicates.
            Filler.Marks.UnionWith(actions);
            foreach (TurnActionInfo info in new[] { battle.PlayerTurnActionInfo = Child<TurnActionInfo>(battle, "PlayerTurnActionInfo"),
                battle.OpponentTurnActionInfo = Child<TurnActionInfo>(battle, "OpponentTurnActionInfo") })
            {
                // Each info gets one banner child per BattleAction in Enum.GetNames order, so a
                // banner's index matches the action's place in that list.
                info.Banners = actions.Select(action => Filler.Child(info.transform, action)).ToArray();
            }
            battle.PlayerStatusPowerups = Child<PlayerPowerups>(battle, "PlayerStatusPowerups", powerups => powerups.IsPlayer = true);
            battle.Shop = Child<ShopElement>(battle, "Shop");
            battle.ShopKeeper = Child<ShopKeeperController>(battle.Shop, "ShopKeeper", keeper => keeper.Id = "battle");
            battle.ShopItems = Child<ShopItemsCarusel>(battle, "ShopItems", carusel =>
            {
                // Sprite i is named after (ItemLevel)i, from 0 through Lv6, so each level's sprite
                // sits at the level's own value.
                carusel.LevelsSprites = Enumerable.Range(0, (sbyte)ItemLevel.Lv6 + 1).Select(level => new Sprite() { name = ((ItemLevel)level).ToString() }).ToArray();
                // Every concrete BattleShopItem subclass with a parameterless constructor is
                // instantiated once, only to read its ShopItemName; each non-null name gets a
                // sprite, so a new shop item gets an icon without changing this list.
                carusel.ShopItemsIconsSprites = typeof(BattleShopItem).Assembly.GetTypes()
                    .Where(type => type.IsSubclassOf(typeof(BattleShopItem)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
                    .Select(type => ((BattleShopItem)Activator.CreateInstance(type)).ShopItemName).Where(name => name != null)
                    .Select(name => new Sprite() { name = name }).ToArray();
            });
            new GameObject("BattleFxManager", typeof(BattleFxManager));
            new GameObject("AutoAttackManager", typeof(AutoAttackManager));
            // FillScene must come before the lines below, which use KOSprite, PlayerBehaviour and
            // its parts only after Filler has supplied them.
            FillScene();
            battle.BattleInfo.KOSprite.sprite = new Sprite() { name = "KO" };
            // The player's avatar shows only in its own phases, and its aura only while charging.
            battle.PlayerBehaviour.EnergyAura.SetActive(false);
            // The player's wear marks are built on the target avatar and kept as the player's
            // damage indicators.
            battle.PlayerBehaviour.DamageIndicators = Bosses.Wear(battle.PlayerBehaviour.TargetAvatar, "PlayerWear");
            battle.PlayerBehaviour.gameObject.SetActive(false);
        }

        /// <summary>
        /// The core scene: the managers that stay loaded for the whole game.
        /// </summary>
        private static void Core()
        {
            // A 1×1 texture is enough to give the save cover field an object.
            new GameObject("GameManager").AddComponent<GameManager>().SaveCoverImage = new Texture2D(1, 1) { name = "SaveCoverImage" };
            new GameObject("ScreensManager", typeof(ScreensManager));
            Transform transitions = new GameObject("ScreenTransitionManager", typeof(ScreenTransitionManager)).transform;
            // Each transition is a child of the transition manager, an Image carrying its
            // transition component.
            Filler.Child(transitions, "CurtainVertical", typeof(Image), typeof(CurtainTransition));
            Filler.Child(transitions, "FadeBlack", typeof(Image), typeof(FadeBlackTransition));
            Filler.Child(transitions, "FadeWhite", typeof(Image), typeof(FadeWhiteTransition));
            new GameObject("SoundManager", typeof(SoundManager));
            new GameObject("MessageManager", typeof(MessageManager));
            new GameObject("QualityManager", typeof(QualityManager));
            FillScene();
        }

        /// <summary>
        /// A scene named after the screen class: the screen, and its navigation bar where the
        /// screen looks one up.
        /// </summary>
        private static void Screen<T>(bool navigationBar, Action<T> setup = null) where T : GameScreen
        {
            // The builder runs at each load of the scene, not at registration, so every load
            // creates fresh objects and runs setup again.
            SceneManager.RegisterScene(typeof(T).Name, () =>
            {
                T screen = new GameObject(typeof(T).Name).AddComponent<T>();
                NavigationBar bar = navigationBar ? new GameObject("NavigationBar").AddComponent<NavigationBar>() : null;
                if (setup != null)
                {
                    setup(screen);
                }
                FillScene();
                // The bar is used only after FillScene because its notification object comes from
                // Filler; without a bar, the check skips this step.
                if (bar)
                {
                    // The profile button's notification starts hidden.
                    bar.ShowPlayerProfileButtonNotification.SetActive(false);
                }
            });
        }

        /// <summary>
        /// Fills the scene being built.
        /// </summary>
        private static void FillScene()
        {
            // Only the active scene's roots are filled, so a builder relies on the scene it is
            // building being the active one.
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Filler.Fill(root);
            }
        }

        /// <summary>
        /// Creates a child named name under parent through Filler.Child, adds T, and runs setup
        /// before returning, so a caller can assign the result to a field in one expression.
        /// </summary>
        private static T Child<T>(Component parent, string name, Action<T> setup = null) where T : Component
        {
            T child = Filler.Child(parent.transform, name).AddComponent<T>();
            if (setup != null)
            {
                setup(child);
            }
            return child;
        }

        /// <summary>
        /// A widget that is a button too, on the same object.
        /// </summary>
        private static T Button<T>(Component parent, string name) where T : Component
        {
            // Both components go on one object when it is created, so GetComponent returns the
            // widget, and the same object's Button is what a tap hits.
            return Filler.Child(parent.transform, name, typeof(Button), typeof(T)).GetComponent<T>();
        }

        private static T[] Row<T>(Component parent, string name, int count, Action<T> setup = null) where T : Component
        {
            // Children get a 0-based suffix: a count of 3 with the name Dices gives Dices0, Dices1
            // and Dices2, each with setup applied.
            return Enumerable.Range(0, count).Select(i => Child<T>(parent, name + i, setup)).ToArray();
        }

        private static T SlotRow<T>(Component parent, string name, int slots) where T : EquipmentSlots
        {
            // Slots are RectTransform children Slots0 onward, and the row's Slots array holds
            // their transforms in that order.
            return Child<T>(parent, name, row => row.Slots = Enumerable.Range(0, slots)
                .Select(i => Filler.Child(row.transform, "Slots" + i, typeof(RectTransform)).transform).ToArray());
        }

        private static GameObject Prefab<T>(string name, Action<T> setup = null) where T : Component
        {
            return Engine.CreatePrefab(name, root =>
            {
                // setup runs on the new component before Filler.Fill is called on the root.
                T component = root.AddComponent<T>();
                if (setup != null)
                {
                    setup(component);
                }
                Filler.Fill(root);
            });
        }

        /// <summary>
        /// A box with slots for the dice it gives, as many as the biggest box gives. Its Open
        /// animation goes on to Hide, whose end calls DiceBox.OnHidingEnd.
        /// </summary>
        private static GameObject BoxPrefab(string name)
        {
            return Prefab<DiceBox>(name, box =>
            {
                Animator animator = box.gameObject.AddComponent<Animator>();
                animator.SetStateTransition(DiceBox.OPEN_HASH, Animator.StringToHash("Hide"));
                animator.AddStateEndEvent(Animator.StringToHash("Hide"), "OnHidingEnd");
                // Slot children are named Slots0 onward and kept in order in box.Slots.
                box.Slots = Enumerable.Range(0, BOX_SLOTS).Select(i => Filler.Child(box.transform, "Slots" + i).transform).ToArray();
            });
        }

        /// <summary>
        /// The prefabs loaded from Resources: a die model per skin, and the comics and tutorials
        /// with their scripts from the Resources folder and a frame for each ShowNextFrame.
        /// </summary>
        private static Object Load(string path, Type type)
        {
            GameObject prefab;
            // Only a GameObject request for an uncached path builds anything; a path already in
            // the cache returns its cached entry directly.
            if (!Loaded.TryGetValue(path, out prefab) && type == typeof(GameObject))
            {
                // The name is what follows the first slash, so Comics/Intro gives Intro; a path
                // with no slash stays whole, because IndexOf gives -1 and the substring starts at
                // 0.
                string name = path.Substring(path.IndexOf('/') + 1);
                if (path.StartsWith("Dices/"))
                {
                    prefab = Engine.CreatePrefab(name, model => model.AddComponent<RectTransform>());
                }
                else if (path.StartsWith("Comics/") || path.StartsWith("Tutorials/"))
                {
                    prefab = Prefab<Comic>(name, comic =>
                    {
                        // Scripts are loaded from the path plus _en and _pl. Frames count only the
                        // ShowNextFrame commands in the English script, one sprite each, so three
                        // such commands give frames 0 to 2.
                        comic.ScriptEN = Resources.Load<TextAsset>(path + "_en");
                        comic.ScriptPL = Resources.Load<TextAsset>(path + "_pl");
                        comic.Frames = CommandsParser.Parse(comic.ScriptEN.text).OfType<ShowNextFrameCommand>()
                            .Select((command, i) => new Sprite() { name = name + " frame " + i }).ToArray();
                    });
                }
                // A path under neither folder caches null, and later requests for it return null
                // without building again.
                Loaded[path] = prefab;
            }
            return prefab;
        }
    }
}

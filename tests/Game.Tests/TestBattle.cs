using System;
using System.Collections.Generic;
using System.Reflection;
using RallaLia.DiceBreaker;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Screens;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The scenes around a battle, built as a host would: the core scene's managers, the battle scene
/// with its widgets, the standard opponent's prefab and the screens the battle leads to.
/// </summary>
internal static class TestBattle
{
    /// <summary>
    /// The prefab fields and the component their prefab carries.
    /// </summary>
    private static readonly Dictionary<string, Type> Prefabs = new Dictionary<string, Type>
    {
        { "DialogBoxPrefab", typeof(DialogBox) }, { "HandMarkerPrefab", typeof(ClockHandMarker) },
        { "_sectionPrefab", typeof(ClockSection) }, { "SlotPrefab", typeof(BattleShopItemSlot) },
        { "LevelUpEffectPrefab", typeof(LevelUpEffect) }, { "BattleElementPrefab", typeof(BattleElement) },
    };

    public static GameManager Start<TAttack>() where TAttack : OpponentAttack
    {
        GameManager game = TestGame.Start();
        SceneManager.RegisterScene("core", () =>
        {
            var transitions = Fill(new GameObject("Transitions").AddComponent<ScreenTransitionManager>());
            var curtain = new GameObject("Curtain", typeof(Image), typeof(CurtainTransition)).GetComponent<CurtainTransition>();
            curtain.DefaultTransitionDuration = 0.1f;
            curtain.transform.SetParent(transitions.transform);
            Fill(new GameObject("Sound").AddComponent<SoundManager>());
            Fill(new GameObject("Messages").AddComponent<MessageManager>());
            new GameObject("Screens").AddComponent<ScreensManager>();
        });
        SceneManager.RegisterScene(typeof(BattleScreen).Name, () =>
        {
            new GameObject("BattleScreen").AddComponent<BattleScreen>();
            BattleManager battle = Fill(new GameObject("Battle").AddComponent<BattleManager>());
            foreach (VisualElement choice in new VisualElement[] { battle.BtnSelectAttack, battle.BtnSelectDefens, battle.BtnSelectShop, battle.BtnSelectSurrender })
            {
                choice.gameObject.AddComponent<Button>();
            }
            battle.BattleInfo.gameObject.AddComponent<Animator>();
            battle.ShopItems.LevelsSprites = new Sprite[7];
            Fill(new GameObject("Fx").AddComponent<BattleFxManager>());
            new GameObject("AutoAttack").AddComponent<AutoAttackManager>();
        });
        foreach (Type screen in new[] { typeof(BattleSummaryScreen), typeof(RewardVideoAdScreen), typeof(BattleRobottoScreen), typeof(VideoAdScreen), typeof(BattleSelectionScreen), typeof(MainMenuScreen) })
        {
            SceneManager.RegisterScene(screen.Name, () => Fill(new GameObject(screen.Name).AddComponent(screen)));
        }
        SceneManager.RegisterScene(GiftAfterFirstBattle.GIFT_NAME, () => Fill(new GameObject("Gift").AddComponent<GiftAfterFirstBattle>()));
        Resources.Register("Opponents/StandardOpponent", Engine.CreatePrefab("StandardOpponent", root =>
        {
            Fill(root.AddComponent<OpponentBehaviour>());
            root.AddComponent<TAttack>();
            Fill(root.AddComponent<OpponentDefense>());
        }));
        SceneManager.LoadScene("core", LoadSceneMode.Additive);
        return game;
    }

    /// <summary>
    /// Gives each unset object field the scene would fill (public or [SerializeField]) a fresh
    /// object of its type: a child object with that component (filled the same way), a prefab for
    /// the known prefab fields, six of them for an array.
    /// </summary>
    public static T Fill<T>(T component) where T : Component
    {
        for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
                Type element = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                if (!typeof(Object).IsAssignableFrom(element) || field.GetValue(component) != null
                    || !(field.IsPublic && !field.IsNotSerialized || field.IsDefined(typeof(SerializeField))))
                {
                    continue;
                }
                if (!field.FieldType.IsArray)
                {
                    field.SetValue(component, New(element, field.Name, component.transform));
                    continue;
                }
                Array array = Array.CreateInstance(element, 6);
                for (int i = 0; i < array.Length; i++)
                {
                    array.SetValue(New(element, field.Name + i, component.transform), i);
                }
                field.SetValue(component, array);
            }
        }
        return component;
    }

    private static Object New(Type type, string name, Transform parent)
    {
        Type prefab;
        if (type == typeof(GameObject) && Prefabs.TryGetValue(name, out prefab))
        {
            return Engine.CreatePrefab(name, root => Fill(root.AddComponent(prefab)));
        }
        if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
        {
            return type.GetConstructor(Type.EmptyTypes) == null ? null : (Object)Activator.CreateInstance(type);
        }
        var child = new GameObject(name);
        child.transform.SetParent(parent, false);
        if (type == typeof(GameObject) || type == typeof(Transform))
        {
            return type == typeof(GameObject) ? (Object)child : child.transform;
        }
        Component component = child.AddComponent(type);
        foreach (MonoBehaviour behaviour in child.GetComponents<MonoBehaviour>())
        {
            if (behaviour.GetType().Assembly != typeof(Object).Assembly)
            {
                Fill(behaviour);
            }
        }
        return component;
    }
}

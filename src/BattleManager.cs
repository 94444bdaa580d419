using System;
using System.Collections;
using RallaLia.DiceBreaker.Core;
using RallaLia.DiceBreaker.Encounter;
using RallaLia.DiceBreaker.Screens;
using RallaLia.DiceBreaker.Visual;
using UnityEngine;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// Runs the battle of the battle scene. StartBattle builds both sides and loads the opponent's
    /// prefab; then the states play round after round until a side is knocked out, and EndBattle
    /// goes on to the summary. The widget fields are filled by the scene.
    /// </summary>
    public class BattleManager : SingleSceneSingleton<BattleManager>
    {
        public VisualElement BattleBackground;
        public BattleInfo BattleInfo;
        public PotionActivatorButton BtnUsePotion;
        public ShieldActivatorButton BtnUseShield;
        public SpecialAttackActivatorButton BtnUseSpecialAttack;
        public ButtonSelectAttack BtnSelectAttack;
        public ButtonSelectDefens BtnSelectDefens;
        public ButtonSelectShop BtnSelectShop;
        public ButtonSelectSurrender BtnSelectSurrender;
        public DiceDesiredValue DiceDesiredValue;
        public ShowDiceThrowResults DiceThrowResults;
        public DiceThrowResultsUi DiceThrowResultsControls;
        public HitSpeedCounter HitSpeedCounter;
        public JudgmentClock JudgmentClock;
        public VisualElement OpponentDiceThrowAnimation;
        public VisualElement OpponentStatus;
        public PlayerPowerups OpponentStatusPowerups;
        public TurnActionInfo OpponentTurnActionInfo;
        public PlayerBehaviour PlayerBehaviour;
        public VisualElement PlayerDiceThrowAnimation;
        public DiceThrowResults PlayerDiceThrowResults;
        public VisualElement PlayerStatus;
        public PlayerStatusBar PlayerStatusBar;
        public PlayerPowerups PlayerStatusPowerups;
        public TurnActionInfo PlayerTurnActionInfo;
        public ShopElement Shop;
        public ShopItemsCarusel ShopItems;
        public ShopKeeperController ShopKeeper;
        public TimerElement Timer;

        /// <summary>
        /// The sections of the player's judgment clock tests, in degrees; each test spreads copies
        /// of them around the clock.
        /// </summary>
        public HitSectionData[] AttackTestSections =
        {
            new HitSectionData { Width = 24f, BonusPercentWidth = 0.25f },
            new HitSectionData { Width = 24f, BonusPercentWidth = 0.25f, BonusAtEnd = true },
            new HitSectionData { Width = 24f, BonusPercentWidth = 0.25f }
        };
        public HitSectionData[] DefenseTestSections =
        {
            new HitSectionData { Width = 30f, BonusPercentWidth = 0.2f },
            new HitSectionData { Width = 30f, BonusPercentWidth = 0.2f, BonusAtEnd = true },
            new HitSectionData { Width = 30f, BonusPercentWidth = 0.2f },
            new HitSectionData { Width = 30f, BonusPercentWidth = 0.2f, BonusAtEnd = true }
        };

        public OpponentBehaviour OpponentBehaviour { get; private set; }
        public DificultyLevel Dificulty { get; private set; }
        /// <summary>
        /// Turns per second of the player's clock hand: the opponent's speed, but never slower
        /// than the fastest opponent already beaten.
        /// </summary>
        public float JudgmentClockHandBaseSpeed { get; private set; }
        public CharacterTurnData PlayerTurnData { get; private set; }
        public CharacterTurnData OpponentTurnData { get; private set; }
        public BattleSummary Summary { get; private set; }

        private BattleContext _context;
        private bool _isInitialized;
        private Action _afterInitialization;

        // The states keep their button listeners, so each is made once for the whole battle.
        private readonly IBattleState[] _actionSelection = { new PlayerSelectActionState(), new OpponentTurnBeginState(), new OpponentSelectActionState() };
        private readonly IBattleState[] _opponentDefense = { new OpponentDefenseAnimationState(), new OpponentDefenseJudgmentClockState() };
        private readonly IBattleState _playerDefense = new PlayerDefenseJudgmentClockState();
        private readonly IBattleState _opponentShoping = new OpponentShopingState();
        private readonly IBattleState _playerShoping = new PlayerShopingState();
        private readonly IBattleState[] _playerAttack = { new PlayerAttackAnimationState(), new PlayerAttackDiceThrowAniemationState(), new PlayerAttackDiceThrowResultsState(), new PlayerAttackJudgmentClockState(), new PlayerAttackIntroAnimationState(), new PlayerAttackState() };
        private readonly IBattleState[] _opponentAttack = { new OpponentAttackAnimationState(), new OpponentAttackDiceThrowAnimationState(), new OpponentAttackDiceThrowResultsState(), new OpponentAttackJudgmentClockState(), new OpponentAttackIntroAnimationState(), new OpponentAttackState() };

        /// <summary>
        /// Called by BattleScreen once the scene is loaded. The opponent's parts read the player's
        /// avatar when the prefab wakes, and the difficulty once the battle is initialized.
        /// </summary>
        public void StartBattle(BattleContext context)
        {
            _context = context;
            Dificulty = context.Dificulty;
            Player player = GameManager.Instance.GetPlayer();
            OpponentData opponent = GameManager.Instance.GetOpponentData(context.Battle.OpponentId);
            PlayerTurnData = new CharacterTurnData(player.Statistics, player.Equipment, true);
            OpponentTurnData = new CharacterTurnData(opponent.Statistics, opponent.Equipment, false);
            JudgmentClockHandBaseSpeed = Mathf.Max(opponent.JudgmentClockHandSpeed, GameManager.Instance.GetMinClockHandSpeed());
            Summary = new BattleSummary();
            OpponentBehaviour = Instantiate(Resources.Load<GameObject>(opponent.Prefab)).GetComponent<OpponentBehaviour>();
            ShopItems.InitializeItems();
            Shop.Initialize();

            _isInitialized = true;
            if (_afterInitialization != null)
            {
                _afterInitialization();
                _afterInitialization = null;
            }
            StartCoroutine(BattleCoroutine());
        }

        /// <summary>
        /// Runs the callback once the battle is initialized: at once when it already is.
        /// </summary>
        public void InvokeAfterInitialization(Action callback)
        {
            if (_isInitialized)
            {
                callback();
            }
            else
            {
                _afterInitialization += callback;
            }
        }

        /// <summary>
        /// Potions heal and shields run down on every frame of the battle, whatever is on screen.
        /// </summary>
        public void Update()
        {
            if (!_isInitialized)
            {
                return;
            }
            PlayerTurnData.Update(Time.deltaTime);
            OpponentTurnData.Update(Time.deltaTime);
            if (!PlayerTurnData.ShieldIsActive)
            {
                PlayerBehaviour.Shield.Hide();
            }
            if (!OpponentTurnData.ShieldIsActive)
            {
                OpponentBehaviour.Shield.Hide();
            }
        }

        /// <summary>
        /// Each round the actions are chosen, then the defences and the shopping come before the
        /// attacks, so a defence counts against this round's attack. A knock-out ends the battle
        /// after the attack that dealt it, or after the round's poison.
        /// </summary>
        private IEnumerator BattleCoroutine()
        {
            yield return StartCoroutine(Execute(new BeginingOfBattleState()));
            while (true)
            {
                yield return StartCoroutine(Execute(_actionSelection));
                if (OpponentTurnData.Action == BattleAction.Defend)
                {
                    yield return StartCoroutine(Execute(_opponentDefense));
                }
                if (PlayerTurnData.Action == BattleAction.Defend)
                {
                    yield return StartCoroutine(Execute(_playerDefense));
                }
                if (OpponentTurnData.Action == BattleAction.Shop)
                {
                    yield return StartCoroutine(Execute(_opponentShoping));
                }
                if (PlayerTurnData.Action == BattleAction.Shop)
                {
                    yield return StartCoroutine(Execute(_playerShoping));
                }
                if (PlayerTurnData.Action == BattleAction.Attack)
                {
                    yield return StartCoroutine(Execute(_playerAttack));
                    if (OpponentTurnData.Life <= 0f)
                    {
                        break;
                    }
                }
                if (OpponentTurnData.Action == BattleAction.Attack)
                {
                    yield return StartCoroutine(Execute(_opponentAttack));
                    if (PlayerTurnData.Life <= 0f)
                    {
                        break;
                    }
                }
                PlayerTurnData.OnTurnEnd();
                OpponentTurnData.OnTurnEnd();
                if (PlayerTurnData.Life <= 0f || OpponentTurnData.Life <= 0f)
                {
                    break;
                }
            }
            // A player knocked out has lost, even when the poison took the opponent too.
            bool playerWon = PlayerTurnData.Life > 0f;
            yield return StartCoroutine(Execute(playerWon ? (IBattleState)new PlayerWinState() : new OpponentWinState()));
            EndBattle(playerWon);
        }

        private IEnumerator Execute(params IBattleState[] states)
        {
            for (int i = 0; i < states.Length; i++)
            {
                yield return StartCoroutine(states[i].ExecuteCoroutine());
            }
        }

        /// <summary>
        /// Stops the battle and goes to the summary with the battle's reward; a won battle that
        /// names an after-battle comic goes through it first. The summary screen saves the result.
        /// </summary>
        public void EndBattle(bool playerWon)
        {
            StopAllCoroutines();
            var summary = new BattleSummaryScreenContext()
            {
                Battle = _context.Battle,
                Status = playerWon ? BattleStatus.Done : BattleStatus.Fail,
                Cash = Summary.GetCash(playerWon),
                Experience = Summary.GetExperience(playerWon)
            };
            if (playerWon && !string.IsNullOrEmpty(_context.Battle.AfterCutsceneId))
            {
                ScreensManager.Instance.NavigateTo(typeof(ComicScreen), new CutsceneContext() { ContinueWithBattleSummaryContext = summary });
            }
            else
            {
                ScreensManager.Instance.NavigateTo(typeof(BattleSummaryScreen), summary);
            }
        }

        public void ActivatePotionOnPlayer()
        {
            PlayerTurnData.UsePotion();
        }

        public void ActivatePotionOnOpponent()
        {
            OpponentTurnData.UsePotion();
        }

        public void ActivateShieldOnPlayer()
        {
            PlayerTurnData.UseShield();
            PlayerBehaviour.Shield.Show();
        }

        public void ActivateShieldOnOpponent()
        {
            OpponentTurnData.UseShield();
            OpponentBehaviour.Shield.Show();
        }

        /// <summary>
        /// Deals the damage the player has dealt since the last special attack again, times
        /// SpecialAttackDamage. A knock-out is seen by the running attack phase.
        /// </summary>
        public void ActivateSpecialAttack()
        {
            float damage = PlayerTurnData.CumulateDamage * PlayerTurnData.Statistics.SpecialAttackDamage;
            PlayerTurnData.NumberOfSpecialAttacks--;
            PlayerTurnData.CumulateDamage = 0f;
            OpponentTurnData.Life -= damage;
            Instantiate(PlayerBehaviour.SuperAttackEffectPrefab, OpponentBehaviour.TargetAvatar.transform.position, Quaternion.identity);
            OpponentBehaviour.PlayOnSuperCriticHit();
            SingleSceneSingleton<BattleFxManager>.Instance.ShakeCamera(0.8f);
        }
    }
}

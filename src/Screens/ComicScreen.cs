/*
 * Plays a comic cutscene driven by a parsed command script. OnNavigateTo picks the cutscene id
 * from the CutsceneContext and starts LoadAndStart. LoadAndStart loads the comic prefab
 * asynchronously, parses the script for the current language into Commands, chooses the music and
 * executes the first command. Each player method here advances the chain by calling
 * ProcessNextCommand, usually from an animation callback; Say instead sets _waitingForInput, so
 * the next tap advances. Two ComicFrame objects take turns showing pages, while balloons are
 * indexed by balloon type. Holding the pointer longer than SKIP_DELAY offers to skip, and End
 * leaves in the same three-way order that OnNavigateTo used to pick the cutscene.
 */
namespace RallaLia.DiceBreaker.Screens {
using Comics;
using Core;
using Visual;

using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A screen for viewing comics
/// </summary>
public class ComicScreen : GameScreen, IComicPlayer, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Seconds the pointer must stay down before Update opens the skip dialog.
    /// </summary>
    private const float SKIP_DELAY = 0.75f;

    public AudioClip PrimaryMusicClip;
    public AudioClip SecondaryMusicClip;

    [System.NonSerialized]
    public Comic Comic;
    
    public ComicFrame ComicFrameA;
    public ComicFrame ComicFrameB;
    
    [System.NonSerialized]
    public ComicFrame CurrentFrame;

    public Balloon[] Balloons;
    
    public ICommand[] Commands;

    /// <summary>
    /// -1 means nothing yet: the first increment gives 0 in both ProcessNextCommand and
    /// NextFrameCallback.
    /// </summary>
    public int CurrentFrameIndex = -1;
    /// <summary>
    /// -1 means no balloon is shown; otherwise it is the balloon type last passed to Say, used as
    /// an index into Balloons.
    /// </summary>
    public int CurrentBalloonIndex = -1;
    public int CurrentCommandIndex = -1;

    private CutsceneContext _context;

    private bool _touch;
    private float _touchTime;
    private bool _waitingForInput;
    
    /// <summary>
    /// Gets a value indicating whether this <see cref="RallaLia.DiceBreaker.Screens.ComicScreen"/> should be kept in the
    /// navigation history
    /// </summary>
    public override bool AddMeToNavigationHistory { get { return false; } }

    public IEnumerator LoadAndStart(string cutsceneId)
    {
        yield return null;

        ScreenTransitionManager.Instance.ShowLoadingIndicator();

        ResourceRequest asyncRequest = Resources.LoadAsync<GameObject>("Comics/" + cutsceneId);
        
        while (!asyncRequest.isDone)
        {
            ScreenTransitionManager.Instance.UpdateLoadingIndicator(asyncRequest.progress);
            yield return null;
        }

        Comic = Instantiate(asyncRequest.asset as GameObject).GetComponent<Comic>();

        ScreenTransitionManager.Instance.HideLoadingIndicator();

        // Only "pl" selects ScriptPL; every other language code uses ScriptEN.
        if (LocalizationManager.GetLangCode() == "pl")
        {
            Commands = CommandsParser.Parse(Comic.ScriptPL.text);
        }
        else
        {
            Commands = CommandsParser.Parse(Comic.ScriptEN.text);
        }

        // A comic with CustomMusic plays the INTRO clip instead of its own primary and secondary
        // clips. Reading Commands[0] below requires the script to parse to at least one command.
        if (Comic.CustomMusic)
        {
            SoundManager.Instance.PlayMusic(MusicClips.INTRO);
        }
        else if (Commands[0] is FadeToSecondaryMusicCommand)
        {
            // Play the secondary music clip if the first command is a crossfade to secondary music.
            CurrentCommandIndex++;
            // The index is now 0, so ProcessNextCommand below starts at index 1 and the crossfade
            // command is not run a second time.
            SoundManager.Instance.PlayMusic(PrimaryMusicClip, SecondaryMusicClip, true);
        }
        else
        {
            SoundManager.Instance.PlayMusic(PrimaryMusicClip, SecondaryMusicClip, false);
        }

        ProcessNextCommand();
        base.OnNavigateTo(null);
    }

    private void ShowSkipDialogMessage()
    {
        MessageManager.Instance.ShowDialogBox(LocalizationManager.GetLocalizedString("message_confirm_skip_comic_content"),
            LocalizationManager.GetLocalizedString("message_confirm_skip_comic_title"),
            DialogBox.Buttons.YesNo,
            (skip) =>
        {
            if (skip)
            {
                End();
            }
        });
    }

    /// <summary>
    /// A screen navigation method called when the navigation takes place
    /// </summary>
    /// <param name="context">Screen context</param>
    public override void OnNavigateTo(object context)
    {
        _context = context as CutsceneContext;

        // ContinueWidthBattleContext takes precedence over ContinueWithBattleSummaryContext, and
        // the plain CutsceneId is used only when both are null.
        if (_context.ContinueWidthBattleContext != null)
        {
            StartCoroutine(LoadAndStart(_context.ContinueWidthBattleContext.Battle.BeforeCutsceneId));
        }
        else if (_context.ContinueWithBattleSummaryContext != null)
        {
            StartCoroutine(LoadAndStart(_context.ContinueWithBattleSummaryContext.Battle.AfterCutsceneId));
        }
        else
        {
            StartCoroutine(LoadAndStart(_context.CutsceneId));
        }
    }

    public void ProcessNextCommand()
    {
        // Running past the last command ends the comic, so every script finishes through End.
        CurrentCommandIndex++;

        if (Commands.Length > CurrentCommandIndex)
        {
            Commands[CurrentCommandIndex].Execute(this);
        }
        else
        {
            End();
        }
    }

    private void Shake(float value, System.Action callback)
    {
        StartShake(value, () =>
        {
            StopShake(callback);
        });
    }

    private void StartShake(float value, System.Action callback)
    {
        StartCoroutine(FadeShakeIntensity(value, callback));
    }

    /// <summary>
    /// Lerp grows by 5 per second, so the intensity reaches its target in about 0.2 seconds, for
    /// example 12 frames at 60 fps. The loop also stops if CurrentFrame becomes null, but the
    /// callback still runs.
    /// </summary>
    private IEnumerator FadeShakeIntensity(float endValue, System.Action callback)
    {
        float lerp = 0;
        // Reads CurrentFrame before the loop, so a shake command needs a frame already shown by
        // ShowNextFrame.
        float startValue = CurrentFrame.ShakeScript.Intensity;

        while (lerp < 1 && CurrentFrame)
        {
            lerp += Time.deltaTime * 5;

            if (CurrentFrame)
            {
                // Mathf.Lerp clamps its t to 1, so overshooting on the last step still lands
                // exactly on endValue.
                CurrentFrame.ShakeScript.Intensity = Mathf.Lerp(startValue, endValue, lerp);
            }

            yield return null;
        }

        callback();
    }

    private void StopShake(System.Action callback)
    {
        StartCoroutine(FadeShakeIntensity(0, callback));
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        TouchStart();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // _touch is false if a long press already opened the skip dialog, so that release neither
        // advances nor skips.
        if (_touch)
        {
            // Waiting for input takes priority: that tap runs the next command. Otherwise the tap
            // goes to the open balloon's Skip, and with no balloon it does nothing.
            if (_waitingForInput)
            {
                _waitingForInput = false;

                ProcessNextCommand();
            }
            else if (CurrentBalloonIndex >= 0)
            {
                Balloons[CurrentBalloonIndex].Skip();
            }
        }

        TouchEnd();
    }

    private void TouchStart()
    {
        _touch = true;
        _touchTime = 0;
    }

    private void TouchEnd()
    {
        _touch = false;
        _touchTime = 0;
    }

    public void Update()
    {
        if (_touch)
        {
            _touchTime += Time.deltaTime;

            if (_touchTime > SKIP_DELAY)
            {
                // Touch state is reset before the dialog so that the hold timer does not open the
                // dialog again.
                TouchEnd();
                ShowSkipDialogMessage();
            }
        }
    }

    public void ShowNextFrame()
    {
        if (CurrentBalloonIndex >= 0)
        {
            Balloons[CurrentBalloonIndex].Hide(() =>
            {
                CurrentBalloonIndex = -1;
                NextFrameCallback();
            });
        }
        else
        {
            NextFrameCallback();
        }
    }

    private void NextFrameCallback()
    {
        if (CurrentFrame)
        {
            // The old frame hides with no callback, so the swap does not wait for it to finish.
            // Frames alternate: none, then A, then B, then A again.
            CurrentFrame.Hide(null);

            if (CurrentFrame == ComicFrameA)
            {
                CurrentFrame = ComicFrameB;
            }
            else
            {
                CurrentFrame = ComicFrameA;
            }
        }

        if (!CurrentFrame)
        {
            CurrentFrame = ComicFrameA;
        }

        // The pre-increment takes frame 0 first, so Comic.Frames needs at least as many sprites as
        // the script has ShowNextFrame commands.
        CurrentFrame.SpriteRenderer.sprite = Comic.Frames[++CurrentFrameIndex];
        CurrentFrame.Show(() =>
        {
            ProcessNextCommand();
        });
    }

    public void Say(string name, string message, int balloonType)
    {
        // The same balloon type with the same speaker name reuses the open balloon. A different
        // balloon is hidden first, and with none open the new one is shown directly.
        if (CurrentBalloonIndex == balloonType
            && Balloons[CurrentBalloonIndex].NameText.text == name)
        {
            Say(name, message);
        }
        else if (CurrentBalloonIndex >= 0)
        {
            Balloons[CurrentBalloonIndex].Hide(() =>
            {
                CurrentBalloonIndex = balloonType;
                ShowAndSay(name, message);
            });
        }
        else
        {
            CurrentBalloonIndex = balloonType;
            ShowAndSay(name, message);
        }
    }

    private void ShowAndSay(string name, string message)
    {
        Balloons[CurrentBalloonIndex].Show(() =>
        {
            Say(name, message);
        });
    }

    /// <summary>
    /// After the text is shown, the chain pauses in Wait until OnPointerUp calls
    /// ProcessNextCommand.
    /// </summary>
    private void Say(string name, string message)
    {
        Balloons[CurrentBalloonIndex].Say(name, message, () =>
        {
            Wait();
        });
    }

    public void HideFrame()
    {
        // With no balloon open, the next command starts at once.
        if (CurrentBalloonIndex >= 0)
        {
            // The balloon index is reset before continuing, so later taps are not sent to the
            // hidden balloon.
            Balloons[CurrentBalloonIndex].Hide(() =>
            {
                CurrentBalloonIndex = -1;
                ProcessNextCommand();
            });
        }
        else
        {
            ProcessNextCommand();
        }
    }

    /// <summary>
    /// Raises the intensity to value and then fades it back to 0 before moving on, while the start
    /// and stop variants below leave the shake running between commands.
    /// </summary>
    public void ShakeAndProcessNextCommand(float value)
    {
        Shake(value, () =>
        {
            ProcessNextCommand();
        });
    }

    public void StartShakeAndProcessNextCommand(float value)
    {
        StartShake(value, () =>
        {
            ProcessNextCommand();
        });
    }

    public void StopShakeAndProcessNextCommand()
    {
        StopShake(() =>
        {
            ProcessNextCommand();
        });
    }

    public void FadeToPrimaryMusic()
    {
        // The crossfade is only started, so the next command runs immediately without waiting for
        // it.
        SoundManager.Instance.CrossFadeToPrimaryMusic();
        ProcessNextCommand();
    }

    public void FadeToSecondaryMusic()
    {
        SoundManager.Instance.CrossFadeToSecondaryMusic();
        ProcessNextCommand();
    }

    public void Wait()
    {
        _waitingForInput = true;
    }

    public void ShowCredits()
    {
        // Passes End as the credits context; CreditsScreen invokes it after its last page, so the
        // comic's exit runs once the credits finish.
        ScreensManager.Instance.NavigateTo(typeof(CreditsScreen), new System.Action(End));
    }

    public void End()
    {
        if (_context.ContinueWidthBattleContext != null)
        {
            ScreensManager.Instance.NavigateTo(typeof(BattleScreen), _context.ContinueWidthBattleContext);
        }
        else if (_context.ContinueWithBattleSummaryContext != null)
        {
            ScreensManager.Instance.NavigateTo(typeof(BattleSummaryScreen), _context.ContinueWithBattleSummaryContext);
        }
        else
        {
            ScreensManager.Instance.NavigateBack();
        }
    }
}
}

/*
 * Plays a tutorial as a comic: it loads a prefab from Resources, parses its script into commands
 * and runs them one at a time, passing this screen to each. The player methods either run the next
 * command when their animation finishes or, once a balloon has spoken, wait for a tap. Holding a
 * press longer than SKIP_DELAY asks whether to skip. Ending calls the context's callback or
 * navigates back. The context must be a TutorialContext.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RallaLia.DiceBreaker.Comics;
using RallaLia.DiceBreaker.Core;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RallaLia.DiceBreaker.Screens
{
    public class TutorialScreen : GameScreen, IComicPlayer, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Hold time in seconds after which a press opens the skip dialog instead of counting as a
        /// tap.
        /// </summary>
        private const float SKIP_DELAY = 0.75f; //s

        public BoardSlot Slot;

        [NonSerialized]
        public Comic Comic;

        /// <summary>
        /// -1 means no balloon is open; otherwise it indexes Balloons and equals the balloonType
        /// last passed to Say.
        /// </summary>
        public int CurrentBalloonIndex = -1;
        public Balloon[] Balloons;

        /// <summary>
        /// Starts at -1 so the first ProcessNextCommand runs command 0.
        /// </summary>
        public int CurrentCommandIndex = -1;

        private TutorialContext _context;

        public ICommand[] Commands;

        public override bool AddMeToNavigationHistory
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Incremented before use, so the first frame shown is Frames[0].
        /// </summary>
        private int _currentFrameIndex = -1;
        private bool _touch;
        private float _touchTime = 0f;
        private bool _waitingForInput;

        public System.Collections.IEnumerator LoadAndStart(string tutorialId)
        {
            yield return null;

            ScreenTransitionManager.Instance.ShowLoadingIndicator();

            // For id "tutorial_2" this loads the Resources asset Tutorials/tutorial_2, updating
            // the indicator with its progress each frame.
            var asyncRequest = Resources.LoadAsync<GameObject>("Tutorials/" + tutorialId);

            while (!asyncRequest.isDone)
            {
                ScreenTransitionManager.Instance.UpdateLoadingIndicator(asyncRequest.progress);
                yield return null;
            }

            Comic = Instantiate<GameObject>(asyncRequest.asset as GameObject).GetComponent<Comic>();
            ScreenTransitionManager.Instance.HideLoadingIndicator();

            // Only the language code "pl" selects ScriptPL; every other language uses ScriptEN.
            if (LocalizationManager.GetLangCode() == "pl")
            {
                Commands = CommandsParser.Parse(Comic.ScriptPL.text);
            }
            else
            {
                Commands = CommandsParser.Parse(Comic.ScriptEN.text);
            }
            // The first command starts before the base OnNavigateTo runs.
            ProcessNextCommand();
            base.OnNavigateTo(null);
        }

        /// <summary>
        /// Past the last command the tutorial ends: with 5 commands, the sixth call reaches index 5
        /// and calls End.
        /// </summary>
        void ProcessNextCommand()
        {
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

        void ShowSkipDialogMessage()
        {
            Singleton<MessageManager>.Instance.ShowDialogBox(
                LocalizationManager.GetLocalizedString("message_confirm_skip_tutorial_content"),
                LocalizationManager.GetLocalizedString("message_confirm_skip_tutorial_title"),
                Visual.DialogBox.Buttons.YesNo,
                (bool skip) => 
                {
                    // Answering no closes the dialog and leaves the tutorial where it was.
                    if (skip)
                    {
                        End();
                    }
                }
            );
        }

        public override void OnNavigateTo(object context)
        {
            _context = context as TutorialContext;

            // Without an id the screen leaves at once.
            if (_context.TutorialId != null)
            {
                StartCoroutine(LoadAndStart(_context.TutorialId));
            }
            else
            {
                ScreensManager.Instance.NavigateBack();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            TouchStart();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A tap either answers a pending wait by running the next command or, if a balloon is
            // open, calls its Skip.
            if (_touch)
            {
                if (_waitingForInput)
                {
                    _waitingForInput = false;
                    ProcessNextCommand();
                }
                else if(CurrentBalloonIndex >= 0)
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
                    // The touch is reset first, so releasing after a long press neither advances
                    // nor skips a balloon.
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
                    }
                );
            }
            else
            {
                NextFrameCallback();
            }
        }

        /// <summary>
        /// If the slot is not hidden it is hidden first, then the sprite is swapped and the slot
        /// shown before the next command runs; the frame index must stay below Frames.Length.
        /// </summary>
        void NextFrameCallback()
        {
            _currentFrameIndex++;
            if (Slot.State != Visual.AnimableVisualElement.TransitionState.Hidden)
            {
                Slot.Hide(()=>
                    {
                        Slot.Image.sprite = Comic.Frames[_currentFrameIndex];
                        Slot.Show(()=>
                            {
                                ProcessNextCommand();
                            }
                        );
                    }
                );
            }
            else
            {
                Slot.Image.sprite = Comic.Frames[_currentFrameIndex];
                Slot.Show(()=>
                    {
                        ProcessNextCommand();
                    }
                );
            }
            
        }

        public void Say(string name, string message, int balloonType)
        {
            // The same balloon with the same speaker stays open and just takes the new text; a
            // different balloon type or name hides the open one before showing the new one.
            if (CurrentBalloonIndex == balloonType && Balloons[CurrentBalloonIndex].NameText.text == name)
            {
                Say(name, message);
            }
            else if (CurrentBalloonIndex >= 0)
            {
                Balloons[CurrentBalloonIndex].Hide(() =>
                    {
                        CurrentBalloonIndex = balloonType;
                        ShowAndSay(name, message);
                    }
                );
            }
            else
            {
                CurrentBalloonIndex = balloonType;
                ShowAndSay(name, message);
            }
        }

        void ShowAndSay(string name, string message)
        {
            Balloons[CurrentBalloonIndex].Show(() =>
                {
                    Say(name, message);
                }
            );
        }

        void Say(string name, string message)
        {
            // When the balloon finishes, the screen waits for a tap instead of running the next
            // command.
            Balloons[CurrentBalloonIndex].Say(name, message, () =>
            {
                    Wait();
                }
            );
        }

        /// <summary>
        /// With no balloon open, the next command runs at once.
        /// </summary>
        public void HideFrame()
        {
            if (CurrentBalloonIndex >= 0)
            {
                Balloons[CurrentBalloonIndex].Hide(() =>
                    {
                        CurrentBalloonIndex = -1;
                        // The index is reset before the next command runs, so that command sees no
                        // open balloon.
                        ProcessNextCommand();
                    }
                );
            }
            else
            {
                ProcessNextCommand();
            }
        }

        public void ShakeAndProcessNextCommand(float Value)
        {
            ProcessNextCommand();
        }

        public void StartShakeAndProcessNextCommand(float Value)
        {
            ProcessNextCommand();
        }

        public void StopShakeAndProcessNextCommand()
        {
            ProcessNextCommand();
        }

        /// <summary>
        /// Reached both after the last command and from the skip dialog.
        /// </summary>
        public void End()
        {
            if (_context.AfterTutorialCallback != null)
            {
                _context.AfterTutorialCallback();
            }
            else
            {
                ScreensManager.Instance.NavigateBack();
            }
        }

        public void Wait()
        {
            // Only sets the flag; the next tap in OnPointerUp clears it and runs the next command.
            _waitingForInput = true;
        }



        public void FadeToPrimaryMusic()
        {

        }

        public void FadeToSecondaryMusic()
        {

        }

        public void ShowCredits()
        {
        }
    }
}

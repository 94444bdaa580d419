using System;
using System.Collections.Generic;
using RallaLia.DiceBreaker.Screens;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace RallaLia.DiceBreaker
{
    /// <summary>
    /// Moves between the screens. Each screen lives in a scene named after its class; one screen
    /// scene is loaded at a time, beside the core scene. Screens that ask for it are kept in the
    /// history with the context they gave on leaving, so NavigateBack can rebuild them.
    /// </summary>
    public class ScreensManager : Singleton<ScreensManager>
    {
        private readonly Stack<KeyValuePair<Type, object>> _history = new Stack<KeyValuePair<Type, object>>();
        private GameScreen _currentScreen;

        public void NavigateTo(Type screenType, object context = null)
        {
            ScreenTransitionManager.Instance.Cover(() =>
            {
                ChangeScreen(screenType, context, true);
            });
        }

        /// <summary>
        /// Returns to the last screen of the history; with an empty history it stays where it is.
        /// </summary>
        public void NavigateBack()
        {
            if (_history.Count == 0)
            {
                return;
            }

            KeyValuePair<Type, object> previous = _history.Pop();
            ScreenTransitionManager.Instance.Cover(() =>
            {
                ChangeScreen(previous.Key, previous.Value, false);
            });
        }

        public void ClearHistory()
        {
            _history.Clear();
        }

        /// <summary>
        /// Runs once the screen is covered. The new screen becomes the current one before its
        /// OnNavigateTo, so that OnNavigateTo may navigate on at once.
        /// </summary>
        private void ChangeScreen(Type screenType, object context, bool addToHistory)
        {
            // The first screen (the splash) was loaded by the engine, not by this manager.
            if (_currentScreen == null)
            {
                _currentScreen = FindObjectOfType<GameScreen>();
            }

            if (_currentScreen != null)
            {
                object currentContext = _currentScreen.OnNavigateFrom();
                if (addToHistory && _currentScreen.AddMeToNavigationHistory)
                {
                    _history.Push(new KeyValuePair<Type, object>(_currentScreen.GetType(), currentContext));
                }
                SceneManager.UnloadScene(_currentScreen.GetType().Name);
            }

            SceneManager.LoadScene(screenType.Name, LoadSceneMode.Additive);
            _currentScreen = FindObjectOfType<GameScreen>();
            _currentScreen.OnNavigateTo(context);
        }
    }
}

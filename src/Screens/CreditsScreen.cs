/*
 * Shows each credits page in turn, for 4 seconds or until a tap. It uncovers the screen, waits,
 * and then covers it again before hiding the page, and finally invokes the Action passed as
 * context, which ComicScreen supplies as its End.
 */
namespace RallaLia.DiceBreaker.Screens {
using System.Collections;
using System;

using UnityEngine;
using UnityEngine.EventSystems;

public class CreditsScreen : GameScreen, IPointerDownHandler
{
    public GameObject[] Credits;

    private bool _skip;

    /// <summary>
    /// Gets a value indicating whether this <see cref="RallaLia.DiceBreaker.Screens.CreditsScreen"/> should be kept in the
    /// navigation history
    /// </summary>
    public override bool AddMeToNavigationHistory { get { return false; } }

    public override void OnNavigateTo(object context)
    {
        for (int i = 0; i < Credits.Length; i++)
        {
            Credits[i].SetActive(false);
        }

        // The context is cast directly to Action, so a context of another type throws here.
        StartCoroutine(ShowCredits((Action)context));
    }

    private IEnumerator ShowCredits(Action callback)
    {
        for (int i = 0; i < Credits.Length; i++)
        {
            Credits[i].SetActive(true);

            ScreenTransitionManager.Instance.Uncover(null);

            float timer = 4;
            // The flag is reset for each page, so a tap shortens only the page currently shown.
            _skip = false;

            while (!_skip && timer > 0)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            bool covered = false;
            ScreenTransitionManager.Instance.Cover(() =>
            {
                covered = true;
            });

            // The page is swapped only after the cover transition reports completion.
            while (!covered)
            {
                yield return null;
            }

            Credits[i].SetActive(false);
        }

        callback();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        _skip = true;
    }
}
}

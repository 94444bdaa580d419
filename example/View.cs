/*
 * Turns the loaded scenes into text lines, each keyed by the component or object it describes, and
 * compares two such lists. Take walks every object in scene order and skips the inactive ones and
 * those hidden by a finished Hide animation. It gives each component at most one line, from the
 * first kind it matches. Changes matches lines by key, so an edited line reappears with + and only
 * a vanished key gives a - line. Find resolves the same names and [n] indexes that Take prints, so
 * printed names can be typed back as addresses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RallaLia.DiceBreaker;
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
    /// What the player would see, one line per thing: the screen, the active labels with their
    /// text, the buttons and other controls, the pictures shown, the dice, the carousels' selection,
    /// the judgment clock's hand and sections, the targets that take taps or swipes (a rocket with
    /// how far it has come, the beams with where they meet), and the marks (a lock, a glow, a
    /// powerup, a shield, a level-up, a fireball, a boss's digit, a fighter's wear). What an
    /// animation has hidden is left out. An object is named as in the scene, "(Clone)" left out,
    /// with [n] (0-based, in scene order) when several share the name; commands address objects
    /// the same way.
    /// </summary>
    public class View
    {
        /// <summary>
        /// Lines in the order Take found them; the key is the component or object, so Changes can
        /// match a line across snapshots even when its text differs.
        /// </summary>
        private readonly List<KeyValuePair<object, string>> _lines = new List<KeyValuePair<object, string>>();
        private readonly string _screen;

        private View(string screen)
        {
            _screen = screen;
        }

        public static View Take()
        {
            GameScreen screen = Object.FindObjectOfType<GameScreen>();
            ScreenTransitionManager transitions = Object.FindObjectOfType<ScreenTransitionManager>();
            // During a screen transition its phase, in lower case, is appended to the screen line,
            // so the screen line changes when a transition starts and when it ends.
            string phase = transitions && transitions.Phase != TransitionPhase.Uncovered ? " (" + transitions.Phase.ToString().ToLower() + ")" : "";
            View view = new View(screen ? "screen " + Name(screen.gameObject) + phase : "screen none");

            List<GameObject> objects = All().ToList();
            // Grouping all objects, inactive ones included, decides which names get an [n];
            // counting inactive objects keeps an object's index steady when another object of the
            // same name hides, and matches how Find counts.
            Dictionary<string, List<GameObject>> byName = objects.GroupBy(Name).ToDictionary(g => g.Key, g => g.ToList());
            foreach (GameObject go in objects.Where(g => g.activeInHierarchy && !AnimatedAway(g.transform)))
            {
                string name = Display(go, byName);
                // Each component gets at most one line, from the first test it passes; an object
                // can still give several lines, one per matching component.
                foreach (Component c in go.GetComponents<Component>())
                {
                    Text text = c as Text;
                    Selectable control = c as Selectable;
                    // A picture needs an enabled Image or SpriteRenderer with a sprite; a disabled
                    // one or one without a sprite gives no picture line.
                    Sprite picture = c is Image && ((Image)c).enabled ? ((Image)c).sprite : c is SpriteRenderer && ((SpriteRenderer)c).enabled ? ((SpriteRenderer)c).sprite : null;
                    // Empty labels are skipped, so text that is cleared shows as a removed line in
                    // Changes.
                    if (text && text.enabled && !string.IsNullOrEmpty(text.text))
                    {
                        view.Add(c, "label " + name + ": " + text.text.Replace("\n", " "));
                    }
                    else if (control && control.enabled)
                    {
                        view.Add(c, Control(control, name));
                    }
                    else if (picture)
                    {
                        view.Add(c, "picture " + name + ": " + picture.name);
                    }
                    else if (c is DraggableItem)
                    {
                        // The parent is the slot and its parent the row, so the line reads like
                        // "die Bag/Slots0/DraggableItem: " followed by the item's type and level.
                        Transform slot = go.transform.parent;
                        view.Add(c, "die " + Name(slot.parent.gameObject) + "/" + Name(slot.gameObject) + "/" + Name(go) + ": "
                            + ((DraggableItem)c).Item.Type + " " + ((DraggableItem)c).Item.Level);
                    }
                    else if (c is Dice3d)
                    {
                        // A die inside a DiceWidget is named after the widget; the face shown is
                        // the enum's int plus one, so value 0 shows as 1.
                        GameObject owner = go.transform.parent.GetComponent<DiceWidget>() ? go.transform.parent.gameObject : go;
                        view.Add(c, "die " + Display(owner, byName) + ": " + ((int)((Dice3d)c).Value + 1));
                    }
                    else if (c is ClockHand)
                    {
                        view.Add(c, "hand " + name + ": " + Degrees(((ClockHand)c).Position));
                    }
                    else if (c is ClockSection && ((ClockSection)c).Width > 0f)
                    {
                        ClockSection section = (ClockSection)c;
                        // A section spans Width centred on Position, and its bonus band lies at
                        // the end or the start. Position 90, Width 40, BonusWidth 10 with
                        // BonusAtEnd gives "70°-110°, bonus 100°-110°".
                        float start = section.Position - section.Width / 2f, end = section.Position + section.Width / 2f;
                        view.Add(c, "section " + name + ": " + Degrees(start) + "-" + Degrees(end) + ", bonus "
                            + (section.BonusAtEnd ? Degrees(end - section.BonusWidth) + "-" + Degrees(end) : Degrees(start) + "-" + Degrees(start + section.BonusWidth)));
                    }
                    else if (c is ShieldEffect || c is LevelUpEffect || c is Fireball)
                    {
                        view.Add(c, "mark " + name);
                    }
                    else if (c is PowerupIcon)
                    {
                        view.Add(c, "mark " + Name(go.transform.parent.gameObject) + "/" + Name(go));
                    }
                    else if (c is HitTarget && ((HitTarget)c).IsEnabled || c is ProxyHitTarget || c is FireballsAttack || c is SwipeSumo && go.GetComponent<Collider2D>().enabled)
                    {
                        view.Add(c, "target " + name);
                    }
                    else if (c is Rocket && go.GetComponent<Collider2D>().enabled)
                    {
                        Rocket rocket = (Rocket)c;
                        // Progress is where the shaker's intensity lies between the start and end
                        // intensities: start 0, end 2 and current 0.5 give 25%; InverseLerp clamps
                        // the result, so the value stays between 0% and 100%.
                        view.Add(c, "target " + name + ": " + (100f * Mathf.InverseLerp(rocket.RocketShakeStartIntensity, rocket.RocketShakeEndIntensity, rocket.RocketShaker.Intensity)).ToString("0") + "% of the way");
                    }
                    else if (c is MegaBlastAttack && go.GetComponent<Collider2D>().enabled)
                    {
                        view.Add(c, "target " + name + ": beams meet at " + go.GetComponent<Animator>().GetFloat("Blend").ToString("0.00"));
                    }
                    else if (c is MeshRenderer && ((MeshRenderer)c).enabled && !go.GetComponent<ClockSection>())
                    {
                        view.Add(c, "mark " + name);
                    }
                    else if (c is ItemsCarusel && ((ItemsCarusel)c).SelectedItem)
                    {
                        ItemsCarusel carusel = (ItemsCarusel)c;
                        // The selected item's 1-based place among the carousel's children:
                        // SelectedIndex 0 with 3 children reads "1 of 3".
                        view.Add(c, "carousel " + name + ": " + Display(carusel.SelectedItem.gameObject, byName)
                            + " (" + (carusel.SelectedIndex + 1) + " of " + go.transform.childCount + ")");
                    }
                }
                // Childless objects whose names are in Filler.Marks, action banners among them,
                // show as marks keyed by the object itself, apart from its components' lines.
                if (go.transform.childCount == 0 && Filler.Marks.Contains(go.name))
                {
                    view.Add(go, "mark " + name);
                }
            }
            return view;
        }

        /// <summary>
        /// An object its own or a parent's animation has hidden: the Animator has played "Hide"
        /// to its end.
        /// </summary>
        private static bool AnimatedAway(Transform t)
        {
            // Walks up to the root, so a parent's finished Hide also hides everything below it; a
            // normalizedTime of 1 or more means the state has played through.
            for (; t != null; t = t.parent)
            {
                Animator animator = t.GetComponent<Animator>();
                if (animator && animator.GetCurrentAnimatorStateInfo(0).IsName("Hide") && animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
                {
                    return true;
                }
            }
            return false;
        }

        private static string Degrees(float angle)
        {
            // Rounded to whole degrees: 89.6 shows as 90°.
            return angle.ToString("0") + "°";
        }

        private static string Control(Selectable control, string name)
        {
            // A non-interactable control gets "(disabled)" appended, so a change in interactable
            // shows as a changed line.
            string disabled = control.interactable ? "" : " (disabled)";
            if (control is Slider)
            {
                // "0.###" keeps up to three decimals and drops trailing zeros: 0.150 shows as 0.15
                // and 1 shows as 1.
                return "slider " + name + ": " + ((Slider)control).value.ToString("0.###") + disabled;
            }
            if (control is Toggle)
            {
                return "toggle " + name + ": " + (((Toggle)control).isOn ? "on" : "off") + disabled;
            }
            if (control is Dropdown)
            {
                Dropdown dropdown = (Dropdown)control;
                // A value past the last option is shown as its number instead of being used as an
                // index.
                return "dropdown " + name + ": " + (dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : dropdown.value.ToString()) + disabled;
            }
            return "button " + name + disabled;
        }

        private void Add(object key, string line)
        {
            _lines.Add(new KeyValuePair<object, string>(key, line));
        }

        public override string ToString()
        {
            var text = new StringBuilder(_screen).AppendLine();
            foreach (KeyValuePair<object, string> line in _lines)
            {
                text.AppendLine(line.Value);
            }
            return text.ToString();
        }

        /// <summary>
        /// The lines that appeared or changed ("+ ") and those gone ("- "); after a change of
        /// screen the new screen is named, and what went with the old one is left out.
        /// </summary>
        public string Changes(View before)
        {
            var text = new StringBuilder();
            // After a change of screen, the new screen line heads the output.
            bool newScreen = _screen != before._screen;
            if (newScreen)
            {
                text.AppendLine(_screen);
            }
            var old = before._lines.GroupBy(l => l.Key).ToDictionary(g => g.Key, g => g.First().Value);
            var now = new HashSet<object>(_lines.Select(l => l.Key));
            foreach (KeyValuePair<object, string> line in _lines)
            {
                string was;
                // A line gets + when its key is new or its text differs; an edited line shows only
                // its new text, with no - line for the old one.
                if (!old.TryGetValue(line.Key, out was) || was != line.Value)
                {
                    text.Append("+ ").AppendLine(line.Value);
                }
            }
            foreach (KeyValuePair<object, string> line in before._lines)
            {
                // A vanished key gets -, except after a change of screen when its object has been
                // destroyed; the cast makes == null true for destroyed Unity objects, so the old
                // screen's lines are dropped.
                if (!now.Contains(line.Key) && !(newScreen && (Object)line.Key == null))
                {
                    text.Append("- ").AppendLine(line.Value);
                }
            }
            return text.Length > 0 ? text.ToString() : "(no change)\n";
        }

        /// <summary>
        /// Every object of the loaded scenes, in scene order.
        /// </summary>
        public static IEnumerable<GameObject> All()
        {
            // Scenes go by load index and each root subtree depth-first, inactive objects
            // included; this order gives [n] its meaning.
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                foreach (GameObject root in SceneManager.GetSceneAt(i).GetRootGameObjects())
                {
                    foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
                    {
                        yield return t.gameObject;
                    }
                }
            }
        }

        public static string Name(GameObject go)
        {
            // Instantiated copies get "(Clone)" in their names; removing it lets a copy be
            // addressed by the name it was built under.
            return go.name.Replace("(Clone)", "");
        }

        private static string Display(GameObject go, Dictionary<string, List<GameObject>> byName)
        {
            List<GameObject> same = byName[Name(go)];
            // The index counts every object with that name, inactive ones included, in the same
            // order Find uses.
            return same.Count > 1 ? Name(go) + "[" + same.IndexOf(go) + "]" : Name(go);
        }

        /// <summary>
        /// The object at the address: a name or a path of names ("Bag/Slots0"), with [n] for the
        /// n-th of those that match; without it, the last active one (the topmost dialog's button).
        /// </summary>
        public static GameObject Find(string address)
        {
            int index = -1;
            int bracket = address.IndexOf('[');
            // A trailing [n] is split off only when "[" is not the first character and the part
            // inside parses as an int: "Slots0[2]" gives index 2, while "[2]" stays a plain name.
            if (bracket > 0 && address.EndsWith("]") && int.TryParse(address.Substring(bracket + 1, address.Length - bracket - 2), out index))
            {
                address = address.Substring(0, bracket);
            }
            string[] path = address.Split('/');
            List<GameObject> found = All().Where(go => Matches(go.transform, path)).ToList();
            if (index >= 0)
            {
                // With an index, inactive matches count and an index past the end gives null;
                // without one, the last active match wins.
                return index < found.Count ? found[index] : null;
            }
            return found.LastOrDefault(go => go.activeInHierarchy);
        }

        private static bool Matches(Transform t, string[] path)
        {
            // The path is compared from its last name up through the parents, so it only has to
            // end at the object: Bag/Slots0 matches a Slots0 whose parent is Bag, at any depth.
            for (int i = path.Length - 1; i >= 0; i--, t = t.parent)
            {
                if (t == null || Name(t.gameObject) != path[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}

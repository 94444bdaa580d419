using RallaLia.DiceBreaker.Core;

namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// The player's rolled dice; a tap on a die reports it through its widget's OnClick.
    /// </summary>
    public class DiceThrowResults : VisualElement
    {
        public DiceWidget[] DiceWidgets;

        public override bool StartAsDeactivated
        {
            get
            {
                return true;
            }
        }

        public void Show(DiceRoll[] results)
        {
            Show();
            for (int i = 0; i < DiceWidgets.Length; i++)
            {
                DiceWidgets[i].Show(results[i]);
            }
        }
    }
}

using System.Collections.Generic;

namespace RallaLia.DiceBreaker.Core.Presistance
{
  /// <summary>
  /// The saved part of the player. A new one is an empty new game; Player fills in the GUID.
  /// </summary>
  public class PresistantPlayerData
  {
    public string GUID;
    public int Cash;
    public long Experience;
    public EquipmentItem[] Equipment = new EquipmentItem[Player.EQUIPMENT_SLOTS];
    public EquipmentItem[] Bag = new EquipmentItem[Player.BAG_SLOTS];
    public List<DiceBoxSize> Boxes = new List<DiceBoxSize>();
  }
}

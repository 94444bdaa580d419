using SimpleMessageSystem;

namespace RallaLia.DiceBreaker.Core
{
  /// <summary>
  /// NotifyOnModifire: a modifier from this item type has just been put on a side.
  /// </summary>
  public class ItemTypeMessage : Message
  {
    public ItemType value;


    public ItemTypeMessage(ItemType value) : base(MessageType.NotifyOnModifire)
    {
      this.value = value;
    }
  }
}

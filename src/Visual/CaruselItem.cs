namespace RallaLia.DiceBreaker.Visual
{
    /// <summary>
    /// A slot of an ItemsCarusel that is its own item; ItemName tells the screen which one it is
    /// ("small_box", "large_box", "mega_box" in the shop).
    /// </summary>
    public class CaruselItem : BaseCaruselItemSlot<CaruselItem>
    {
        public string ItemName;
    }
}

namespace RallaLia.DiceBreaker.Comics
{
    /// <summary>
    /// A speaker says a message in a balloon (script: Say 0 Name: message), then the player waits
    /// for a tap.
    /// </summary>
    public class SayCommand : ICommand
    {
        public int BalloonType;
        public string Name;
        public string Message;

        public SayCommand(int balloonType, string name, string message)
        {
            BalloonType = balloonType;
            Name = name;
            Message = message;
        }

        public void Execute(IComicPlayer player)
        {
            player.Say(Name, Message, BalloonType);
        }
    }
}

namespace SimpleMessageSystem
{
    /// <summary>
    /// A message without payload; subclasses carry one.
    /// </summary>
    public class Message
    {
        public MessageType Type;

        public Message(MessageType type)
        {
            Type = type;
        }
    }
}

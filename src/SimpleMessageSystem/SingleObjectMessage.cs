namespace SimpleMessageSystem
{
    /// <summary>
    /// A message carrying one object of any type.
    /// </summary>
    public class SingleObjectMessage : Message
    {
        private object _value;

        public SingleObjectMessage(MessageType type, object value) : base(type)
        {
            _value = value;
        }

        /// <summary>
        /// The payload as T, or the default of T when it is not a T.
        /// </summary>
        public T GetValueAs<T>()
        {
            return _value is T ? (T)_value : default(T);
        }
    }
}

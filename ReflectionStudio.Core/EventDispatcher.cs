using System;

namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType
    {
        Begin,
        Finish
    }

    /// <summary>
    /// Hands the status that the screens raise to the start, which shows it.
    /// </summary>
    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        public event Action<string, StatusEventType> StatusChanged;

        public void RaiseStatus(string message, StatusEventType type)
        {
            if (this.StatusChanged != null)
            {
                this.StatusChanged(message, type);
            }
        }
    }
}

using System;
using System.Windows;
using System.Windows.Input;
using ReflectionStudio.Core.Events;

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>
    /// Shows the wait cursor on the element and raises the message as a status while its using block runs.
    /// </summary>
    public class LongOperation : IDisposable
    {
        private FrameworkElement element;
        private Cursor cursor;

        public LongOperation(FrameworkElement element, string message)
        {
            this.element = element;
            this.cursor = element.Cursor;
            element.Cursor = Cursors.Wait;
            EventDispatcher.Instance.RaiseStatus(message, StatusEventType.Begin);
        }

        public void Dispose()
        {
            this.element.Cursor = this.cursor;
        }
    }
}

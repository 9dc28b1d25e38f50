using System.Collections.Generic;
using System.Windows.Controls;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>
    /// Base of every report screen: the shell sets it up with its parameters and shows it under its Title.
    /// </summary>
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        /// <summary>
        /// Receives the shell's parameters; the screens read what they need of them.
        /// </summary>
        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}

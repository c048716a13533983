using System;
using System.ComponentModel;

namespace SymeMex.Models
{
    /// <summary>
    /// Base of every view model: change notification for bindings, and the delegate-property
    /// events that screens attach to.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Runs on the calling thread; callers that need the UI thread go through DispatchAdapter
        /// themselves. A handler nobody attached is skipped.
        /// </summary>
        protected void RaiseEvent(EventHandler handler)
        {
            handler?.Invoke(this, EventArgs.Empty);
        }
    }
}

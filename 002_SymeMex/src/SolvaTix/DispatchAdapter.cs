namespace SolvaTix
{
    using System.Windows;
    using System.Windows.Threading;

    /// <summary>
    /// Dispatcher to the main thread.
    /// </summary>
    public class DispatchAdapter
    {
        /// <summary>
        /// Creates a new instance of the <see cref="DispatchAdapter"/> class.
        /// </summary>
        public DispatchAdapter()
        {
        }

        /// <summary>
        /// Invokes the given action on the main thread.
        /// </summary>
        /// <param name="action">
        /// The action.
        /// </param>
        public static void Invoke(System.Action action)
        {
            // Invoke blocks the caller until the action has run on the UI thread. Calling it with
            // no running Application throws, because Application.Current is null.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, action);
        }
    }
}

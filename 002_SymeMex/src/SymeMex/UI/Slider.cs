/*
 * Slider that adds TouchDown and TouchUp events. A renderer calls the settable TouchDownEvent and
 * TouchUpEvent delegates, which raise the events with this slider as sender, whatever sender the
 * caller passed.
 */
namespace SymeMex.UI
{
    public class Slider : Xamarin.Forms.Slider
    {

        public event System.EventHandler TouchDown;

        public event System.EventHandler TouchUp;

        public System.EventHandler TouchDownEvent { get; set; }

        public System.EventHandler TouchUpEvent { get; set; }

        public Slider()
        {
            TouchDownEvent = (a, b) => TouchDown?.Invoke(this, System.EventArgs.Empty);
            TouchUpEvent = (a, b) => TouchUp?.Invoke(this, System.EventArgs.Empty);
        }
    }
}

using Android.Content;
using Android.Widget;
using Xamarin.Forms;

namespace SymeMex.UI
{
    public class SliderRenderer : Xamarin.Forms.Platform.Android.SliderRenderer
    {
        SeekBar hookedSeekBar;
        Slider formsSlider;

        public SliderRenderer(Context context) :
            base(context)
        {
        }

        /// <summary>
        /// Handlers are attached in OnLayout, which can run more than once, so they are added only
        /// once per SeekBar; each pass refreshes the slider they report to.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // Throws if the element is not a SymeMex.UI.Slider.
            formsSlider = (Slider)Element;

            if (Control != null && Control != hookedSeekBar)
            {
                var seekBar = Control;
                hookedSeekBar = seekBar;

                seekBar.StartTrackingTouch += (object sender, SeekBar.StartTrackingTouchEventArgs args) =>
                {
                    formsSlider.TouchDownEvent(this, System.EventArgs.Empty);
                };

                seekBar.StopTrackingTouch += (object sender, SeekBar.StopTrackingTouchEventArgs args) =>
                {
                    formsSlider.TouchUpEvent(this, System.EventArgs.Empty);
                };

                seekBar.ProgressChanged += (object sender, SeekBar.ProgressChangedEventArgs args) =>
                {
                    // Only user drags update the value, so setting Value in code does not loop
                    // back through here.
                    if (args.FromUser)
                    {
                        // Maps SeekBar progress 0..1000 onto Minimum..Maximum; e.g. Minimum 0,
                        // Maximum 10, progress 250 gives 2.5.
                        formsSlider.Value = formsSlider.Minimum + ((formsSlider.Maximum - formsSlider.Minimum) * args.Progress) / 1000.0;
                    }
                };
            }
        }
    }
}

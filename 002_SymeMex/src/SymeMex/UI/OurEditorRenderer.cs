/*
 * Gives Forms Editors drawn by this renderer a Done action on the soft keyboard.
 */
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SymeMex.UI
{
    public class OurEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            // Control is null until the native view exists.
            if (Control != null)
            {


                Control.ImeOptions = ImeAction.Done;


            }


        }


    }


}

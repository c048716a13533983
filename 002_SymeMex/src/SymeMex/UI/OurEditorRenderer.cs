using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using AEditor = Android.Widget.EditText;

namespace SymeMex.UI
{
    public class OurEditorRenderer : EditorRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {


                ((AEditor)Control).ImeOptions = ImeAction.Done;


            }


        }


    }


}

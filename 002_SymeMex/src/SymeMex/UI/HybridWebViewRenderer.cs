/*
 * Android renderer that backs the HybridWebView element with a native MyWebView. OnElementChanged
 * creates the native view once and attaches the web client, the chrome client and the "jsBridge"
 * and "Media" script interfaces. Bind then gives the element delegates for running script, loading
 * HTML and reloading, so requests made on the element reach the native control. Page script calls
 * back into the element through JSBridge. When the element has a Uri, that page is loaded once the
 * element is bound.
 */
using System;
using Android.Webkit;
using SymeMex.Platform.Controls.Droid;
using SolvaTix;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace SymeMex.UI
{
    public partial class HybridWebViewRenderer : ViewRenderer<HybridWebView, MyWebView> 
    {
        public override SizeRequest GetDesiredSize(int widthConstraint, int heightConstraint)
        {
            var size = base.GetDesiredSize(widthConstraint, heightConstraint);

            // Workaround for layout sometimes not requesting initial size properly
            size.Request = new Size(size.Request.Width, 0);

            return size;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<HybridWebView> e)
        {
            base.OnElementChanged(e);

            // The native view is built only while no control exists yet. A later element change
            // reuses the same MyWebView and its clients.
            if (Control == null && e.NewElement != null)
            {
                var ModWebView = new MyWebView(this);

                ModWebView.SetWebViewClient(new OurWebClient(this));
                ModWebView.SetWebChromeClient(new OurWebChromeClient());
                    

                // The script interfaces are added after this call because they are registered
                // through Control, which stays null until the native control is set.
                SetNativeControl(ModWebView);

                Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                Control.AddJavascriptInterface(new SymeMex.Platform.Controls.Droid.Media(this), "Media");

                // MatchParent in both directions makes the web view fill whatever space its parent
                // gives it.
                ModWebView.LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.MatchParent); 

                if (Control != null && e.NewElement.Uri != null)
                {
                    Control.LoadUrl(Element.Uri.AbsoluteUri);
                }
            }

            if (e.OldElement != null)
            {
                // Only "jsBridge" is removed when the element changes, and registered again for a
                // new element; "Media" stays registered on the same control.
                Control.RemoveJavascriptInterface("jsBridge");
                if (e.NewElement != null)
                    Control.AddJavascriptInterface(new JSBridge(this), "jsBridge");
                e.OldElement.Cleanup();
                Unbind(e.OldElement);
            }

            Bind();
        }

        void RunJavascriptEvent(object sender, RunJavascriptEventArgs runArgs)
        {
            RunJavascript(runArgs.Script, runArgs.Touched);
        }

        /// <summary>
        /// The script's result is discarded because no callback is passed. After that, MyWebView is
        /// told through ResetStartTimeAndTouched whether the script came from a touch.
        /// </summary>
        void RunJavascript(string script, bool bTouched)      
        {
            if (Control != null)
            {
                Control.EvaluateJavascript(script, null);
                Control.ResetStartTimeAndTouched(bTouched);
            }
            else
            {
                Logger.Info("Control is null: could not run javascript:" + script);
            }
        }

        void LoadUrl(Uri uri)
        {
            if (uri != null)
            {
                if (Control != null)
                    Control.LoadUrl(uri.AbsoluteUri);
            }
        }

        void LoadHtml(string html, string baseUrl)
        {
            Logger.Info("entered LoadHtml");
            if (Control != null)
            {
                Logger.Info("LoadHtml - Contol exists. html length is" + html.Length +" and baseurl = " + baseUrl);
                baseUrl = baseUrl ?? Uri.EscapeUriString("file://" + SolvaTix.Utils.Locator.Survey.Surveyfoldername + "/");

                if (!baseUrl.EndsWith("/"))
                {
                    baseUrl += "/";
                }

                Control.LoadDataWithBaseURL(baseUrl, html, "text/html", "UTF-8", null);
            }
        }
        void LoadHtmlEvent(object sender, HybridWebView.LoadHtmlEventArgs contentArgs)
        {
            Logger.Info("entered LoadHtmlEvent");
            LoadHtml(contentArgs.Html, contentArgs.BaseUri);
        }

        void ReloadEvent(object sender, EventArgs args)
        {
            Logger.Info("entered ReloadEvent");
            Control.Reload();
        }

        /// <summary>
        /// The delegates are assigned rather than added, so each element holds exactly one handler
        /// of each kind, pointing at this renderer.
        /// </summary>
        void Bind()
        {
            if (Element != null)
            {
                if (Element.Uri != null)
                {
                    LoadUrl(Element.Uri);
                }

                Element.RunJavaScriptRequested = RunJavascriptEvent;
                Element.LoadHtmlRequested = LoadHtmlEvent;
                Element.ReloadRequested = ReloadEvent;

                Logger.Info("Bound LoadHtmlEvent");
            }            
        }
     
  }
}

/*
 * An Android WebView subclass that applies a fixed set of settings on construction and reports
 * activity to the renderer's element. Touches, page loads and changes in the canvas clip bounds
 * between draws all call ResetStartTimeAndTouched. That method resets the element's start time
 * and, for touches and loads, also sets its Touched flag. The renderer link is set only by the
 * constructor that takes a HybridWebViewRenderer; with the other constructors it stays null and
 * the resets do nothing.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Webkit;
using SymeMex.UI;

namespace SymeMex
{
    public class MyWebView : WebView
    {
        #region HybridWebViewRenderer Stuff

        /// <summary>
        /// Null unless the renderer constructor was used, which is why every use of it is
        /// null-checked.
        /// </summary>
        private HybridWebViewRenderer _myRenderer;
        /// <summary>
        /// Clip rectangle seen on the previous draw. A page load sets it to null so that the first
        /// draw of the new page only records it and does not count as activity.
        /// </summary>
        private Android.Graphics.Rect LastClipBounds;

        public override bool OnTouchEvent(Android.Views.MotionEvent e)
        {
            // Asks parent views not to intercept the rest of this gesture, so that panning and
            // zooming stay inside the web view.
            this.RequestDisallowInterceptTouchEvent(true);
            ResetStartTimeAndTouched(true);
            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Passing null resets only the start time and leaves Touched as it was; OnDraw relies on
        /// this.
        /// </summary>
        public void ResetStartTimeAndTouched(bool? touched = null)
        {
            if (_myRenderer != null && _myRenderer.Element != null)
            {
                _myRenderer.Element.ResetStartTime();
                if (touched != null)
                    _myRenderer.Element.Touched = touched.Value;
            }
        }


        public MyWebView(Context context) : base(context)
        {
            Init();
        }

        public MyWebView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        /// <summary>
        /// Used when the runtime wraps an existing Java object, so Init is deliberately not run
        /// again.
        /// </summary>
        protected MyWebView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference,
            transfer)
        {
        }

        public MyWebView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        /// <summary>
        /// StartTime is set before Init and dereferences renderer.Element directly, so this
        /// constructor needs a renderer whose Element is already set.
        /// </summary>
        public MyWebView(HybridWebViewRenderer renderer) : base(renderer.Context)
        {
            _myRenderer = renderer;
            _myRenderer.Element.StartTime = DateTime.Now;
            Init();
        }

        private void Init()
        {
            Settings.JavaScriptEnabled = true;
            Settings.LoadsImagesAutomatically = true;
            Settings.DefaultTextEncodingName = "UTF-8";
            Settings.UseWideViewPort = false;
            Settings.SaveFormData = false;
            Settings.SavePassword = false;
            // Clears saved form data and credentials already in the shared WebView database, in
            // addition to turning off future saving above.
            Android.Webkit.WebViewDatabase.GetInstance(Context).ClearFormData();
            Android.Webkit.WebViewDatabase.GetInstance(Context).ClearUsernamePassword();
            Settings.AllowFileAccess = true;
            Settings.AllowContentAccess = true;
            //prevent back button
            ClearHistory();
            ClearFormData();
            ClearCache(true);
            ScrollBarStyle = ScrollbarStyles.OutsideOverlay;
            ScrollbarFadingEnabled = true;

            Settings.SetGeolocationEnabled(true);
            // Geolocation permission data is kept in the app's own data folder.
            Settings.SetGeolocationDatabasePath(AppData.DataFolder);

            Settings.JavaScriptCanOpenWindowsAutomatically = true;
            Settings.DatabaseEnabled = true;
            Settings.DomStorageEnabled = true;
            Settings.SetSupportZoom(true);
            Settings.BuiltInZoomControls = true;
            Settings.DisplayZoomControls = false;
            // KitKat and older get plugins and a software layer; newer versions draw with a
            // hardware layer.
            if ((int) Build.VERSION.SdkInt <= (int) global::Android.OS.BuildVersionCodes.Kitkat)
            {
                Logger.Info("Plugins ON");
                Settings.SetPluginState(WebSettings.PluginState.On);
                SetLayerType(LayerType.Software, null);
            }
            else
            {
                SetLayerType(LayerType.Hardware, null);
            }
        }

        public override void LoadUrl(string url)
        {
            // Routes every plain LoadUrl call through the overload below with touched set to true.
            LoadUrl(url, true);
        }

        public void LoadUrl(string url, bool bSetTouched)
        {
            // Keeps OnDraw running, which the clip-bound tracking depends on.
            SetWillNotDraw(false);
            ResetStartTimeAndTouched(bSetTouched);
            LastClipBounds = null;
            base.LoadUrl(url);
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            if (LastClipBounds != null)
            {
                // If the clip rectangle moves, for example from top 0 to top 200 between two
                // draws, the start time is reset without changing Touched, and the new rectangle
                // is stored for the next comparison.
                if (LastClipBounds.Top != canvas.ClipBounds.Top ||
                    LastClipBounds.Bottom != canvas.ClipBounds.Bottom ||
                    LastClipBounds.Left != canvas.ClipBounds.Left ||
                    LastClipBounds.Right != canvas.ClipBounds.Right)
                {
                    ResetStartTimeAndTouched();
                    LastClipBounds = canvas.ClipBounds;
                }
            }
            else
            {
                LastClipBounds = canvas.ClipBounds;
            }

            base.OnDraw(canvas);
        }

        #endregion
    }
}

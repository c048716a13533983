/*
 * Object that page script reaches as the "jsBridge" interface; it forwards calls from JavaScript
 * to the HybridWebView element.
 */
using System;
using Android.Runtime;
using Android.Webkit;
using Java.Interop;

namespace SymeMex.UI
{
    public class JSBridge : Java.Lang.Object
    {
        /// <summary>
        /// A weak reference keeps this Java-side object from keeping the renderer alive. Once the
        /// renderer is collected, calls are dropped.
        /// </summary>
        readonly WeakReference<HybridWebViewRenderer> hybridWebViewRenderer;

        public JSBridge(HybridWebViewRenderer hybridRenderer)
        {
            hybridWebViewRenderer = new WeakReference<HybridWebViewRenderer>(hybridRenderer);
        }

        /// <summary>
        /// Page script calls this as jsBridge.invokeAction(data), and the string is passed to the
        /// element unchanged.
        /// </summary>
        [JavascriptInterface]
        [Export("invokeAction")]
        public void InvokeAction(string data)
        {
            HybridWebViewRenderer hybridRenderer;
            if (hybridWebViewRenderer != null && hybridWebViewRenderer.TryGetTarget(out hybridRenderer))
            {
                hybridRenderer.Element.InvokeAction(data);
            }
        }
    }
}

/*
 * Wires the navigation bar's toolbar button to open the flyout drawer on root pages and to go back
 * elsewhere. The renderer finds the enclosing MasterDetailPage and locates the toolbar among its
 * own child views. When there is no master, it reads the toolbar from a private field of the base
 * renderer through reflection. It then attaches a MenuClickListener. The listener is detached and
 * reattached whenever the element changes or a layout pass reports a change, and detached on
 * dispose.
 */
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using AndroidX.DrawerLayout.Widget;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

namespace SymeMex.UI
{
    public class WELBENEXNavigationRenderer : NavigationPageRenderer
    {
        protected bool _disposed;
        protected Toolbar _toolbar;
        /// <summary>
        /// Looked up once in the static constructor and shared by all instances.
        /// </summary>
        static readonly FieldInfo ToolbarFieldInfo;

        static WELBENEXNavigationRenderer()
        {
            // Kinda ugly, but we need this _toolbar to re-enable the ActionBarDrawerToggle (the burger button)
            ToolbarFieldInfo = typeof(NavigationPageRenderer).GetField(
                "_toolbar", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            SetUpToolbarListener();
        }

        protected void SetUpToolbarListener()
        {
            // Get our Master
            var master = ((Element)Element).Parent;
            MasterDetailPage masterDetailPage = null;
            // Walks up the parent chain; the first MasterDetailPage found ends the search.
            while (master is not null)
            {
                if (master is MasterDetailPage page)
                {
                    masterDetailPage = page;
                    break;
                }

                master = master.Parent;
            }

            //masterDetailPage is null when accessing the calendar page from within the Register page.
            if (masterDetailPage == null)
            {
                // With no master there is no drawer, so the listener is built without one and
                // clicks only run the page action or go back.
                _toolbar = (Toolbar)ToolbarFieldInfo.GetValue(this);
                _toolbar.SetNavigationOnClickListener(new MenuClickListener(Element));
                return;
            }

            // If the master has no renderer yet, or a different kind, the listener is left unset;
            // a later layout change or element change runs this again.
            if (Xamarin.Forms.Platform.Android.Platform.GetRenderer(masterDetailPage) is not MasterDetailPageRenderer masterDetailPageRenderer)
                return;

            // MasterDetailPageRenderer derives from DrawerLayout, which the listener needs for
            // OpenDrawer.
            var layout = masterDetailPageRenderer as DrawerLayout;
            _toolbar = null;

            // Takes the first direct child that is a Toolbar. If there is none, _toolbar stays
            // null and nothing is attached.
            for (int index = 0; index < ChildCount; index++)
            {
                var child = GetChildAt(index);
                _toolbar = child as Toolbar;
                if (_toolbar is not null)
                    break;
            }

            if (_toolbar is not null)
            {
                _toolbar.SetNavigationOnClickListener(new MenuClickListener(Element, layout));
                // Forward accessibility context description to toolbar navigation button
                _toolbar.NavigationContentDescription = "Menu";
            }
        }

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);

            // Clears the previous listener before attaching one for the new element.
            RemoveToolbarInstance();
            SetUpToolbarListener();
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);

            // If the new layout does not have the toolbar in it fix it.
            if (changed)
            {
                // A changed layout may have replaced the toolbar view, so the listener is set
                // again.
                RemoveToolbarInstance();
                SetUpToolbarListener();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The flag limits the cleanup to one run even if Dispose is called again.
            if (disposing && !_disposed)
            {
                _disposed = true;
                RemoveToolbarInstance();
            }

            base.Dispose(disposing);
        }

        private void RemoveToolbarInstance()
        {
            if (_toolbar is null)
                return;
            _toolbar.SetNavigationOnClickListener(null);
            _toolbar = null;
        }
    }

    /// <summary>
    /// Derives from Java.Lang.Object so Android can call it as a native click listener.
    /// </summary>
    public class MenuClickListener : Java.Lang.Object, View.IOnClickListener
    {
        private readonly NavigationPage navigationPage;
        private DrawerLayout layout;

        public MenuClickListener(NavigationPage navigationPage, DrawerLayout layout)
        {
            this.navigationPage = navigationPage;
            this.layout = layout;
        }

        public MenuClickListener(NavigationPage navigationPage)
        {
            this.navigationPage = navigationPage;
            this.layout = null;
        }

        /// <summary>
        /// Example: on a root page with a drawer, the drawer slides out from the left. With three
        /// pages stacked, the top Base page's action runs if the page enables the override, and
        /// otherwise the page is popped. Past the root, a top page that is not a Base is left as
        /// is.
        /// </summary>
        public void OnClick(View v)
        {
            var currentPage = navigationPage.CurrentPage as Base;

            // The drawer opens only on the root page; elsewhere the page action runs or the page
            // is popped.
            if (layout is not null && navigationPage.Navigation.NavigationStack.Count <= 1)
                layout.OpenDrawer((int)GravityFlags.Left);
            else if (currentPage is not null)
            {
                if (currentPage.EnableBackButtonOverride && currentPage.CustomBackButtonAction is not null)
                {
                    currentPage.CustomBackButtonAction?.Invoke();
                }
                else
                {
                    // The task is discarded, so the click returns before the pop finishes.
                    _ = navigationPage?.PopAsync();
                }
            }
        }
    }
}

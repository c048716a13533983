/*
 * Exposes a COM-visible object whose public methods each pass straight through to the
 * HybridWebView given to the constructor. Script in the hosted page can use it to report media
 * clicks, cancel confirmation, page turns, transfer actions, key presses and quota events.
 * AutoDual gives the class a dual interface, so its members can be called by name.
 */
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace SymeMex.UI
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    [ComVisibleAttribute(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class ScriptHelper
    {
        private HybridWebView webview;

        public ScriptHelper(HybridWebView w)
        {
            webview = w;
        }

        public void MediaClick(string id)
        {
            webview.Click(id);
        }

        public void ConfirmCancel ()
        {
            webview.ConfirmCancel();
        }

        public void PageTurn(int pageNum, int totalPages)
        {
            webview.PageTurn(pageNum, totalPages);
        }

        public string TransferAction(string msfName)
        {
            // The second argument is always an empty string, and the web view's result is returned
            // to the calling script.
            return webview.TransferAction(msfName, "");
        }

        public void KeyPress()
        {
            // Every key press passes true, marking the page as touched while resetting its start
            // time.
            webview.ResetStartTimeAndTouched(true);            
        }

        /*
         * Functions for Quota management
         */
        public void GetQuotas(string surveyId)
        {
            webview.GetQuotas(surveyId);
        }

        public void QuotaFull(string quotaId)
        {
            webview.QuotaFull(quotaId);
        }

        public void AllQuotasFull()
        {
            webview.AllQuotasFull();
        }

        public void ExportQuotas(string quotas)
        {
            webview.ExportQuotas(quotas);
        }
    }
}

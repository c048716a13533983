/*
 * Shows Windows Forms save-file dialogs owned by the WPF main window and returns the chosen path.
 * Each method wraps the main window's native handle in OldWindow so the dialog opens modal to it.
 * Each returns false with an empty path when the user cancels or the name is blank.
 */
using SymeMex;
using System;
using System.IO.Compression;
using System.Windows;

namespace SymeMex
{
    /// <summary>
    /// Asks the user where to write the statistics HTML file, offering a timestamped default name
    /// of the form SymeMexStatistics.yyyyMMddHHmmss.html.
    /// </summary>
    public class SaveToLocation: ISaveToLocation
    {
        
        /// <summary>
        /// The default name holds the local time as 14 digits (year through second), so names from
        /// separate saves differ unless made within the same second.
        /// </summary>
        public bool GetStatsFileLocation(out string strLocation)
        {
            
            strLocation = string.Empty;
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.Filter = "html files (*.html)|*.html|All files (*.*)|*.*";
            // FilterIndex is one-based, so 1 selects the html filter.
            dlg.FilterIndex = 1;
            // Puts the process's current directory back after the dialog changes folders.
            dlg.RestoreDirectory = true;
            dlg.FileName = "SymeMexStatistics." + DateTime.Now.ToString("yyyyMMddHHmmss") + ".html";
            // Requires the main window to have a native source, that is, to have been shown;
            // otherwise parentWindow is null.
            var parentWindow = PresentationSource.FromVisual(Application.Current.MainWindow) as System.Windows.Interop.HwndSource;
            var res = dlg.ShowDialog(new OldWindow(parentWindow.Handle));

            if (System.Windows.Forms.DialogResult.OK != res)
            {
                return false;
            }
            strLocation = dlg.FileName;

            return !string.IsNullOrWhiteSpace(strLocation);
        }

        /// <summary>
        /// The same dialog for any file, with no type or default name.
        /// </summary>
        public bool GetSaveLocation(out string strLocation)
        {
            strLocation = string.Empty;
            System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();
            dlg.RestoreDirectory = true;
            var parentWindow = PresentationSource.FromVisual(Application.Current.MainWindow) as System.Windows.Interop.HwndSource;
            if (System.Windows.Forms.DialogResult.OK != dlg.ShowDialog(new OldWindow(parentWindow.Handle)))
            {
                return false;
            }
            strLocation = dlg.FileName;

            return !string.IsNullOrWhiteSpace(strLocation);
        }
        /// <summary>
        /// Minimal adapter that exposes a WPF window handle to Windows Forms through an explicit
        /// IWin32Window implementation.
        /// </summary>
        private class OldWindow : System.Windows.Forms.IWin32Window
        {
            IntPtr _handle;

            public OldWindow(IntPtr handle)
            {
                _handle = handle;
            }

            #region IWin32Window Members

            IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                get { return _handle; }
            }


            #endregion

        }
    }
}

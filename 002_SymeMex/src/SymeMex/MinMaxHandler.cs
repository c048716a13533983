namespace SymeMex
{
	using System;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Windows;
	using System.Windows.Interop;
	using WinForms = System.Windows.Forms;

	/// <summary>
	/// Class to help windows more nicely snap to full screen
	/// </summary>
	public class MinMaxHandler
	{
		/// <summary>
		/// Gets or sets a value indicating whether built-in windows TaskBar support should be disabled. You should use
		/// this if you are using "KioskMode"
		/// </summary>
		public static bool KioskMode { get; set; } = false;

		/// <summary>
		/// Fix WPF issue with maximizing a borderless window. We are handling an unmanaged method here.
		/// </summary>
		/// <param name="sender"> Sending window </param>
		/// <param name="e"> Event args </param>
		public static void win_SourceInitialized(object sender, EventArgs e)
		{
			HwndSource hwndSource = HwndSource.FromHwnd(new WindowInteropHelper((Window)sender).Handle);
			// No source exists before the handle is created, so no hook is added.
			if (hwndSource == null)
			{
				return;
			}

			hwndSource.AddHook(new HwndSourceHook(WindowProc));
		}

		/// <summary>
		/// Raises an event to let windows know how to maximize this window
		/// </summary>
		/// <param name="hwnd"> Handle a message is for </param>
		/// <param name="msg"> Message identifier </param>
		/// <param name="wParam"> Event param </param>
		/// <param name="lParam"> Message parameter </param>
		/// <param name="handled"> Whether or not to handle this event </param>
		/// <returns>Success code</returns>
		public static IntPtr WindowProc(
		  IntPtr hwnd,
		  int msg,
		  IntPtr wParam,
		  IntPtr lParam,
		  ref bool handled)
		{
			switch (msg)
			{
				// 0x0024 is WM_GETMINMAXINFO; every other message is left unhandled for WPF.
				case 0x0024:
					WmGetMinMaxInfo(hwnd, lParam);
					handled = true;
					break;
			}

			return (IntPtr)0;
		}

		/// <summary>
		/// Raises an event to let windows know how to maximize this window
		/// </summary>
		/// <param name="hwnd"> Handle a message is for </param>
		/// <param name="lParam"> Pointer to the min/max information </param>
		public static void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
		{
			// The structure is copied out of unmanaged memory, edited, then written back, so
			// changes take effect only after the final copy.
			MINMAXINFO mmi = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));

			// Adjust the maximized size and position to fit the work area of the correct monitor
			WinForms.Screen currentScreen = WinForms.Screen.FromHandle(hwnd);
			Rectangle monitorBounds = currentScreen.Bounds;
			// In kiosk mode the values Windows proposed are kept, so the maximised window covers
			// the whole monitor including the taskbar.
			if (!KioskMode)
			{
				Rectangle workingArea = currentScreen.WorkingArea;
				// Position is relative to the monitor's own origin, not the virtual desktop; a
				// taskbar docked left at 40 pixels gives x 40.
				mmi.ptMaxPosition.x = Math.Abs(workingArea.Left - monitorBounds.Left);
				mmi.ptMaxPosition.y = Math.Abs(workingArea.Top - monitorBounds.Top);
				// Size is the working area only, so a 1080-pixel-high screen with a 40-pixel
				// taskbar maximises to 1040.
				mmi.ptMaxSize.x = Math.Abs(workingArea.Right - workingArea.Left);
				mmi.ptMaxSize.y = Math.Abs(workingArea.Bottom - workingArea.Top);
			}

			Marshal.StructureToPtr(mmi, lParam, true);
		}
	}
}

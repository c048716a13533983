/*
 * Answers device queries on Windows. The type is always WPF, and the name and OS string come from
 * Environment. The data folder is built from the shared documents path in the registry, and the OS
 * number is a small code derived from the platform and version. The screen width is measured once
 * from the monitor holding the main window and cached in a field for later calls.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using Microsoft.Win32;

namespace SymeMex.Platform.Windows
{
    public class Device : IDevice
    {
        /// <summary>
        /// Returns the type of device (Android or Windows WPF).
        /// </summary>
        /// <returns>Device type.</returns>
        public DeviceType GetDeviceType()
        {
            return DeviceType.WPF;
        }

        /// <summary>
        /// Returns the devices name.
        /// </summary>
        ///<returns>Device name.</returns>
        public string GetDeviceName()
        {
            return (Environment.MachineName);
        }
        /// <summary>
        /// Returns the data folder
        /// </summary>
        /// <returns></returns>
        public string DataFolder()
        {
            string strFolder = string.Empty;
            // Registry.GetValue returns null when the key is missing and the empty default when
            // the value is missing. Both cases end as an empty result.
            var regValue = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "Common Documents", "");

            if (regValue != null)
            {
                strFolder = regValue.ToString();
            } 

            if (!string.IsNullOrWhiteSpace(strFolder))
            {
                // Only a non-blank base gets the branding folder and Data appended, so callers
                // receive an empty string rather than a relative path when the registry gives
                // nothing.
                strFolder = System.IO.Path.Combine(strFolder, AppData.Branding.ApplicationDataFolderName, "Data");
            }

            return strFolder;
        }

	    /// <summary>
        /// Returns the device operating system name, machine and service pack.
        /// </summary>
        /// <returns>OS version.</returns>
        public string GetOSVersionName()
        {
            return (Environment.OSVersion.VersionString);
        }

        /// <summary>
        /// Returns the devices operating system number.
        /// </summary>
        /// <returns>Operating system number.</returns>
        public int GetOSVersionNumber()
        {
            
                // Maps the platform and version to one number: for example, Win32NT 6.1 gives 7
                // and 5.0 gives 2000. Any combination not listed returns 0.
                OperatingSystem psOperatingSystem = Environment.OSVersion;

                // Include major & minor version numbers to distinguish between OS's with the same platform
                Version version = psOperatingSystem.Version;
                int iOSVersionNumber = 0;

                if (psOperatingSystem.Platform == PlatformID.Win32Windows)
                {
                    // On the Win32Windows platform only the minor version matters: minors 0, 10
                    // and 90 give 95, 98 and 99.
                    switch (version.Minor)
                    {
                        case 0:
                            iOSVersionNumber = 95;
                            break;

                        case 10:
                            iOSVersionNumber = 98;
                            break;

                        case 90:
                            iOSVersionNumber = 99;
                            break;
                    }
                }

                else if (psOperatingSystem.Platform == PlatformID.Win32NT)
                {
                    switch (version.Major)
                    {
                        case 3:
                            iOSVersionNumber = 3;
                            break;

                        case 4:
                            iOSVersionNumber = 4;
                            break;

                        // Major 5 splits on the minor number: minor 0 gives 2000 and any other
                        // minor gives 5.
                        case 5:
                            if (version.Minor == 0) { iOSVersionNumber = 2000; }
                            else { iOSVersionNumber = 5; }
                            break;

                        case 6:
                            // Minor 2 and every higher minor both give 8.
                            if (version.Minor == 0) { iOSVersionNumber = 6; }
                            else if (version.Minor == 1) { iOSVersionNumber = 7; }
                            else if (version.Minor == 2) { iOSVersionNumber = 8; }
                            else { iOSVersionNumber = 8; }

                            break;

                        // Major 10 gives 10 whatever the minor. Majors not listed here stay 0.
                        case 10:
                            iOSVersionNumber = 10;
                            break;
                    }
                }

                return iOSVersionNumber;
        }

        /// <summary>
        /// int.MinValue marks the width as not yet measured. Once set, it is never measured again,
        /// so later monitor or window changes are not seen.
        /// </summary>
        protected int deviceWidth = int.MinValue;
        /// <summary>
        /// Gets the Width accessible to your app on the device.
        /// For Windows this is the width of the app screen.
        /// </summary>
        /// <returns>Device Width.</returns>
        public int GetDeviceWidth()
        {
            if (deviceWidth == int.MinValue)
            {
                // Measures the working area, which excludes the taskbar, of the screen currently
                // showing the main window.
                SolvaTix.DispatchAdapter.Invoke(() =>
                {
                    var interopHelper = new WindowInteropHelper(Application.Current.MainWindow);
                    var Monitor = System.Windows.Forms.Screen.FromHandle(interopHelper.Handle);
                    deviceWidth = Monitor.WorkingArea.Width;
                });
            }

            return deviceWidth;
        }
    }
}

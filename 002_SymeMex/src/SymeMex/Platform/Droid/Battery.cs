/*
 * Reads battery charge, charging state, plug source and power-saving mode on Android for the
 * IBattery contract. Charge, Status and PowerSource each fetch the last battery-changed broadcast
 * afresh on every get. Nothing is cached or shared between calls, so each value reflects the
 * moment it is read. IsPowerSaving instead asks the PowerManager and reads the global animator
 * scale setting.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace SymeMex.Platform.Droid
{
    public class Battery :IBattery
    {
        /// <summary>
        /// Percentage of full charge, rounded down: level 45 on scale 100 gives 45, and level 3 on
        /// scale 4 gives 75.
        /// </summary>
        public int RemainingChargePercent
        {
            get
            {
                try
                {
                    using var filter = new IntentFilter(Intent.ActionBatteryChanged);
                    // Passing a null receiver registers nothing; the call only returns the sticky
                    // ActionBatteryChanged intent, which Android keeps holding the latest battery
                    // state.
                    using var battery = Application.Context.RegisterReceiver(null, filter);
                    // Both extras default to -1 when the broadcast lacks them.
                    var level = battery.GetIntExtra(BatteryManager.ExtraLevel, -1);
                    var scale = battery.GetIntExtra(BatteryManager.ExtraScale, -1);

                    // Multiplying by 100D forces floating-point division, so the fraction is kept
                    // until Math.Floor truncates it.
                    return (int)Math.Floor(level * 100D / scale);
                }
                catch
                {
                    // Rethrows the exception unchanged, keeping its original stack trace.
                    throw;
                }
            }
        }
        /// <summary>
        /// Combines the plug source with the broadcast status, so a plugged device that reports
        /// Discharging or an unknown status is still returned as Charging. Example: AC plugged with
        /// status Full yields Full, and unplugged with status Discharging yields Discharging.
        /// </summary>
        public BatteryStatus Status
        {
            get
            {
                try
                {
                    using var filter = new IntentFilter(Intent.ActionBatteryChanged);
                    using var battery = Application.Context.RegisterReceiver(null, filter);
                    var status = battery.GetIntExtra(BatteryManager.ExtraStatus, -1);
                    var isCharging = status == (int)BatteryStatus.Charging || status == (int)BatteryStatus.Full;

                    // How are we charging?
                    var chargePlug = battery.GetIntExtra(BatteryManager.ExtraPlugged, -1);
                    // Each flag compares the same integer, so at most one of them is true.
                    var usbCharge = chargePlug == (int)BatteryPlugged.Usb;
                    var acCharge = chargePlug == (int)BatteryPlugged.Ac;
                    var wirelessCharge = false;

#pragma warning disable CA1416 // Validate platform compatibility
                    wirelessCharge = chargePlug == (int)BatteryPlugged.Wireless;
#pragma warning restore CA1416 // Validate platform compatibility

                    // A plugged source reports Charging unless the broadcast status says Full or
                    // NotCharging; otherwise the status value is mapped. The broadcast carries
                    // Android's status constants, not the values of our BatteryStatus.
                    return (usbCharge || acCharge || wirelessCharge) && status != (int)Android.OS.BatteryStatus.Full && status != (int)Android.OS.BatteryStatus.NotCharging ? BatteryStatus.Charging :
                                    status switch
                                    {
                                        (int)Android.OS.BatteryStatus.Charging => BatteryStatus.Charging,
                                        (int)Android.OS.BatteryStatus.Discharging => BatteryStatus.Discharging,
                                        (int)Android.OS.BatteryStatus.Full => BatteryStatus.Full,
                                        (int)Android.OS.BatteryStatus.NotCharging => BatteryStatus.NotCharging,
                                        _ => BatteryStatus.Unknown,
                                    };
                }
                catch
                {
                    throw;
                }
            }
        }
        /// <summary>
        /// True when the system power-save mode is on, or when the animator duration scale is 0. It
        /// is always false on KitKat and earlier, where neither check is made.
        /// </summary>
        public bool IsPowerSaving
        {
            get
            {
                // Not supported on KitKat
                if ((int)Android.OS.Build.VERSION.SdkInt <= (int)Android.OS.BuildVersionCodes.Kitkat)
                    return false;

                // The as-cast leaves powerManager null if the service is unavailable, and the code
                // then falls through to the animation check.
                var powerManager = Application.Context.GetSystemService(Context.PowerService) as Android.OS.PowerManager;
                if (powerManager != null && powerManager.IsPowerSaveMode)
                    return true;

                // Also detect if system animations are turned off eg. via Battery Saver
                return (Android.Provider.Settings.Global.GetFloat(Application.Context.ContentResolver, Android.Provider.Settings.Global.AnimatorDurationScale, 1) == 0);
            }
        }
        /// <summary>
        /// Reports which plug feeds the device. The checks run USB first, then AC, then wireless.
        /// Any plug value other than these three, including the -1 default, yields Battery.
        /// </summary>
        public PowerSource PowerSource
        {
            get
            {
                try
                {
                    using var filter = new IntentFilter(Intent.ActionBatteryChanged);
                    using var battery = Application.Context.RegisterReceiver(null, filter);


                    var status = battery.GetIntExtra(BatteryManager.ExtraStatus, -1);
                    var isCharging = status == (int)BatteryStatus.Charging || status == (int)BatteryStatus.Full;

                    // How are we charging?
                    var chargePlug = battery.GetIntExtra(BatteryManager.ExtraPlugged, -1);
                    var usbCharge = chargePlug == (int)BatteryPlugged.Usb;
                    var acCharge = chargePlug == (int)BatteryPlugged.Ac;
                    var wirelessCharge = false;

#pragma warning disable CA1416 // Validate platform compatibility
                    wirelessCharge = chargePlug == (int)BatteryPlugged.Wireless;
#pragma warning restore CA1416 // Validate platform compatibility


                    return (usbCharge || acCharge || wirelessCharge)
                    ?
                    (usbCharge)
                        ? PowerSource.Usb
                        : (acCharge)
                            ? PowerSource.Ac
                            : (wirelessCharge)
                                ? PowerSource.Wireless
                                : PowerSource.Other
                    : PowerSource.Battery;
                }
                catch
                {
                    throw;
                }
            }
        }
    }
}

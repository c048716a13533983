namespace SymeMex.Platform
{
    public enum BatteryStatus
    {
        Charging,
        Discharging,
        Full,
        NotCharging,
        Unknown
    }

    public enum PowerSource
    {
        Battery,
        Ac,
        Usb,
        Wireless,
        Other
    }
    
    /// <summary>
    /// Battery state read through the platform so shared code stays platform neutral.
    /// </summary>
    public interface IBattery
    {
        /// <summary>
        /// Returns the amount of stored charge left. (0-100)
        /// </summary>
        int RemainingChargePercent { get; }

        /// <summary>
        /// Returns the state of the device power
        /// </summary>
        BatteryStatus Status { get; }

        /// <summary>
        /// Reports where power comes from, separately from the charging status.
        /// </summary>
        PowerSource PowerSource { get; }
        /// <summary>
        /// Returns the state of battery saver feature (if supported by OS)
        /// </summary>
        bool IsPowerSaving { get; }        
    }
}

/*
 * Supplies fixed battery readings for Windows. Every property returns a constant, so callers
 * always see a full battery at 100 percent, a power source of Other and power saving off, whatever
 * the real hardware state.
 */
namespace SymeMex.Platform.Windows
{
    public class Battery : IBattery
    {
        /// <summary>
        /// Percent of current battery charge.
        /// </summary>
        /// <returns>Percent of current battery charge.</returns>
        public int RemainingChargePercent
        {
            get { return 100; }
        }

        /// <summary>
        /// Status of battery.
        /// </summary>
        /// <returns>Status of battery.</returns>
        public BatteryStatus Status
        {
            get { return BatteryStatus.Full; }
        }

        /// <summary>
        /// Source of power.
        /// </summary>
        /// <returns>Source of power.</returns>
        public PowerSource PowerSource
        {
            get { return PowerSource.Other; }
        }

        /// <summary>
        /// Is the power saving level turned on.
        /// </summary>
        /// <returns>Is in power saving mode.</returns>
        public bool IsPowerSaving
        {
            get { return false; }
        }
    }
}

namespace SymeMex.Platform
{
    /// <summary>
    /// WPF is the last member, so inserting a member before it changes its numeric value.
    /// </summary>
    public enum DeviceType { Unknown, iOS, Android,WPF }

    public interface IDevice
    {
        DeviceType GetDeviceType();
        string GetDeviceName();
        string DataFolder();
        /// <summary>
        /// Returns an int, so a version with a dot such as 4.4 cannot be returned as written.
        /// </summary>
        int GetOSVersionNumber();       // Returns the device version e.g. Android 4.4, iOS 7.2, Windows 8.1
        string GetOSVersionName();      // Returns the device version e.g. Samsung, iOS,
        int GetDeviceWidth(); 
    }
}

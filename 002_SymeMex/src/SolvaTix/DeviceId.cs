using SymeMex;
using System;
using System.IO;

namespace SolvaTix
{
    /// <summary>
    /// The id this device sends with every call to the sync service.
    /// </summary>
    public class DeviceId
    {
        public static DeviceId Instance { get; } = new DeviceId();

        private string _id;

        /// <summary>
        /// A Guid made on first use and kept in DeviceId.txt in the data folder, so it stays the
        /// same across runs.
        /// </summary>
        public string GetDeviceId()
        {
            if (string.IsNullOrWhiteSpace(_id))
            {
                string fileName = Path.Combine(AppData.DataFolder, "DeviceId.txt");
                if (File.Exists(fileName))
                {
                    _id = File.ReadAllText(fileName).Trim();
                }
                if (string.IsNullOrWhiteSpace(_id))
                {
                    _id = Guid.NewGuid().ToString();
                    Directory.CreateDirectory(AppData.DataFolder);
                    File.WriteAllText(fileName, _id);
                }
            }
            return _id;
        }
    }
}

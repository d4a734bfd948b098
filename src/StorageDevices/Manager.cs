using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace StorageDevices
{
    /// <summary>
    /// The answers a storage device selector can give. The guide here always hands back a
    /// device, so the game has needed none yet.
    /// </summary>
    public enum StorageDeviceSelectorEventResponse
    {
    }

    /// <summary>
    /// Keeps the storage device that saved games, options, high scores and levels go to. The
    /// device stays null until the player has chosen one through the guide.
    /// </summary>
    public class Manager
    {
        /// <summary>
        /// Raised once a device has been chosen.
        /// </summary>
        public event EventHandler DeviceSelected;

        public StorageDevice Device { get; private set; }

        /// <summary>
        /// The controller whose player chooses the device; null lets any player choose.
        /// </summary>
        public PlayerIndex? Player { get; set; }

        /// <summary>
        /// Shows the guide's storage device selector.
        /// </summary>
        public void PromptForDevice()
        {
            Guide.BeginShowStorageDeviceSelector(DeviceSelectorClosed, null);
        }

        void DeviceSelectorClosed(IAsyncResult result)
        {
            Device = Guide.EndShowStorageDeviceSelector(result);
            if (Device != null && DeviceSelected != null)
            {
                DeviceSelected(this, EventArgs.Empty);
            }
        }
    }
}

/*
 * Event argument types carrying a storage device selector response and a flag for prompting for a
 * device.
 */
using System;

namespace StorageDevices
{
    public class StorageDeviceEventArgs : EventArgs
    {
        public StorageDeviceSelectorEventResponse EventResponse { get; set; }
    }

    public class StorageDevicePromptEventArgs : EventArgs
    {
        public bool PromptForDevice { get; set; }
    }
}

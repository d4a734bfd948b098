// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices.Guide, which MonoGame does not have.
// It holds only the members the game calls. The game is a trial (not bought) and stays one: only a
// test's own call may change IsTrialMode. The marketplace sells nothing, and the storage device
// selector hands back this machine's one device at once.
using System;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// The system guide: trial state, marketplace and storage device selector.
    /// </summary>
    public static class Guide
    {
        static bool isTrialMode = true;

        /// <summary>
        /// True while the game has not been bought. Nothing here buys it.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
            internal set { isTrialMode = value; }
        }

        /// <summary>
        /// Lets a developer see the trial behaviour in a bought game.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        /// <summary>
        /// Would open the marketplace for the player; here no purchase can be made.
        /// </summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        /// <summary>
        /// Chooses the one storage device at once and calls back before returning.
        /// </summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            IAsyncResult result = new DeviceSelectorResult(state);
            if (callback != null)
                callback(result);
            return result;
        }

        /// <summary>
        /// The device chosen by BeginShowStorageDeviceSelector.
        /// </summary>
        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return new StorageDevice();
        }

        /// <summary>
        /// A selection that has already finished.
        /// </summary>
        class DeviceSelectorResult : IAsyncResult
        {
            readonly object state;

            public DeviceSelectorResult(object state)
            {
                this.state = state;
            }

            public object AsyncState { get { return state; } }
            public WaitHandle AsyncWaitHandle { get { return new ManualResetEvent(true); } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }
}

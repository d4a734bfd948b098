// Stand-in for XNA 3.1's Microsoft.Xna.Framework.Storage (StorageDevice, StorageContainer), which
// MonoGame does not have. Only the members the game calls are here. The one device is this
// machine's disk: a container is the real folder $HOME/SavedGames/<name>, created when opened.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    /// <summary>
    /// The storage device chosen through the guide.
    /// </summary>
    public class StorageDevice
    {
        internal StorageDevice()
        {
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            string path = System.IO.Path.Combine(home, "SavedGames", titleName);
            Directory.CreateDirectory(path);
            return new StorageContainer(path);
        }
    }

    /// <summary>
    /// A folder of the game's saved files.
    /// </summary>
    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}

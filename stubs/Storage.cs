// Replacement for XNA's Microsoft.Xna.Framework.Storage over the file system. The selector
// completes at once with one connected device; a container is the folder
// <save root>/<container name>, the save root being the setting GAME_SAVE_DIR, else the user's
// local application-data folder.
using System;
using System.IO;
using System.Threading;

namespace Microsoft.Xna.Framework.Storage
{
    class CompletedResult : IAsyncResult
    {
        public CompletedResult(object state, object value) { AsyncState = state; Value = value; }
        public object Value;
        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
        public bool CompletedSynchronously { get { return true; } }
        public bool IsCompleted { get { return true; } }

        /// <summary>
        /// The callback runs inside the Begin call and the result is already complete when
        /// returned, whereas XNA completes the selector and container opening asynchronously.
        /// </summary>
        public static IAsyncResult Complete(AsyncCallback callback, object state, object value)
        {
            CompletedResult result = new CompletedResult(state, value);
            if (callback != null)
                callback(result);
            return result;
        }
    }

    public sealed class StorageDevice
    {
        public bool IsConnected { get { return true; } }

        public static string SaveRoot
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_SAVE_DIR");
                return string.IsNullOrEmpty(dir) ? Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) : dir;
            }
        }

        public static IAsyncResult BeginShowSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(callback, state, new StorageDevice());
        }

        public static StorageDevice EndShowSelector(IAsyncResult result)
        {
            return (StorageDevice)((CompletedResult)result).Value;
        }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(callback, state, new StorageContainer(Path.Combine(SaveRoot, displayName)));
        }

        public StorageContainer EndOpenContainer(IAsyncResult result)
        {
            return (StorageContainer)((CompletedResult)result).Value;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        readonly string folder;

        public StorageContainer(string folder)
        {
            this.folder = folder;
            Directory.CreateDirectory(folder);
        }

        public bool IsDisposed { get; private set; }

        public bool FileExists(string file)
        {
            return File.Exists(Path.Combine(folder, file));
        }

        /// <summary>A plain file stream: what is written reaches the disk when it is closed.</summary>
        public Stream OpenFile(string file, FileMode mode)
        {
            return new FileStream(Path.Combine(folder, file), mode);
        }

        /// <summary>
        /// Only sets the flag, unlike XNA, where disposing a container commits what was written to
        /// it.
        /// </summary>
        public void Dispose() { IsDisposed = true; }
    }
}

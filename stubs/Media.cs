// Replacement for XNA's Microsoft.Xna.Framework.Media (media library, player and visualization
// data), which MonoGame DesktopGL does not have in a working form. Types and members only for now.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content;

namespace Microsoft.Xna.Framework.Media
{
    public enum MediaSourceType { Xbox, PC }

    public enum MediaState { Stopped, Playing, Paused }

    public class VisualizationData
    {
        public float[] Frequencies { get; } = new float[256];
        public float[] Samples { get; } = new float[256];
    }

    public class Album { public string Name { get; set; } }

    public class Artist { public string Name { get; set; } }

    public class Song
    {
        /// <summary>The Ogg Vorbis file behind the song.</summary>
        public string FilePath { get; set; }
        public string Name { get; set; }
        public TimeSpan Duration { get; set; }
        public Album Album { get; set; }
        public Artist Artist { get; set; }
    }

    /// <summary>
    /// Reads a built-in song's .xnb: the name of its .ogg file (beside the .xnb) and its length in
    /// milliseconds.
    /// </summary>
    public class SongReader : ContentTypeReader<Song>
    {
        protected override Song Read(ContentReader input, Song existingInstance)
        {
            string file = input.ReadString();
            int milliseconds = input.ReadInt32();
            string folder = Path.GetDirectoryName(Path.Combine(input.ContentManager.RootDirectory, input.AssetName.Replace('\\', '/')));
            return new Song
            {
                FilePath = Path.Combine(AppContext.BaseDirectory, folder, file),
                Name = Path.GetFileName(input.AssetName.Replace('\\', '/')),
                Duration = TimeSpan.FromMilliseconds(milliseconds),
                Album = new Album(),
                Artist = new Artist(),
            };
        }
    }

    public class MediaSource
    {
        public string Name { get; set; }
        public MediaSourceType MediaSourceType { get; set; }
        public static IList<MediaSource> GetAvailableMediaSources() { return new List<MediaSource>(); }
    }

    public class MediaLibrary : IDisposable
    {
        public MediaLibrary() { }
        public MediaLibrary(MediaSource source) { }
        public List<Song> Songs { get; } = new List<Song>();
        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    public static class MediaPlayer
    {
        public static event EventHandler<EventArgs> MediaStateChanged;
        public static MediaState State { get; private set; }
        public static bool IsRepeating { get; set; }
        public static float Volume { get; set; }
        public static TimeSpan PlayPosition { get; private set; }
        public static bool GameHasControl { get { return true; } }
        public static bool IsVisualizationEnabled { get; set; }
        public static void GetVisualizationData(VisualizationData data) { }
        public static void Play(Song song) { }
        public static void Pause() { }
        public static void Resume() { }
        public static void Stop() { }
    }
}

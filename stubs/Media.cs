// Replacement for XNA's Microsoft.Xna.Framework.Media (media sources, library, song player and
// visualization data), which MonoGame DesktopGL does not have in a working form. A media source is
// a folder: the Xbox source is the setting GAME_MUSIC_DIR, else the user's Music folder; a PC
// source exists when GAME_PC_MUSIC_DIR is set. Its library is the Ogg Vorbis files under the
// folder. Songs are decoded with NVorbis and played through a DynamicSoundEffectInstance; the
// player and its visualization data work on the game thread, from the calls the game makes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using NVorbis;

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

    /// <summary>
    /// An Ogg Vorbis file. A library song reads its tags and length from the file when first asked.
    /// </summary>
    public class Song
    {
        readonly object sync = new object();
        bool read;
        string name;
        TimeSpan duration;
        Album album = new Album { Name = "" };
        Artist artist = new Artist { Name = "" };

        public Song(string filePath) { FilePath = filePath; }

        public Song(string filePath, string name, TimeSpan duration)
        {
            FilePath = filePath;
            this.name = name;
            this.duration = duration;
            read = true;
        }

        /// <summary>The Ogg Vorbis file behind the song.</summary>
        public string FilePath { get; }
        public string Name { get { Read(); return name; } }
        public TimeSpan Duration { get { Read(); return duration; } }
        public Album Album { get { Read(); return album; } }
        public Artist Artist { get { Read(); return artist; } }

        /// <summary>
        /// Name is the TITLE tag, else the file name. A file that cannot be read keeps the file
        /// name and a zero length.
        /// </summary>
        void Read()
        {
            lock (sync)
            {
                if (read)
                    return;
                read = true;
                name = Path.GetFileNameWithoutExtension(FilePath);
                try
                {
                    using (VorbisReader reader = new VorbisReader(FilePath))
                    {
                        if (!string.IsNullOrEmpty(reader.Tags.Title))
                            name = reader.Tags.Title;
                        album.Name = reader.Tags.Album ?? "";
                        artist.Name = reader.Tags.Artist ?? "";
                        duration = reader.TotalTime;
                    }
                }
                catch (Exception) { }
            }
        }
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
            return new Song(Path.Combine(AppContext.BaseDirectory, folder, file),
                            Path.GetFileName(input.AssetName.Replace('\\', '/')),
                            TimeSpan.FromMilliseconds(milliseconds));
        }
    }

    public class MediaSource
    {
        internal string Folder;
        public string Name { get { return Folder; } }
        public MediaSourceType MediaSourceType { get; private set; }

        public static IList<MediaSource> GetAvailableMediaSources()
        {
            List<MediaSource> sources = new List<MediaSource>();
            string xbox = Environment.GetEnvironmentVariable("GAME_MUSIC_DIR");
            if (string.IsNullOrEmpty(xbox))
                xbox = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            sources.Add(new MediaSource { Folder = xbox, MediaSourceType = MediaSourceType.Xbox });
            string pc = Environment.GetEnvironmentVariable("GAME_PC_MUSIC_DIR");
            if (!string.IsNullOrEmpty(pc))
                sources.Add(new MediaSource { Folder = pc, MediaSourceType = MediaSourceType.PC });
            return sources;
        }
    }

    /// <summary>
    /// The .ogg files under the source's folder and its subfolders, in ordinal path order, listed
    /// afresh on each read of Songs; a file keeps its Song (and the tags read) while it stays.
    /// </summary>
    public class MediaLibrary : IDisposable
    {
        readonly string folder;
        readonly Dictionary<string, Song> known = new Dictionary<string, Song>();

        public MediaLibrary() : this(MediaSource.GetAvailableMediaSources()[0]) { }

        public MediaLibrary(MediaSource source) { folder = source.Folder; }

        public List<Song> Songs
        {
            get
            {
                string[] files = new string[0];
                if (Directory.Exists(folder))
                    files = Directory.GetFiles(folder, "*.ogg", new EnumerationOptions { RecurseSubdirectories = true, MatchCasing = MatchCasing.CaseInsensitive });
                Array.Sort(files, StringComparer.Ordinal);
                lock (known)
                {
                    return files.Select(f => known.TryGetValue(f, out Song s) ? s : known[f] = new Song(f)).ToList();
                }
            }
        }

        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    /// <summary>
    /// Plays one song at a time. Decoded PCM is queued a little ahead of what is heard; the heard
    /// position is the PCM the audio device has consumed, advanced by the clock within the buffer
    /// now playing. GetVisualizationData, State and PlayPosition move the queue on, so the end of
    /// a song and MediaStateChanged come on the thread that calls them.
    /// </summary>
    public static class MediaPlayer
    {
        const int BufferFrames = 2048, QueuedBuffers = 16, FftSize = 2048, HistorySize = 1 << 16;
        /// <summary>Frequencies map band power from -DbRange dB (0) to 0 dB, a full-scale sine (1).</summary>
        const float DbRange = 60f;

        static Song song;
        static VorbisReader reader;
        static DynamicSoundEffectInstance output;
        static int channels, sampleRate;
        static bool endOfSong;
        static long submitted, consumed;
        static readonly Queue<int> queued = new Queue<int>();
        static readonly Stopwatch sinceConsumed = new Stopwatch();
        /// <summary>Mono PCM by frame number, modulo HistorySize.</summary>
        static readonly float[] history = new float[HistorySize];
        static float[] decoded = new float[0];
        static byte[] pcm = new byte[BufferFrames * 4];
        static readonly float[] re = new float[FftSize], im = new float[FftSize];
        static float volume = 1f;
        static MediaState state;

        public static event EventHandler<EventArgs> MediaStateChanged;
        public static MediaState State { get { Update(); return state; } }
        public static bool IsRepeating { get; set; }
        public static bool GameHasControl { get { return true; } }
        public static bool IsVisualizationEnabled { get; set; }

        public static float Volume
        {
            get { return volume; }
            set
            {
                volume = MathHelper.Clamp(value, 0f, 1f);
                if (output != null)
                    output.Volume = volume;
            }
        }

        public static TimeSpan PlayPosition
        {
            get
            {
                Update();
                return state == MediaState.Stopped ? TimeSpan.Zero : TimeSpan.FromSeconds((double)Heard() / sampleRate);
            }
        }

        public static void Play(Song newSong)
        {
            Close();
            song = newSong;
            reader = new VorbisReader(song.FilePath);
            channels = Math.Min(reader.Channels, 2);
            sampleRate = reader.SampleRate;
            decoded = new float[BufferFrames * reader.Channels];
            output = new DynamicSoundEffectInstance(sampleRate, channels == 1 ? AudioChannels.Mono : AudioChannels.Stereo);
            output.Volume = volume;
            Array.Clear(history);
            Fill();
            output.Play();
            sinceConsumed.Restart();
            SetState(MediaState.Playing);
        }

        public static void Pause()
        {
            if (state != MediaState.Playing)
                return;
            output.Pause();
            sinceConsumed.Stop();
            SetState(MediaState.Paused);
        }

        public static void Resume()
        {
            if (state != MediaState.Paused)
                return;
            output.Resume();
            sinceConsumed.Start();
            SetState(MediaState.Playing);
        }

        public static void Stop()
        {
            Close();
            SetState(MediaState.Stopped);
        }

        /// <summary>
        /// Samples: the 256 frames just heard, channels averaged. Frequencies: the power spectrum
        /// of the FftSize frames just heard (Hann window), 256 bands spaced logarithmically from
        /// 20 Hz to 20 kHz, each the strongest bin in its band, in dB scaled to 0..1.
        /// </summary>
        public static void GetVisualizationData(VisualizationData data)
        {
            Update();
            if (!IsVisualizationEnabled || state != MediaState.Playing)
            {
                Array.Clear(data.Frequencies);
                Array.Clear(data.Samples);
                return;
            }
            long heard = Heard();
            for (int i = 0; i < 256; i++)
                data.Samples[i] = HistoryAt(heard - 256 + i);
            for (int i = 0; i < FftSize; i++)
            {
                re[i] = HistoryAt(heard - FftSize + i) * (0.5f - 0.5f * (float)Math.Cos(2 * Math.PI * i / FftSize));
                im[i] = 0;
            }
            Fft();
            double binHz = (double)sampleRate / FftSize;
            for (int b = 0; b < 256; b++)
            {
                int k0 = (int)Math.Round(20 * Math.Pow(1000, b / 256.0) / binHz);
                int k1 = Math.Max(k0, (int)Math.Round(20 * Math.Pow(1000, (b + 1) / 256.0) / binHz) - 1);
                float power = 0;
                for (int k = k0; k <= k1 && k < FftSize / 2; k++)
                {
                    // 4 / FftSize makes a full-scale sine's peak bin 1.
                    float mr = re[k] * 4 / FftSize, mi = im[k] * 4 / FftSize;
                    power = Math.Max(power, mr * mr + mi * mi);
                }
                data.Frequencies[b] = power > 0 ? MathHelper.Clamp(1 + 10 * (float)Math.Log10(power) / DbRange, 0f, 1f) : 0f;
            }
        }

        static float HistoryAt(long frame)
        {
            return frame < 0 ? 0f : history[frame & (HistorySize - 1)];
        }

        /// <summary>Frames heard: those consumed, plus the clock's time into the next buffer.</summary>
        static long Heard()
        {
            long into = (long)(sinceConsumed.Elapsed.TotalSeconds * sampleRate);
            return consumed + (queued.Count > 0 ? Math.Min(into, queued.Peek()) : 0);
        }

        static void SetState(MediaState newState)
        {
            if (state == newState)
                return;
            state = newState;
            if (MediaStateChanged != null)
                MediaStateChanged(null, EventArgs.Empty);
        }

        static void Close()
        {
            if (output != null)
                output.Dispose();
            if (reader != null)
                reader.Dispose();
            output = null;
            reader = null;
            queued.Clear();
            submitted = consumed = 0;
            endOfSong = false;
        }

        /// <summary>
        /// Counts the buffers the device has finished, queues more, and ends the song when the
        /// last buffer has been heard.
        /// </summary>
        static void Update()
        {
            if (output == null || state != MediaState.Playing)
                return;
            FrameworkDispatcher.Update();
            for (int done = queued.Count - output.PendingBufferCount; done > 0; done--)
            {
                consumed += queued.Dequeue();
                sinceConsumed.Restart();
            }
            Fill();
            if (endOfSong && queued.Count == 0)
            {
                if (IsRepeating)
                {
                    Play(song);
                    return;
                }
                Close();
                SetState(MediaState.Stopped);
            }
        }

        /// <summary>Decodes into 16-bit PCM buffers until QueuedBuffers are waiting.</summary>
        static void Fill()
        {
            int fileChannels = reader.Channels;
            while (!endOfSong && queued.Count < QueuedBuffers)
            {
                int frames = reader.ReadSamples(decoded, 0, decoded.Length) / fileChannels;
                if (frames == 0)
                {
                    endOfSong = true;
                    break;
                }
                int n = 0;
                for (int i = 0; i < frames; i++)
                {
                    float left = decoded[i * fileChannels];
                    float right = fileChannels > 1 ? decoded[i * fileChannels + 1] : left;
                    history[(submitted + i) & (HistorySize - 1)] = (left + right) / 2;
                    for (int c = 0; c < channels; c++)
                    {
                        short s = (short)((c == 0 ? left : right) * short.MaxValue);
                        pcm[n++] = (byte)s;
                        pcm[n++] = (byte)(s >> 8);
                    }
                }
                output.SubmitBuffer(pcm, 0, n);
                queued.Enqueue(frames);
                submitted += frames;
            }
        }

        /// <summary>In-place radix-2 FFT of re/im.</summary>
        static void Fft()
        {
            for (int i = 1, j = 0; i < FftSize; i++)
            {
                int bit = FftSize >> 1;
                for (; (j & bit) != 0; bit >>= 1)
                    j ^= bit;
                j ^= bit;
                if (i < j)
                {
                    (re[i], re[j]) = (re[j], re[i]);
                    (im[i], im[j]) = (im[j], im[i]);
                }
            }
            for (int len = 2; len <= FftSize; len <<= 1)
            {
                for (int k = 0; k < len / 2; k++)
                {
                    float wr = (float)Math.Cos(-2 * Math.PI * k / len), wi = (float)Math.Sin(-2 * Math.PI * k / len);
                    for (int i = k; i < FftSize; i += len)
                    {
                        int j = i + len / 2;
                        float xr = re[j] * wr - im[j] * wi, xi = re[j] * wi + im[j] * wr;
                        re[j] = re[i] - xr;
                        im[j] = im[i] - xi;
                        re[i] += xr;
                        im[i] += xi;
                    }
                }
            }
        }
    }
}

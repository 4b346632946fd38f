using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Beat_Hazard_XNA;
using Microsoft.Xna.Framework.Media;
using Xunit;

/// <summary>
/// Music through the game's own Csong, CplayerMgr and Cmusic, over a copy of tests/Data/Music:
/// beat.ogg (31 s, tagged, a 75 Hz beat every 0.5 s over a quiet tone), untagged.ogg (30.5 s) and
/// short.ogg (1 s, too short to index).
/// </summary>
public class MediaTests
{
    static Game1 game;

    /// <summary>
    /// One Game1 for all tests (its constructor opens the window) with the music managers set up;
    /// the game loop does not run. The Xbox library is a fresh copy of the test music.
    /// </summary>
    static Game1 StartAndIndex(out string dir)
    {
        // Other tests' games may have left the one shared player playing.
        MediaPlayer.Stop();
        if (game == null)
        {
            game = new Game1();
            game.song.init(game);
            game.music.init(game);
            game.playerMgr.init(game);
            game.multiplierMgr.init(game);
        }
        game.gameMode = Enums.EgameMode.EgameMode_MainMenu;
        game.frameTimeX = 1 / 60f;
        dir = Path.Combine(Path.GetTempPath(), "music-" + Guid.NewGuid());
        Directory.CreateDirectory(dir);
        foreach (string f in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Data", "Music")))
            File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        Environment.SetEnvironmentVariable("GAME_MUSIC_DIR", dir);
        game.playerMgr.clearSaveSongs();
        game.song.initMediaSource();
        Rescan();
        return game;
    }

    static void Rescan()
    {
        game.song.fullScan = true;
        game.song.setMediaSource(Enums.SongSource.Xbox);
        game.song.resetGetSongOnDevice();
        game.song.readSongs();
    }

    [Fact]
    public void ScanSavesSongsWithTagsAndRescanDropsARemovedOne()
    {
        StartAndIndex(out string dir);

        Assert.Equal(2, game.playerMgr.getNumSourceSongSaves(Enums.SongSource.Xbox));
        CsongSave beat = game.playerMgr.getSongSave(game.playerMgr.findSong("Beat Test", 31f));
        Assert.Equal(("Test Album", "Test Artist", "00:31"), (beat.album, beat.artist, beat.duration));
        CsongSave untagged = game.playerMgr.getSongSave(game.playerMgr.findSong("untagged", 30.5f));
        Assert.Equal(("", "", "00:30"), (untagged.album, untagged.artist, untagged.duration));

        File.Delete(Path.Combine(dir, "untagged.ogg"));
        Rescan();

        Assert.Equal(-1, game.playerMgr.findSong("untagged", 30.5f));
        Assert.Equal(1, game.playerMgr.getNumSourceSongSaves(Enums.SongSource.Xbox));
    }

    [Fact]
    public void ShotPowerCrossesThresholdOnBeatsAndNotBetween()
    {
        StartAndIndex(out _);
        CsongSave beat = game.playerMgr.getSongSave(game.playerMgr.findSong("Beat Test", 31f));
        game.music.setCurrSong(beat, 0, 0f);
        game.music.playSong();

        // The spectrum window is the 93 ms heard before the play position; a beat lasts 120 ms.
        List<float> onBeat = new List<float>(), between = new List<float>();
        Stopwatch clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 4)
        {
            game.music.process();
            float phase = game.music.getTimePlayed() % 0.5f;
            if (game.music.getTimePlayed() > 1 && phase > 0.07f && phase < 0.12f)
                onBeat.Add(game.music.getShotPower());
            if (game.music.getTimePlayed() > 1 && phase > 0.25f)
                between.Add(game.music.getShotPower());
            Thread.Sleep(15);
        }
        game.music.stopSong();

        Assert.True(onBeat.Count > 5 && between.Count > 20, onBeat.Count + " / " + between.Count);
        Assert.All(onBeat, p => Assert.True(p > Enums.freqThreshold, "on beat " + p));
        Assert.All(between, p => Assert.True(p < Enums.freqThreshold, "between " + p));
    }

    [Fact]
    public void PlayedSongEndsStoppedWhenItsLastSoundIsHeard()
    {
        StartAndIndex(out _);
        // A save whose file is shorter than its saved length (Cmusic would cut it at the saved
        // length), so only the player can end it.
        CsongSave save = new CsongSave
        {
            songSource = Enums.SongSource.Xbox, mediaIdx = 1, title = "Short", album = "", artist = "",
            duration = "01:00", fduration = 60f,
        };
        game.music.setCurrSong(save, 0, 0f);
        game.music.playSong();

        Stopwatch clock = Stopwatch.StartNew();
        double stoppedAt = 0, ahead = 0;
        while (!game.music.songFinished() && clock.Elapsed.TotalSeconds < 5)
        {
            game.music.process();
            ahead = Math.Max(ahead, game.music.getTimePlayed() - clock.Elapsed.TotalSeconds);
            if (stoppedAt == 0 && game.music.isTrackStopped())
                stoppedAt = clock.Elapsed.TotalSeconds;
            Thread.Sleep(15);
        }

        Assert.True(game.music.songFinished());
        Assert.Equal(MediaState.Stopped, MediaPlayer.State);
        // Decoding takes milliseconds; the position and the stop follow what has been heard.
        Assert.InRange(stoppedAt, 0.9, 2.0);
        Assert.True(ahead < 0.1, "position ahead of the clock by " + ahead);
    }
}

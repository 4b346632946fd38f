/*
 * Wraps the XNA MediaPlayer for playback and turns its visualization data into gameplay values.
 * process must run every frame. It saves last frame's scaled spectrum, fetches new
 * VisualizationData, updates timePlayed and recomputes shotPower. It adapts two gains, agc_f for
 * frequencies and agc_s for samples, stops the track 0.25 s before its recorded length and, in
 * eligible modes, starts a random song after five stopped seconds. The get…Power accessors read
 * the latest data scaled by those gains. cachedMediaState, which the MediaStateChanged handler
 * keeps current, is what the stop, pause, resume and stopped checks consult. A chosen song is
 * recorded with setCurrSong and started with playSong, while playRandomSong picks from the
 * player's saves.
 */
namespace Beat_Hazard_XNA {
    using System;
    using System.IO;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Media;

    public class Cmusic {
        /// <summary>
        /// The three spectrum bins sampled by calcShotPower; getPowerFreq returns them for indexes
        /// 0 and 1, and any other index gives the third.
        /// </summary>
        const int PowerFreq1 = 50;
        const int PowerFreq2 = 100;
        const int PowerFreq3 = 200;

        public Game1 game;
        /// <summary>
        /// While set, playRandomSong returns without doing anything.
        /// </summary>
        public bool dontPlayRandom;

        public bool startedNewSong;
        public bool isRadio;
        public float radioDuration;
        public bool playingRandom;
        /// <summary>
        /// Index into playerMgr's song saves of the song started by playRandomSong, or the one
        /// playSong found by title and duration.
        /// </summary>
        public int currentRandomSongSaveIdx;
        public string randomFilename;
        public STag randomTag;
        public string randomTitleFast;
        public int currScore;
        public float currPercentComplete;
        public STag currTag;
        public CsongSave currentSong;
        public CsongSave currentPlayedSong;

        /// <summary>
        /// The agcBase values adapt slowly each frame, and agc_f and agc_s are the gains actually
        /// applied, taken from the base minus 0.07 plus a pickup bonus; _f scales Frequencies and
        /// _s scales Samples.
        /// </summary>
        public float agcBase_f;
        public float agc_f;
        public float agcBase_s;
        public float agc_s;

        /// <summary>
        /// Set by calcMagicNumber on each play, or replaced by a random value 0 to 999 on the main
        /// menu.
        /// </summary>
        public int currMagicNumber;
        public int timeStamp;
        public int trackSelected;
        public bool fromDefault;
        public bool fromGameType;
        
        VisualizationData visData = new VisualizationData();
        /// <summary>
        /// Title, plus the MusicBy text and artist when an artist exists; set by setCurrSong or
        /// setCurrSongTitleFast.
        /// </summary>
        string currTitleFast;
        /// <summary>
        /// Length in seconds, taken from the current song save's fduration on every play.
        /// </summary>
        float currDuration;
        // Store the frequency spectrum values from the last frame.
        float[] oldVisDataFreq = new float[FFT_SAMPLE_SIZE / 2];

        /// <summary>
        /// inital delay from song start until we start reading values
        /// </summary>
        float startDelay;
        /// <summary>
        /// Advances by twice the frame time and wraps to 0 above 1, so it cycles about every half
        /// second.
        /// </summary>
        float tmpLerp;
        /// <summary>
        /// Seconds the track has been continuously stopped in a mode where automatic playback is
        /// allowed.
        /// </summary>
        float newSongTimer;

        public float getShotPower() {
            return this.shotPower;
        }

        /// <summary>
        /// The loudest scaled value among the three PowerFreq bins, refreshed by process through
        /// calcShotPower.
        /// </summary>
        float shotPower;
        /// <summary>
        /// The last state reported by MediaStateChanged; until the first event it holds the enum's
        /// default.
        /// </summary>
        MediaState cachedMediaState;

        /// <summary>
        /// Half of this (256) is the number of frequency bins copied each frame and scanned for the
        /// sample peak.
        /// </summary>
        const int FFT_SAMPLE_SIZE = 512;
        public float timePlayed;

        public Cmusic() {
        }

        /// <summary>
        /// Called for every new song, so gain adaptation starts from the same values each time.
        /// </summary>
        void resetBase() {
            this.agc_s = 1.6f;
            this.agcBase_s = 1.6f;
            this.agc_f = 1.3f;
            this.agcBase_f = 1.3f;
        }

        public void init(Game1 gamePtr) {
            this.game = gamePtr;
            startedNewSong = false;
            isRadio = false;
            radioDuration = 86400f;
            resetBase();
            newSongTimer = 0;

            // GetVisualizationData in process depends on visualization being enabled here.
            MediaPlayer.IsVisualizationEnabled = true;
            MediaPlayer.IsRepeating = false;
            MediaPlayer.MediaStateChanged += new System.EventHandler<System.EventArgs>(MediaPlayer_MediaStateChanged);
        }

        /// <summary>
        /// Caching the state lets isTrackStopped, isPlaying, stopSong, pauseSong and resume read a
        /// field instead of querying MediaPlayer.State.
        /// </summary>
        void MediaPlayer_MediaStateChanged(object sender, EventArgs e) {
            this.cachedMediaState = MediaPlayer.State;
        }

        public void process() {
            this.tmpLerp += (game.frameTimeX * 2);
            if (this.tmpLerp > 1f) {
                this.tmpLerp = 0;
            }
            if (startDelay > 0) {
                startDelay -= game.frameTimeX;
            }

            int i;
            // The copy is scaled by the current agc_f before the new data arrives, so the delta
            // methods compare scaled values from consecutive frames.
            for (i = 0; i < FFT_SAMPLE_SIZE / 2; i++) {
                // Make a copy of last frames values
                oldVisDataFreq[i] = visData.Frequencies[i] * agc_f;
            }
            // Get the new ones!
            MediaPlayer.GetVisualizationData(visData);
            // When stopped, timePlayed keeps its last position instead of being read from the
            // player.
            if (!isTrackStopped()) {
                this.timePlayed = (float)MediaPlayer.PlayPosition.TotalSeconds;
            }

            this.calcShotPower();

            if (game.gameMode != Enums.EgameMode.EgameMode_Paused) {
                float val = this.shotPower;
                // shotPower here was computed with last frame's gain. Below threshold + 0.02 the
                // base rises by 0.001 per frame, otherwise it falls by 0.0006, and it is clamped
                // to [1.0, 2.45].
                if (val < (Enums.freqThreshold + 0.02f)) {
                    this.agcBase_f += 0.001f;
                } else {
                    this.agcBase_f -= 0.0006f;
                }
                this.agcBase_f = Math.Min(2.45f, this.agcBase_f);
                this.agcBase_f = Math.Max(1.0f, this.agcBase_f);

                this.agc_f = this.agcBase_f;

                this.agc_f = Math.Max(1.0f, this.agc_f);
                this.agc_f = Math.Min(2.45f, this.agc_f);

                // The offset and bonus are applied after the clamp, so agc_f can leave that range.
                // At base 2.45 with 5 max-power pickups: 2.45 − 0.07 + 5 × 0.014 = 2.45; with none
                // it is 2.38, and at base 1.0 it is 0.93.
                this.agc_f -= 0.07f;
                this.agc_f += game.multiplierMgr.getMaxPowPickups() * 0.014f;
            }

            if (game.gameMode != Enums.EgameMode.EgameMode_Paused) {
                // The sample gain tracks the peak absolute sample over indexes 0 to 254. Below 0.9
                // it rises by 0.0003 per frame, otherwise it falls by 0.00036, and it is clamped
                // to [1.0, 5.45] before the same offset and bonus.
                float val = this.getSamplePower(0, FFT_SAMPLE_SIZE / 2 - 1);
                if (val < 0.9f) {
                    this.agcBase_s += 0.0003f;
                } else {
                    this.agcBase_s -= 0.00036f;
                }
                this.agcBase_s = Math.Min(5.45f, this.agcBase_s);
                this.agcBase_s = Math.Max(1.0f, this.agcBase_s);

                this.agc_s = this.agcBase_s;

                this.agc_s = Math.Max(1.0f, this.agc_s);
                this.agc_s = Math.Min(5.45f, this.agc_s);

                this.agc_s -= 0.07f;
                this.agc_s += game.multiplierMgr.getMaxPowPickups() * 0.014f;
            }

            // Stopping 0.25 s before the recorded duration makes isTrackStopped true, which
            // songFinished then reports.
            if (!isTrackStopped() && getSongTimePlayedInSecs() > (currDuration - 0.25f)) {
                stopSong();
            }
            // Any failing condition resets the timer, so five continuous seconds are needed. While
            // isRadio is set the timer keeps growing without playing, so a song starts on the
            // first frame after radio clears.
            if (game.music.isTrackStopped()
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_Playing)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_Paused)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_Lang)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_ESRB)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_Error)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_Exit)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_MivaVex)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_XboxTest)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_Indexing)
                && !game.gameMode.Equals(Enums.EgameMode.EgameMode_Diagnostic)
                && !game.lobbyMgr.voipTransition()) {
                newSongTimer += game.frameTimeX;
                if (newSongTimer > 5 && !game.music.isRadio) {
                    newSongTimer = 0f;
                    playRandomSong();
                }
            } else {
                newSongTimer = 0;
            }
        }

        public void calcShotPower() {
            // Takes the loudest of the three bins.
            this.shotPower = this.getFreqPower(PowerFreq1);
            this.shotPower = Math.Max(this.shotPower, this.getFreqPower(PowerFreq2));
            this.shotPower = Math.Max(this.shotPower, this.getFreqPower(PowerFreq3));
        }

        public int getPowerFreq(int n) {
            if (n == 0) {
                return PowerFreq1;
            }
            if (n == 1) {
                return PowerFreq2;
            }
            return PowerFreq3;
        }

        public float pow(float num, int exp) {
            int i;
            for (i = 1; i < exp; i++) {
                num *= num;
            }
            return num;
        }

        public float getFreqPower(int i) {
            return visData.Frequencies[i] * agc_f;
        }

        /// <summary>
        /// Absolute change since last frame, times 10. For example, raw 0.5 × agc 1.2 = 0.6 against
        /// an old 0.55 gives 0.5.
        /// </summary>
        public float getFreqPowerDelta(int i) {
            return Math.Abs((visData.Frequencies[i] * agc_f - oldVisDataFreq[i]) * 10);
        }

        /// <summary>
        /// Largest absolute delta over bins [i, j); an empty range returns 0.
        /// </summary>
        public float getFreqPowerDelta(int i, int j) {
            float max = 0f, power;
            for (i = i; i < j; i++) {
                power = Math.Abs((visData.Frequencies[i] * agc_f - oldVisDataFreq[i]) * 10);
                if (power > max) {
                    max = power;
                }
            }
            return max;
        }

        /// <summary>
        /// Scales by 1.2, clamps to [-1, 1] and squares. For example, 0.5 × 1.3 × 1.2 = 0.78 gives
        /// 0.6084.
        /// </summary>
        public float getFreqPowerExp(int i, int exp) {
            float ret, freqVal = visData.Frequencies[i] * agc_f;

            freqVal *= 1.2f;
            if (freqVal > 1) {
                freqVal = 1;
            }
            if (freqVal < -1) {
                freqVal = -1;
            }

            ret = freqVal * freqVal;

            return ret;
        }

        /// <summary>
        /// Unlike getFreqPowerDelta, the sign is kept: rising bins are positive and falling bins
        /// negative, clamped to [-1, 1].
        /// </summary>
        public float getFreqPowerExpDelta(int i) {
            float ret = visData.Frequencies[i] * agc_f - oldVisDataFreq[i];
            ret = ret * 10f;
            if (ret > 1) {
                ret = 1;
            }
            if (ret < -1) {
                ret = -1;
            }
            return ret;
        }

        /// <summary>
        /// Because max starts at 0, a range where every bin falls or stays flat returns 0.
        /// </summary>
        public float getFreqPowerExpDelta(int i, int j) {
            float max = 0f, ret;
            for (int x = i; x < j; x++) {
                ret = visData.Frequencies[x] * agc_f - oldVisDataFreq[x];
                ret = ret * 10f;
                if (ret > 1) {
                    ret = 1;
                }
                if (ret < -1) {
                    ret = -1;
                }
                if (ret > max) {
                    max = ret;
                }
            }
            return max;
        }

        /// <summary>
        /// Samples are signed waveform values, while the two-argument overload returns the peak
        /// absolute value over [i, j).
        /// </summary>
        public float getSamplePower(int i) {
            return visData.Samples[i] * agc_s;
        }

        public float getSamplePower(int i, int j) {
            int x;
            float max = 0f;
            for (x = i; x < j; x++) {
                if (Math.Abs(visData.Samples[x] * agc_s) > max) {
                    max = Math.Abs(visData.Samples[x] * agc_s);
                }
            }
            return max;
        }

        /// <summary>
        /// Squaring makes the result non-negative whatever the sample's sign.
        /// </summary>
        public float getSamplePowerExp(int i, int exp) {
            float ret = visData.Samples[i] * agc_s;
            ret = ret * ret;
            return ret;
        }

        /// <summary>
        /// Does nothing while disabled, while game.keepWaiting or game.threadAlive is set, or when
        /// there are no song saves. Order matters: playingRandom is set before calcMagicNumber so
        /// it reads randomTag, and currentSong is set before getTrackDuration reads it.
        /// </summary>
        public void playRandomSong() {
            if (dontPlayRandom) {
                return;
            }

            if (game.keepWaiting || game.threadAlive) {
                return;
            }

            if (game.playerMgr.getNumSongSaves() == 0) {
                return;
            }

            this.stopSong();
            this.playingRandom = true;

            // The main menu and MivaVex modes pass true to getRandomSongSave and all other modes
            // pass false.
            if (game.gameMode.Equals(Enums.EgameMode.EgameMode_MivaVex)
                || game.gameMode.Equals(Enums.EgameMode.EgameMode_MainMenu)) {
                this.currentRandomSongSaveIdx = game.playerMgr.getRandomSongSave(true);
            } else {//fair game
                this.currentRandomSongSaveIdx = game.playerMgr.getRandomSongSave(false);
            }
            CsongSave ss = game.playerMgr.getSongSave(this.currentRandomSongSaveIdx);
            this.currentSong = ss;

            this.getTags(ss, ref this.randomTag);

            this.playFile(ss);
            this.setMusicVolume(game.masterVolume);

            game.musicInfo.newSong(this.currentRandomSongSaveIdx);

            if (string.IsNullOrEmpty(this.randomTag.artist)) {
                this.randomTitleFast = this.randomTag.title;
            } else {
                this.randomTitleFast = this.randomTag.title + " " + game.strings.MusicBy + " " + this.randomTag.artist;
            }

            this.resetBase();

            this.startedNewSong = true;

            currDuration = getTrackDuration();

            this.currMagicNumber = this.calcMagicNumber();

            // On the main menu the computed number is thrown away for a random value 0 to 999.
            if (game.gameMode.Equals(Enums.EgameMode.EgameMode_MainMenu)) {
                currMagicNumber = game.rand.Next(1000);
            }
        }

        /// <summary>
        /// Records the chosen song and its result without starting playback; currentPlayedSong
        /// keeps it, because random playback later overwrites currentSong.
        /// </summary>
        public void setCurrSong(CsongSave ss, int score, float pcomplete) {
            this.currentSong = ss;
            this.currentPlayedSong = ss;//jic
            this.currScore = score;
            this.currPercentComplete = pcomplete;

            game.music.getTags(ss, ref this.currTag);

            if (string.IsNullOrEmpty(this.currTag.artist)) {
                this.currTitleFast = this.currTag.title;
            } else {
                this.currTitleFast = this.currTag.title + " " + game.strings.MusicBy + " " + this.currTag.artist;
            }
        }
        //Start playing current song
        public void playSong() {
            this.currentSong = this.currentPlayedSong; // the song set, not a random one played since
            this.stopSong();
            this.playingRandom = false;
            this.playFile(this.currentSong);
            // If findSong returns -1, musicInfo is not told and currentRandomSongSaveIdx keeps its
            // old value.
            int idx = game.playerMgr.findSong(this.currentSong.title, this.currentSong.fduration);
            if (idx != -1) {
                this.currentRandomSongSaveIdx = idx;
                game.musicInfo.newSong(idx);
            }
            this.resetBase();

            // songFinished returns false for this first second whatever cachedMediaState says.
            this.startDelay = 1;
            this.timePlayed = 0;
            this.currDuration = getTrackDuration();

            // playingRandom is false here, so the number comes from currTag.
            this.currMagicNumber = this.calcMagicNumber();
        }

        /// <summary>
        /// Sets the media source, then takes the song by mediaIdx from the built-in list or the
        /// current media library. Returns false if the library is disposed, and throws
        /// FileNotFoundException if the entry is null.
        /// </summary>
        public bool playFile(CsongSave songSave) {
            game.song.setMediaSource(songSave.songSource);
            Song song;
            if (songSave.songSource.Equals(Enums.SongSource.BuiltIn)) {
                song = game.song.builtInSong[songSave.mediaIdx];
            } else {
                if (game.song.currentMediaLibrary.IsDisposed) {
                    return false;
                }
                song = game.song.currentMediaLibrary.Songs[songSave.mediaIdx];
            }
            if (song != null) {
                MediaPlayer.Play(song);
                MediaPlayer.IsRepeating = false;
                return true;
            }
            throw new FileNotFoundException("No song found for song save = " + songSave.title);
        }

        public int getSongMagicNumber() {
            return this.currMagicNumber;
        }

        public void stopSong() {
            // Uses the cached state, so nothing is sent to MediaPlayer when it is already stopped.
            if (this.cachedMediaState != MediaState.Stopped) {
                MediaPlayer.Stop();
            }
        }

        static Color getFreqPowerColor_col, getFreqPowerColor_col1, getFreqPowerColor_col2;
        /// <summary>
        /// idx 1 selects colours 1 and 3, and any other idx selects 0 and 2. The first colour is
        /// returned when the raw, ungained frequency exceeds 0.55. The colour fields are static, so
        /// every instance shares them.
        /// </summary>
        public Color getFreqPowerColor(int i, int idx, bool invader = false) {
            switch (idx) {
                case 0:
                default:
                    getFreqPowerColor_col1 = game.colourMgr.getColour(0);
                    getFreqPowerColor_col2 = game.colourMgr.getColour(2);
                    break;

                case 1:
                    getFreqPowerColor_col1 = game.colourMgr.getColour(1);
                    getFreqPowerColor_col2 = game.colourMgr.getColour(3);
                    break;
            }

            if (visData.Frequencies[i] > 0.55f) {
                getFreqPowerColor_col = getFreqPowerColor_col1;
            } else {
                getFreqPowerColor_col = getFreqPowerColor_col2;
            }

            return getFreqPowerColor_col;
        }

        static Color getSamplePowerColor_col, getSamplePowerColor_col1, getSamplePowerColor_col2;
        /// <summary>
        /// Same choice as getFreqPowerColor, but it tests the absolute raw sample, so strong
        /// negative swings also pick the first colour.
        /// </summary>
        public Color getSamplePowerColor(int i, int idx, bool append = false) {
            switch (idx) {
                case 0:
                default:
                    getSamplePowerColor_col1 = game.colourMgr.getColour(0);
                    getSamplePowerColor_col2 = game.colourMgr.getColour(2);
                    break;

                case 1:
                    getSamplePowerColor_col1 = game.colourMgr.getColour(1);
                    getSamplePowerColor_col2 = game.colourMgr.getColour(3);
                    break;
            }

            if (Math.Abs(visData.Samples[i]) > 0.55f) {
                getSamplePowerColor_col = getSamplePowerColor_col1;
            } else {
                getSamplePowerColor_col = getSamplePowerColor_col2;
            }

            return getSamplePowerColor_col;
        }

        /// <summary>
        /// Remaining seconds; returns 0 when stopped unless ignoreStopped is true, in which case it
        /// uses the frozen timePlayed.
        /// </summary>
        public float getSongFloatLeftInSecs(bool ignoreStopped = false) {
            if (!ignoreStopped && isTrackStopped()) {
                return 0;
            }
            return this.currDuration - this.timePlayed;
        }

        /// <summary>
        /// Returns the fraction played: 60 s of 240 s gives 0.25, and a stopped track gives 1.
        /// </summary>
        public float getSongFloatLeft() {
            if (isTrackStopped()) {
                return 1;
            }
            return this.timePlayed / this.currDuration;
        }

        public float getSongTimePlayedInSecs() {
            return this.timePlayed;
        }

        /// <summary>
        /// The complement of getSongFloatLeft: 0.75 in the same example, and 0 when stopped.
        /// </summary>
        public float getSongFloatToGo() {
            if (isTrackStopped()) {
                return 0;
            }
            return 1 - (this.timePlayed / this.currDuration);
        }

        public bool songFinished() {
            if (startDelay > 0) {
                return false;
            }
            if (isTrackStopped()) {
                return true;
            }
            return false;
        }

        public string getCurrSongTitleFast(bool useRadioStation) {
            return currTitleFast;
        }

        public void setCurrSongTitleFast(string title) {
            currTitleFast = title;
        }

        /// <summary>
        /// Adds 18, each UTF-16 code of the title and the whole seconds of currDuration, then takes
        /// the absolute value. For title "AB" (65 + 66) and 200.7 s: 18 + 131 + 200 = 349. Callers
        /// set currDuration just before calling.
        /// </summary>
        public int calcMagicNumber() {
            int magic = 0;
            string secret;
            int i;
            if (this.playingRandom) {
                secret = this.randomTag.title;
            } else {
                secret = this.currTag.title;
            }

            magic = 18;
            for (i = 0; i < secret.Length; i++) {
                magic += secret[i];
            }

            magic += (int)this.getCurrSongDurationFloat();

            game.debugMsg("Magic Num = " + magic);

            return Math.Abs(magic);
        }

        public string getCurrSongTitle() {
            return currTag.title;
        }
        public string getCurrSongAlbum() {
            return currTag.album;
        }
        public string getCurrSongArtist() {
            return currTag.artist;
        }

        public string getCurrSongDurationString() {
            return currTag.duration;
        }

        public float getCurrSongDurationFloat() {
            return currDuration;
        }

        public int getCurrSongScore() {
            return currScore;
        }

        public float getCurrSongPercentComplete() {
            return currPercentComplete;
        }

        /// <summary>
        /// The pause, unpause and resume methods act only from the matching cached state, so
        /// repeated calls do nothing.
        /// </summary>
        public void pauseSong() {
            if (this.cachedMediaState == MediaState.Playing) {
                MediaPlayer.Pause();
            }
        }

        public void unpauseSong() {
            if (this.cachedMediaState == MediaState.Paused) {
                MediaPlayer.Resume();
            }
        }

        /// <summary>
        /// Compares the save against tags built from it by getTags: title and artist ignore case,
        /// and the duration strings must match exactly.
        /// </summary>
        public bool validTags(CsongSave ss) {
            STag tmpTag = new STag();
            this.getTags(ss, ref tmpTag);
            if (!ss.title.Equals(tmpTag.title, StringComparison.OrdinalIgnoreCase)) {
                return false;
            }
            if (ss.duration != tmpTag.duration) {
                return false;
            }
            if (!ss.artist.Equals(tmpTag.artist, StringComparison.OrdinalIgnoreCase)) {
                return false;
            }
            return true;
        }

        public bool isTrackStopped() {
            return this.cachedMediaState == MediaState.Stopped;
        }
        /// <summary>
        /// Requires currentSong to be set; playRandomSong and playSong assign it first.
        /// </summary>
        public float getTrackDuration() {
            return currentSong.fduration;
        }

        /// <summary>
        /// Replaces the caller's tag with a new STag holding the save's album, artist, title and
        /// duration string.
        /// </summary>
        public void getTags(CsongSave ss, ref STag tag) {
            tag = new STag();
            tag.album = ss.album;
            tag.artist = ss.artist;
            tag.title = ss.title;
            tag.duration = ss.duration;
        }

        public void setMusicVolume(float vol) {
            MediaPlayer.Volume = vol;
        }

        public void resume() {
            if (this.cachedMediaState == MediaState.Paused) {
                MediaPlayer.Resume();
            }
        }

        public bool canPlayFile(CsongSave songSave) {
            return true;
        }

        public float getTimePlayed() {
            return timePlayed;
        }

        public bool isPlaying() {
            return this.cachedMediaState == MediaState.Playing;
        }
    }
}

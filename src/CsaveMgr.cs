/*
 * Persists the player's progress to a single binary file inside an XNA storage container and
 * restores it. A storage device is chosen first through the guide's selector (startStorageSelector
 * or requestStorageDevice), whose callback opens the container that every later save and load
 * needs; without an open container both return without doing anything. Saving writes achievements,
 * statistics, settings, perks and per-song records in one fixed order, and loading resets
 * everything to defaults and then reads the values back in that same order. The BinaryReader and
 * BinaryWriter calls carry no field tags, so any change to the order or value types on one side
 * must be mirrored on the other.
 */
using System;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using System.IO;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Beat_Hazard_XNA
{
    public class CsaveMgr
    {
        /// <summary>
        /// Container name passed to BeginOpenContainer; FILENAME is the only file opened inside it.
        /// </summary>
        const string CONTAINER_NAME = "Beat Hazard Ultra";
        const string FILENAME = "BeatHazardUltra2.sav";
        Game1 game;
        int saveRand, saveRandHack;
        public bool saveToSteam;
        /// <summary>
        /// Set when a load finishes, including the case where no save file exists yet and the
        /// defaults are kept.
        /// </summary>
        public bool gameLoaded;
        public bool bencrypt;
        /// <summary>
        /// Device picked in the guide's selector; null until a selection completes, and cleared
        /// again by clearStorageDevice.
        /// </summary>
        public StorageDevice storageDevice;
        /// <summary>
        /// Open container for the selected device; saves and loads need it to be non-null and not
        /// disposed.
        /// </summary>
        StorageContainer container;
        /// <summary>
        /// True while a selector opened through InitStorageDeviceSelector is pending, so
        /// requestStorageDevice does not open a second one.
        /// </summary>
        bool deviceRequest;
        /// <summary>
        /// Raised by startStorageSelector and lowered when its callback runs or when the selector
        /// cannot be shown, so callers can poll it.
        /// </summary>
        public bool waitingForDeviceSelect;

        /// <summary>
        /// One song-save record as read from the file; DoLoadSongSaveFromStorageDevice reuses a
        /// single instance for every record and passes its fields to addSaveSong.
        /// </summary>
        public class SsaveGameData
        {
            public int mediaIdx;
            public Enums.SongSource songSource;
            public string title;
            public string album;
            public string artist;
            public string duration;
            public float fduration;
            public float percentComplete;
            public int score;
            public Enums.Edifficulty difficulty;
        }

        public CsaveMgr()
        {
            gameLoaded = false;
            saveToSteam = false;
            bencrypt = true;
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        public void requestSave()
        {
            DoSaveGame();
        }

        public void requestLoad()
        {
            DoLoadGame();
        }

        /// <summary>
        /// Shows the device selector with GotStorageDevice as the callback.
        /// </summary>
        public void startStorageSelector()
        {
            waitingForDeviceSelect = true;
            InitStorageDeviceSelector(GotStorageDevice);
        }

        /// <summary>
        /// A null result means InitStorageDeviceSelector found a connected device and an open
        /// container and called back directly, so only the waiting flag is cleared.
        /// </summary>
        void GotStorageDevice(IAsyncResult result)
        {
            if (result != null)
            {
                if (container == null || container.IsDisposed)
                {
                    StorageDeviceSelected(result);
                }
            }
            waitingForDeviceSelect = false;
        }

        /// <summary>
        /// Writes nothing when audioMgr.banned is set or no container is open, so a save requested
        /// before device selection is dropped.
        /// </summary>
        void DoSaveGame()
        {
            game.debugMsg("Saving Game");

            if (game.audioMgr.banned)
                return;

            if (container == null || container.IsDisposed)
                return;

            saveRand = 0;

            SaveToStorageDevice();
        }

        void SaveToStorageDevice()
        {
            // game.vanilla is forced false while the data is written and given back its earlier
            // value once the file is closed.
            bool savedVanilla = game.vanilla;
            game.vanilla = false; //switch to non-vanilla for save file
            saveToSteam = false;
            Stream s;
            BinaryWriter file;
            GetFileStreamForWrite(out s, out file);

            if (file == null)
                return;

            // Exactly 42 achievement flags are written, and the load loop reads the same count.
            for (int i = 0; i < 42; i++)
                Write(file, game.achievementMgr.info[i].achieved);

            Write(file, game.achievementMgr.ac_score);
            Write(file, game.statsMgr.getAlbumsClared());
            Write(file, game.statsMgr.getTimePlayed());
            Write(file, game.statsMgr.getTotalPointsScored());
            Write(file, game.statsMgr.getTracksCleared());
            Write(file, game.statsMgr.getSurvivalHighscore());
            Write(file, game.statsMgr.getSurvivalBestTime());
            Write(file, game.masterVolume);
            Write(file, game.sfxVolume);
            Write(file, game.menuIntensity);
            Write(file, game.noRumble);
            Write(file, game.statsMgr.getCash());

            // Each of the 23 perks is stored as a triple: unlocked flag, level bought, enabled
            // flag. In trial mode the triple is always false, -1, false whatever the real perk
            // state, so a trial save holds no perk progress.
            for (int i = 0; i < 23; i++)
            {
                Enums.Eperk eperk = (Enums.Eperk)i;

                if (game.isTrialMode)
                {
                    Write(file, false);
                    Write(file, -1);
                    Write(file, false);
                }
                else
                {
                    Write(file, game.perkMgr.isUnlocked(0, eperk, true));
                    Write(file, game.perkMgr.getLevelBought(0, eperk, true));
                    Write(file, game.perkMgr.isEnabled(0, eperk, false, true));
                }
            }

            Write(file, game.statsMgr.getBossRushHighScore());

            Write(file, game.statsMgr.getBossRushHighWave());

            Write(file, game.statsMgr.getMissileKills());
            Write(file, game.statsMgr.getBeamKills());
            Write(file, game.statsMgr.getNumReflects());

            Write(file, game.usedPowerUp[(int)Enums.ESlowMo.ESlowMo_SlowMo]);
            Write(file, game.usedPowerUp[(int)Enums.ESlowMo.ESlowMo_Shield]);
            Write(file, game.usedPowerUp[(int)Enums.ESlowMo.ESlowMo_Squat]);

            Write(file, game.statsMgr.getHead2HeadWins());

            Write(file, game.gameSettingsUI.defaultDifficultySetting);
            Write(file, game.gameSettingsUI.defaultVisualSetting);
            Write(file, game.shipFireSFX);
            Write(file, game.goldShipUnlocked);
            Write(file, game.goldShipFirstUnlock);

            Write(file, game.goldShip[(int)Enums.EgameType.EgameType_Classic]);
            Write(file, game.shipDrift[(int)Enums.EgameType.EgameType_Classic]);

            // Song records are appended after every fixed-size field, and the load side reads them
            // in the same place.
            DoSaveSongSaveToStorageDevice(file, s);
            game.debugMsg("Save Finished");
            file.Close();
            file.Dispose();
            s.Close();
            s.Dispose();
            game.vanilla = savedVanilla;
        }

        void DoLoadGame()
        {
            saveRand = 0;

            LoadFromStorageDevice();
        }

        /// <summary>
        /// Resets all progress before reading, so a missing file, or game.newSaveGame being set,
        /// leaves the defaults from ClearSaveGame in place and marks this as a first run.
        /// </summary>
        void LoadFromStorageDevice()
        {
            if (container == null || container.IsDisposed)
                return;


            ClearSaveGame();

            if (!container.FileExists(FILENAME)|| game.newSaveGame)
            {
                //no save yet
                game.playerMgr.addDefaultSongs();
                gameLoaded = true;
                game.firstTimeRun = true;
                return;
            }

            // Each read below must match the type and position of the matching Write in
            // SaveToStorageDevice, or every later value is taken from the wrong bytes.
            Stream s = container.OpenFile(FILENAME, FileMode.Open);
            BinaryReader file = new BinaryReader(s);

            saveToSteam = false;

            int i = 0;
            for (i = 0; i < 42; i++)
                game.achievementMgr.info[i].achieved = ReadBool(file);

            game.achievementMgr.ac_score = ReadInt(file);
            game.statsMgr.setAlbumsClared(ReadInt(file));
            game.statsMgr.setTimePlayed(ReadDouble(file));
            game.statsMgr.setTotalPointsScored(ReadDouble(file));
            game.statsMgr.setTracksCleared(ReadInt(file));
            game.statsMgr.setSurvivalHighscore(ReadDouble(file));
            game.statsMgr.setSurvivalBestTime(ReadFloat(file));
            float mvol = ReadFloat(file);
            game.masterVolume = mvol;

            // The loaded volume is also passed to the music player so playback uses it straight
            // away.
            game.music.setMusicVolume(mvol);
            game.sfxVolume = ReadFloat(file);
            game.menuIntensity = ReadFloat(file);
            game.noRumble = ReadBool(file);

            game.statsMgr.setCash(ReadInt(file));

            for (i = 0; i < 23; i++)
            {
                Enums.Eperk eperk = (Enums.Eperk)i;

                // Perk triples are read in the same unlocked, level, enabled order in which they
                // were written.
                game.perkMgr.unlock(0, eperk, ReadBool(file));
                int lbought = ReadInt(file);
                game.perkMgr.setLevelBought(0, eperk, lbought);
                game.perkMgr.enablePerk(0, eperk, ReadBool(file));
            }

            game.statsMgr.setBossRushHighScore(ReadDouble(file));

            game.statsMgr.setBossRushHighWave(ReadInt(file));

            game.statsMgr.setMissileKills(ReadInt(file));
            game.statsMgr.setBeamKills(ReadInt(file));
            game.statsMgr.setNumReflects(ReadInt(file));

            game.usedPowerUp[(int)Enums.ESlowMo.ESlowMo_SlowMo] = ReadInt(file);
            game.usedPowerUp[(int)Enums.ESlowMo.ESlowMo_Shield] = ReadInt(file);
            game.usedPowerUp[(int)Enums.ESlowMo.ESlowMo_Squat] = ReadInt(file);

            game.statsMgr.setHead2HeadWins(ReadInt(file));

            game.gameSettingsUI.defaultDifficultySetting = ReadInt(file);
            game.gameSettingsUI.defaultVisualSetting = ReadInt(file);
            game.shipFireSFX = ReadBool(file);
            game.goldShipUnlocked = ReadBool(file);
            game.goldShipFirstUnlock = ReadBool(file);

            game.goldShip[(int)Enums.EgameType.EgameType_Classic] = ReadBool(file);
            game.shipDrift[(int)Enums.EgameType.EgameType_Classic] = ReadBool(file);

            game.song.createSongList();
            // A failure while reading song records is logged and loading carries on, so the
            // settings and stats already read are kept.
            try
            {
                DoLoadSongSaveFromStorageDevice(file, s);
            }
            catch(Exception e)
            {
                game.debugMsg("Error loading song save: " + e.Message);
            }

                game.playerMgr.addDefaultSongs();

            game.setHacks();
            gameLoaded = true;
            game.debugMsg("Finished Loading");
            file.Close();
            file.Dispose();
            s.Close();
            s.Dispose();
        }

        /// <summary>
        /// Restores defaults: song saves cleared, all 42 achievements and the listed stats zeroed,
        /// cash set to 1000, and perks reset through perkMgr.reset.
        /// </summary>
        void ClearSaveGame()
        {
            game.playerMgr.clearSaveSongs();

            //achievements
            for (int i = 0; i < 42; i++)
                game.achievementMgr.info[i].achieved = false;

            game.achievementMgr.ac_score = 0;

            game.statsMgr.setAlbumsClared(0);
            game.statsMgr.setTimePlayed(0);
            game.statsMgr.setTotalPointsScored(0);
            game.statsMgr.setTracksCleared(0);
            game.statsMgr.setSurvivalHighscore(0);
            game.statsMgr.setSurvivalBestTime(0);
            game.statsMgr.setCash(1000);
            game.statsMgr.setBossRushHighScore(0);
            game.statsMgr.setMissileKills(0);
            game.statsMgr.setBeamKills(0);
            game.statsMgr.setNumReflects(0);
            game.perkMgr.reset();
        }

        void Write(BinaryWriter file, bool n)
        {
            file.Write(n);
        }

        void Write(BinaryWriter file, float n)
        {
            file.Write(n);
        }

        void Write(BinaryWriter file, double n)
        {
            file.Write(n);
        }

        void Write(BinaryWriter file, int n)
        {
            file.Write(n);
        }

        void Write(BinaryWriter file, long n)
        {
            file.Write(n);
        }

        /// <summary>
        /// A null string becomes empty because BinaryWriter.Write(string) throws on null; it comes
        /// back from the file as an empty string.
        /// </summary>
        void Write(BinaryWriter file, string n)
        {
            if (string.IsNullOrEmpty(n))
                n = "";

            file.Write(n);
        }

        bool ReadBool(BinaryReader file)
        {
            return file.ReadBoolean();
        }

        float ReadFloat(BinaryReader file)
        {
            return file.ReadSingle();
        }

        double ReadDouble(BinaryReader file)
        {
            return file.ReadDouble();
        }

        int ReadInt(BinaryReader file)
        {
            return file.ReadInt32();
        }

        long ReadLong(BinaryReader file)
        {
            return file.ReadInt64();
        }

        string ReadString(BinaryReader file)
        {
            return file.ReadString();
        }

        /// <summary>
        /// Reads an int count followed by that many records of index, source, four strings, two
        /// floats, score and difficulty, matching DoSaveSongSaveToStorageDevice field for field.
        /// </summary>
        void DoLoadSongSaveFromStorageDevice(BinaryReader file, Stream s)
        {
            saveToSteam = false;
            saveRand = 0;
            SsaveGameData sg = new SsaveGameData();
            game.playerMgr.clearSaveSongs();

            int numSongSaves = ReadInt(file);

            game.debugMsg("Loading game: SongSave = " + numSongSaves);
            for (int i = 0; i < numSongSaves; i++)
            {
                sg.mediaIdx = ReadInt(file);
                sg.songSource = (Enums.SongSource)ReadInt(file);
                sg.title = ReadString(file);
                sg.album = ReadString(file);
                sg.artist = ReadString(file);
                sg.duration = ReadString(file);
                sg.fduration = ReadFloat(file);
                sg.percentComplete = ReadFloat(file);
                // Progress above 1 is capped, e.g. a stored 1.25 loads as 1.
                sg.percentComplete = Math.Min(1, sg.percentComplete); //clamp to 100%
                sg.score = ReadInt(file);
                // Difficulty is stored as an int but only its low byte is kept, e.g. 258 loads as
                // 2.
                sg.difficulty = (Enums.Edifficulty)(byte)ReadInt(file);

                game.playerMgr.addSaveSong(sg.mediaIdx, sg.songSource, sg.title,
                    sg.album, sg.artist, sg.duration,
                    sg.fduration, sg.score, sg.percentComplete,
                    sg.difficulty, false);
            }

            game.debugMsg("Loaded SongSaves");

            game.debugMsg("Done Load Song Saves");
        }

        void DoSaveSongSaveToStorageDevice(BinaryWriter file, Stream s)
        {
            saveToSteam = false;
            saveRand = 0;

            // At most 50000 records are written. When there are more, the list is sorted by score
            // first, so the records kept are the first 50000 in score order and the rest are not
            // saved.
            int n = game.playerMgr.getNumSongSaves();
            if (n > 50000)
            {
                n = 50000; //overflow fix
                game.playerMgr.setSortType(Enums.EsortType.EsortType_Score);
                game.playerMgr.sortSongs(); //make sure the "worst" scores are deleted
            }

            game.debugMsg("Saving " + n + " Songsave");
            // The count goes before the records so the loader knows how many to read.
            Write(file, n);
            for (int i = 0; i < n; i++)
            {
                CsongSave ss = game.playerMgr.getSongSave(i);
                Write(file, ss.mediaIdx);
                Write(file, (int)ss.songSource);
                Write(file, ss.title);
                Write(file, ss.album);
                Write(file, ss.artist);
                Write(file, ss.duration);
                Write(file, ss.fduration);
                Write(file, ss.percentComplete);
                Write(file, ss.score);
                Write(file, (int)ss.difficulty);
            }
            game.debugMsg("Saved SongSave");
        }

        /// <summary>
        /// FileMode.Create replaces any existing save. If opening fails, the container is disposed
        /// and the device dropped, file stays null and the caller returns without writing; later
        /// saves are skipped until a device is selected again.
        /// </summary>
        void GetFileStreamForWrite(out Stream s, out BinaryWriter file)
        {
            s = null;
            file = null;
            try
            {
                s = container.OpenFile(FILENAME, FileMode.Create);
                file = new BinaryWriter(s);
            }
            catch(Exception e)
            {
                clearStorageDevice();
                game.debugMsg("Error loading song save: " + e.Message);
            }
        }

        void GetFileStreamForRead(out Stream s, out BinaryReader file, FileMode mode)
        {
            s = container.OpenFile(FILENAME, mode);
            file = new BinaryReader(s);
        }

        /// <summary>
        /// Opens the guide's device selector only when there is no connected device or no open
        /// container. If the guide is already showing, the request is dropped and the flags
        /// cleared; if device and container are both ready, the callback is called at once with a
        /// null result.
        /// </summary>
        void InitStorageDeviceSelector(AsyncCallback callback)
        {
            if (storageDevice == null || !storageDevice.IsConnected || container == null || container.IsDisposed)
            {
                if (!Guide.IsVisible)
                {
                    deviceRequest = true;
                    storageDevice = null;

                    try
                    {
                        StorageDevice.BeginShowSelector(game.playerIndex[0], callback, null);
                    }
                    catch(GuideAlreadyVisibleException)
                    {
                        deviceRequest = false;
                        waitingForDeviceSelect = false;
                        //ignore only way is to use polling
                    }
                }
                else
                {
                    waitingForDeviceSelect = false;
                }
            }
            else
            {
                callback(null);
            }
        }

        /// <summary>
        /// True only while a device is held and still connected; it says nothing about whether the
        /// container is open.
        /// </summary>
        public bool getStorageDevice()
        {
            return (storageDevice != null && storageDevice.IsConnected);
        }

        /// <summary>
        /// Disposing the container makes DoSaveGame and LoadFromStorageDevice return early until a
        /// new device is selected.
        /// </summary>
        public void clearStorageDevice()
        {
            if(container!=null)
            container.Dispose();

            storageDevice = null;
        }

        /// <summary>
        /// Returns true when a connected device exists or a selector was just opened, and false
        /// when one is already pending or the guide is visible. The connected check comes first, so
        /// StorageDeviceSelected is never reached from here with a null result.
        /// </summary>
        public bool requestStorageDevice()
        {
            if (storageDevice != null && storageDevice.IsConnected)
                return true;

            if (!deviceRequest && !Guide.IsVisible)
            {
                InitStorageDeviceSelector(StorageDeviceSelected);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Completes the selector. If a device was chosen and no container is open, the container
        /// is opened synchronously by blocking on its wait handle and kept only if the device is
        /// still connected. deviceRequest is cleared at the end so another selector may be shown.
        /// </summary>
        void StorageDeviceSelected(IAsyncResult result)
        {
            storageDevice = StorageDevice.EndShowSelector(result);

            if (storageDevice != null)
            {
                if (container == null || container.IsDisposed)
                {
                    IAsyncResult res = storageDevice.BeginOpenContainer(CONTAINER_NAME, null, null);
                    res.AsyncWaitHandle.WaitOne();

                    if(storageDevice!=null && storageDevice.IsConnected)
                    {
                        container = storageDevice.EndOpenContainer(res);
                        res.AsyncWaitHandle.Close();
                    }
                }
            }
            result.AsyncWaitHandle.Close();
            deviceRequest = false;
        }

        public void process()
        {
        }
    }
}

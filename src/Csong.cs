/*
 * Manages the game's music sources: 24 built-in songs loaded from content, and the Xbox or PC
 * media library chosen as the current source. setMediaSource picks the library that readSongs
 * walks, so it must be called before a scan. findAllSongsOnDevice is polled each frame. Its first
 * call starts readSongs on a background thread, which records every song through playerMgr, and
 * later calls return true once songListRead is set. resetGetSongOnDevice must run before another
 * scan, because readingSongList stays true after the first start.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

using System.Collections;
using System.Threading;


namespace Beat_Hazard_XNA
{
    public class Csong 
    {
        /// <summary>
        /// Must match the number of Load calls in loadContent, which fill builtInSong from index 0
        /// to 23.
        /// </summary>
        public const int numBuiltInSongs = 24;
    
        Game1                   game;
        bool                    songListRead;
        bool                    readingSongList;
        public int               totalSongs;
        public int               numReadSongs;

        MediaLibrary            xboxMediaLibrary;
        MediaLibrary            PCMediaLibrary;
        ICollection<MediaSource> mediaSources;

        public Enums.SongSource currentSource;
        public MediaLibrary        currentMediaLibrary;

        /// <summary>
        /// Set true by initMediaSource when a PC media source is found, and not cleared there when
        /// none is.
        /// </summary>
        public bool PCAvailable;
        /// <summary>
        /// When true, readSongs looks up album and artist names and sets readTitle; when false,
        /// every song gets the placeholder names.
        /// </summary>
        public bool fullScan;
        /// <summary>
        /// Checked after each song in readSongs. Setting it ends the loop early, but songListRead
        /// is still set afterwards.
        /// </summary>
        public bool stopScan;


        public  bool isSongListRead() { return songListRead; }
        public string readTitle = " ";

        //build in songs
        public Song[]       builtInSong = new Song[numBuiltInSongs];


        //CONSTRUCTOR
        //---------------------------------------------------------------------
        public Csong()
        {
            readingSongList = false;
        }


        //INITIALISE
        //---------------------------------------------------------------------
        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        //LOAD CONTENT
        //---------------------------------------------------------------------
        public void loadContent()
        {
            int i = 0;


            builtInSong[i++ ] = game.Content.Load<Song>(@"Music\xu_AsymmetricGrind");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_Ambrient");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_xf_AndroidNation");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_xk_beastmode");
              builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_jf_BeginningTrancemission");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_xf_ElectroInjecto");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_xf_Enigma");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_rs_IThinkItsGonnaRain");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_jf_Ouverture");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_rs_RattledSnake");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_rs_SanDiego_Radio");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_jf_StadiumWave");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_xk_syntax");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_xf_TakeKontrol");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_Tendril");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_rs_TheRedshirtAnthem");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_jf_Transmutation");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_Typewriter");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_SmileThroughTheStars");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_nwfas_TheLighthouse");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_nwfas_ClarityMaster");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_dj_WhoWillBeThere");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_dj_Pillium");
            builtInSong[i++] = game.Content.Load<Song>(@"Music\xu_kim_bigshot");
        }


        //CREATE SONG LIST
        //---------------------------------------------------------------------
        public void createSongList()
        {
        }

        //MEDIA SOURCE
        //---------------------------------------------------------------------
        public void initMediaSource()
        {
            PCMediaLibrary		= null;
            xboxMediaLibrary	= null;
        	
			// If several sources share a type, the last one listed wins. With no Xbox source,
			// xboxMediaLibrary stays null and is still made current.
			mediaSources = MediaSource.GetAvailableMediaSources();
            foreach (MediaSource mediaSource in mediaSources)
            {
                if (mediaSource.MediaSourceType == MediaSourceType.Xbox)
                {
                    xboxMediaLibrary = new MediaLibrary(mediaSource);
                }
                if (mediaSource.MediaSourceType == MediaSourceType.PC)
                {
                    PCMediaLibrary	= new MediaLibrary(mediaSource);
                    PCAvailable		= true;
                }

            }
			
            currentSource = Enums.SongSource.Xbox;
            currentMediaLibrary = xboxMediaLibrary;
        }

        /// <summary>
        /// A PC request with PCAvailable false matches neither of the first two branches and ends
        /// as BuiltIn, which still points currentMediaLibrary at the Xbox library.
        /// </summary>
        public void setMediaSource(Enums.SongSource s )
        {
            if (PCAvailable && s == Enums.SongSource.PC)
            {
                currentSource = Enums.SongSource.PC;
                currentMediaLibrary = PCMediaLibrary;
            }
            else if (s == Enums.SongSource.Xbox)
            {
                currentSource = Enums.SongSource.Xbox;
                currentMediaLibrary = xboxMediaLibrary;
            }
            else
            {
                currentSource = Enums.SongSource.BuiltIn;
                currentMediaLibrary = xboxMediaLibrary;
            }
        }


        /// <summary>
        /// BuiltIn gives 0, and so does PC when no PC source was found.
        /// </summary>
        public int getNumSongsFromSource(Enums.SongSource s)
        {
            if (PCAvailable && s == Enums.SongSource.PC)
            {
                return PCMediaLibrary.Songs.Count();
            }
            else if (s == Enums.SongSource.Xbox)
            {
                return xboxMediaLibrary.Songs.Count();
            }
            
            return 0;
        }



        //SERIALIZE
        //-------------------------
        public void readSongs()
        {
            int songIndex = 0;
            int songSaveIdx;

            TimeSpan tSp;
            float duration;

            string albumName, artistName;

            bool pcSongLookup;
            CsongSave songSave = null;

            //title
            if (currentSource == Enums.SongSource.PC)
            {
                albumName = "PC Album";
                artistName = "PC Artist";
            }
            else 
            {
                albumName = "Xbox Album";
                artistName = "Xbox Artist";
            }
            readTitle ="";


            // totalSongs is fixed before the loop and numReadSongs rises by one per song, so the
            // pair shows scan progress; after stopScan the count ends short of the total.
            totalSongs = currentMediaLibrary.Songs.Count();
            numReadSongs = 0;

            //mark all songs to be rescanned
            if (currentSource != Enums.SongSource.PC || !fullScan)
            {
                game.playerMgr.markAllSongsForRescan(currentSource);
            }

            //step through each song in media player
            foreach (Song song in currentMediaLibrary.Songs)
            {
                tSp = song.Duration;
                duration = (float)tSp.TotalSeconds;

                string songName = song.Name;

                if (fullScan)
                {

            
                    //only look up PC song info if they have changed
                    pcSongLookup = false;
                    // Songs are matched on name and duration in seconds, and -1 means no saved
                    // entry. An entry still holding the placeholder artist came from a non-full
                    // scan, so its names are fetched again.
                    songSaveIdx = game.playerMgr.findSong(songName, duration);
                    if (songSaveIdx == -1)
                    {
                        pcSongLookup = true;
                    }
                    else
                    {
                        songSave = game.playerMgr.getSongSave(songSaveIdx);
                        if (songSave.artist == "PC Artist")
                        {
                            pcSongLookup = true;
                        }
                    }



                    //only look up album and artist if not already known
                    if (pcSongLookup)
                    {
                        albumName = song.Album.Name;
                        artistName = song.Artist.Name;
                    }
                    else
                    {
                        // Known songs reuse their saved names instead of a fresh album and artist
                        // lookup.
                        albumName = songSave.album;
                        artistName = songSave.artist;
                    }
                    // readTitle is updated only during a full scan; otherwise it stays empty.
                    readTitle = songName + " - " + albumName;

                }

                //update all song info
                game.playerMgr.addSaveSong(songIndex,
                                            currentSource,
                                            songName,
                                            albumName,
                                            artistName,
                                            Game1.TimeSpanToString(tSp),
                                            duration);
                                            

                // songIndex is the position in the library walk and is passed to addSaveSong
                // before it rises, so the first song read gets 0.
                songIndex++;
                numReadSongs++;

                if (stopScan )
                    break;

            }
            
            //remove any songs marked to be rescanned that were not found
            if (currentSource != Enums.SongSource.PC || !fullScan)
            {
                game.playerMgr.removeMarkedSongs(currentSource);
            }

            //confirm song list has been written
            songListRead = true;
            

        }

        /// <summary>
        /// Returns the scan to its starting state, so the next findAllSongsOnDevice call starts a
        /// new thread.
        /// </summary>
        public void resetGetSongOnDevice()
        {
            stopScan = false;
            totalSongs = 0;
            numReadSongs = 0;
            readingSongList = false;
            songListRead = false;
        }

        public void doAsyncRead()
        {
            readSongs();
        }


        public bool findAllSongsOnDevice()
        {
            if (!readingSongList)
            {
                readingSongList = true;
                // A background thread does not keep the process alive on exit, and the caller
                // keeps polling instead of waiting for the read.
                new Thread((ThreadStart)delegate()
                {
                    doAsyncRead();
                }) { IsBackground = true }.Start();

            }

            if (songListRead)
            {
                // Once the read is done, every call adds the default songs before returning true.
                game.playerMgr.addDefaultSongs();
                return true;
            }
            else
                return false;
        
        }


    }
}

/*
 * Keeps the list of known songs with each one's best score, completion and difficulty, and picks,
 * orders and prunes entries from it. addSaveSong merges an incoming song into the list by matching
 * it with findSong, keeping the best results. addDefaultSongs feeds the built-in tracks through
 * addSaveSong. sortSongsFast reorders the list in place, so an index returned by a picker stays
 * valid only until the next sort, clear or removal. Most pickers and findSong skip PC-sourced
 * entries while game.song.PCAvailable is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Beat_Hazard_XNA
{
    /// <summary>
    /// One saved song. The *_UPR fields are upper-case copies used for sorting, and fduration is in
    /// seconds and also serves as part of the match key.
    /// </summary>
    public class CsongSave
    {
        public int mediaIdx; //used temporarily to refresh xbox360 content
        public Enums.SongSource songSource;
        public string title;
        public string album;
        public string artist;
        public string TITLE_UPR;
        public string ALBUM_UPR;
        public string ARTIST_UPR;
        public string duration;
        public float fduration;
        public float percentComplete;
        public int score;
        public Enums.Edifficulty difficulty;
    }

    public class CplayerMgr
    {
        private Game1 game;
        private List<CsongSave> songSave;
        private Enums.EsortType sortType;

        /// <summary>
        /// Permutation buffer for sortSongsFast. It has 100000 slots, so the list must not grow
        /// past that size.
        /// </summary>
        private int[] idxList = new int[100000]; //random access

        public CplayerMgr()
        {
        }

        public void init(Game1 gamePtr)
        {
            songSave = new List<CsongSave>();
            game = gamePtr;
            sortType = Enums.EsortType.EsortType_Title;
        }

        public void addSaveSong(int idx, Enums.SongSource songSource, string title, string album, string artist, string duration, float fduration, int score = 0, float percentComplete = 0, Enums.Edifficulty difficulty = Enums.Edifficulty.Edifficulty_Easy, bool justAdd = false)
        {
            int songIdx = -1;
            bool hasScore = true;

            // Entries with an empty title or shorter than 30 seconds are ignored, not stored.
            if (title.Length == 0)
            {
                return;
            }

            if (fduration < 30)
            {
                return; //min 30 second songs
            }

            // justAdd skips the lookup and always appends a new entry, even when a match exists.
            if (!justAdd)
            {
                songIdx = findSong(title, fduration);
            }
            if (songIdx == -1 || justAdd == true)
            {
                hasScore = false;
                CsongSave ns = new CsongSave();
                songSave.Add(ns);
                songIdx = songSave.Count - 1;
                songSave[songIdx].score = 0;
                songSave[songIdx].percentComplete = percentComplete;
                songSave[songIdx].difficulty = difficulty;
            }

            //score is always going to be the highest
            //complete is always going to be the highest too, unless we are playing a new song from a higher difficulty... force percentComplete = 1.0f, and difficulty.

            CsongSave song = songSave[songIdx];

            song.mediaIdx = idx;
            song.songSource = songSource;
            song.title = title;

            //Don't overwrite info otherwise.. unless we are a pc song
            if (!hasScore || album != "PC Album")
            {
                song.album = album;
                song.artist = artist;
            }

            song.duration = duration;
            song.fduration = fduration;

            if (score > song.score)
            {
                song.score = score;
            }

            // A full completion updates the difficulty only if the song was not yet complete or
            // the new difficulty is higher. A partial result replaces both percent and difficulty
            // only when it beats the stored percent. For example, 0.5 on hard followed by 0.7 on
            // easy stores 0.7 on easy.
            if (percentComplete == 1.0f)
            {
                if ((song.percentComplete != 1.0f) || (difficulty > song.difficulty))
                {
                    song.difficulty = difficulty;
                }
                song.percentComplete = percentComplete;
            }
            else if (percentComplete > song.percentComplete)
            {
                song.percentComplete = percentComplete;
                song.difficulty = difficulty;
            }



            // The upper-case copies are refreshed on every add so that sortSongsFast can compare
            // them directly.
            song.ALBUM_UPR = song.album.ToUpper();
            song.ARTIST_UPR = song.artist.ToUpper();
            song.TITLE_UPR = song.title.ToUpper();
        }

        public void addDefaultSongs()
        {
            // Each track goes through addSaveSong, so a track already matched by title and
            // duration is refreshed rather than duplicated, and keeps its score.
            addSaveSong(0, Enums.SongSource.BuiltIn, "=AsymmetricGrind=", "Beat Hazard Single", "stratkat/Daydream Anatomy", "03:01", 181, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(1, Enums.SongSource.BuiltIn, "Ambrient", "Beat Hazard Single", "Pulze (aka ganon95)", "02:01", 121, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(2, Enums.SongSource.BuiltIn, "Android Nation", "Beat Hazard Single", "{X-FaCtOr}", "03:11", 191, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(3, Enums.SongSource.BuiltIn, "Beast Mode", "Beat Hazard Single", "xKore", "04:19", 259, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(4, Enums.SongSource.BuiltIn, "Beginning Trancemission", "Beat Hazard Single", "Johnny Frizz", "03:51", 231, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(5, Enums.SongSource.BuiltIn, "Electro Injecto", "Beat Hazard Single", "{X-FaCtOr}", "03:22", 202, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(6, Enums.SongSource.BuiltIn, "Enigma", "Beat Hazard Single", "{X-FaCtOr}", "03:48", 228, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(7, Enums.SongSource.BuiltIn, "I Think It's Gonna Rain (revamped)", "Beat Hazard Single", "Redshirt Theory", "04:15", 255, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(8, Enums.SongSource.BuiltIn, "Ouverture", "Beat Hazard Single", "Johnny Frizz", "09:09", 549, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(9, Enums.SongSource.BuiltIn, "Rattled Snake", "Beat Hazard Single", "Redshirt Theory", "02:32", 152, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(10, Enums.SongSource.BuiltIn, "San Diego (radio edit)", "Beat Hazard Single", "Redshirt Theory", "04:39", 279, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(11, Enums.SongSource.BuiltIn, "Stadium Wave", "Beat Hazard Single", "Johnny Frizz", "04:03", 243, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(12, Enums.SongSource.BuiltIn, "Syntax", "Beat Hazard Single", "xKore", "03:36", 216, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(13, Enums.SongSource.BuiltIn, "Take Kontrol", "Beat Hazard Single", "{X-FaCtOr}", "03:04", 184, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(14, Enums.SongSource.BuiltIn, "Tendril", "Beat Hazard Single", "Dale Brennan", "05:28", 328, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(15, Enums.SongSource.BuiltIn, "The Redshirt Anthem", "Beat Hazard Single", "Redshirt Theory", "04:46", 286, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(16, Enums.SongSource.BuiltIn, "Transmutation", "Beat Hazard Single", "Johnny Frizz", "03:59", 239, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(17, Enums.SongSource.BuiltIn, "Typewriter", "Beat Hazard Single", "Dreams From Gin", "01:51", 111, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(18, Enums.SongSource.BuiltIn, "Smile Through The Stars", "Beat Hazard Single", "Comma King", "04:44", 284, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(19, Enums.SongSource.BuiltIn, "The Lighthouse", "Beat Hazard Single", "Last Days of Lorca", "03:34", 214, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(20, Enums.SongSource.BuiltIn, "Clarity Master", "Beat Hazard Single", "Last Days of Lorca", "02:48", 168, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(21, Enums.SongSource.BuiltIn, "Who Will Be There", "Beat Hazard Single", "Testudo", "05:14", 314, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(22, Enums.SongSource.BuiltIn, "Pillium", "Beat Hazard Single", "Testudo", "03:15", 195, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
            addSaveSong(23, Enums.SongSource.BuiltIn, "Mr. Bigshot", "Beat Hazard Single", "Tara Voss", "03:39", 219, 0, 0, Enums.Edifficulty.Edifficulty_Easy, false);
        }

        public int findSong(string title, float fduration)
        {
            // Entries with score -1 never match. Titles compare case-insensitively, and durations
            // must be exactly equal.
            for (int i = 0; i < songSave.Count; ++i)
            {
                if (songSave[i].score != -1)
                {
                    if (songSave[i].songSource != Enums.SongSource.PC || game.song.PCAvailable)
                    {
                        if (title.Equals(songSave[i].title, StringComparison.OrdinalIgnoreCase) && songSave[i].fduration == fduration)
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        public void sortSongs()
        {
            sortSongsFast();
        }

        public void sortSongsFast()
        {
            string s1, s2;
            float v1, v2;
            int i;
            int t;
            float complete1, complete2;

            bool swapSongs;
            bool v1tiesOntoV2;

            int idx1, idx2;

            t = 0;
            // The sort swaps indices rather than entries, starting from the identity permutation,
            // and the list is rebuilt from those indices afterwards.
            for (i = 0; i < 100000; ++i)
            {
                idxList[i] = i;
            }

            int songSaveCount = songSave.Count;

            // Gnome-style sort: compare neighbours, and after a swap step back so the moved entry
            // is compared with its new left neighbour.
            for (i = 0; i < songSaveCount - 1; i++)
            {
                idx1 = idxList[i];
                idx2 = idxList[i + 1];

                CsongSave ss1 = songSave[idx1];
                CsongSave ss2 = songSave[idx2];

                swapSongs = false;
                v1tiesOntoV2 = true;
                v1 = v2 = 0;
                s1 = s2 = null;

                complete1 = ss1.percentComplete;
                complete2 = ss2.percentComplete;

                // Text keys sort ascending, while score and completion sort descending. BHAlbum
                // sets both values to 0, so every pair ties and only completion orders them.
                switch (sortType)
                {
                    case Enums.EsortType.EsortType_Title: s1 = ss1.TITLE_UPR; s2 = ss2.TITLE_UPR; break;
                    case Enums.EsortType.EsortType_Album: s1 = ss1.ALBUM_UPR; s2 = ss2.ALBUM_UPR; break;
                    case Enums.EsortType.EsortType_Artist: s1 = ss1.ARTIST_UPR; s2 = ss2.ARTIST_UPR; break;
                    case Enums.EsortType.EsortType_Score: v1 = ss1.score; v2 = ss2.score; break;
                    case Enums.EsortType.EsortType_Complete: v1 = ss1.percentComplete; v2 = ss2.percentComplete; break;
                    case Enums.EsortType.EsortType_BHAlbum: v1 = 0; v2 = 0; break;
                }
                // An empty string goes after a non-empty one, and when one string is a prefix of
                // the other the shorter stays first. Otherwise the first differing character
                // decides, by char code.
                if (s1 != null)
                {
                    int t1 = s1.Length;
                    int t2 = s2.Length;
                    if (t1 == 0 && t2 != 0)
                    {
                        swapSongs = true;
                    }
                    // For text keys the tie flag is cleared here unless s1 is empty and s2 is not.
                    // That pair already swaps, so completion tie-breaking takes effect only for
                    // numeric keys.
                    if (t1 != 0 || t2 == 0)
                    {
                        v1tiesOntoV2 = false;
                    }
                    int m = Math.Min(t1, t2);
                    for (t = 0; t < m; t++)
                    {
                        if (s1[t] != s2[t])
                        {
                            if (s1[t] != s2[t])
                            {
                                v1tiesOntoV2 = false;
                            }
                            if (s1[t] > s2[t])
                            {
                                swapSongs = true;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    if (v1 < v2)
                    {
                        swapSongs = true;
                    }
                    if (v1 != v2)
                    {
                        v1tiesOntoV2 = false;
                    }
                }

                // When the keys tie, the entry with higher completion goes first.
                if (swapSongs == false)
                {
                    if (v1tiesOntoV2 == true && complete1 < complete2)
                    {
                        swapSongs = true;
                    }
                }

                if (swapSongs == true)
                {
                    idxList[i] = idx2;
                    idxList[i + 1] = idx1;
                    // Subtracting 2 and then the loop's i++ step back one pair. For example, a
                    // swap at i = 0 gives -2, which is clamped to -1 and then incremented back to
                    // 0.
                    i -= 2;
                    if (i < -1)
                    {
                        i = -1;
                    }
                }
            }

            // The rebuild works from a shallow copy: position i takes the entry originally at
            // idxList[i], and positions that did not move are skipped.
            List<CsongSave> cloneSave = new List<CsongSave>();
            for (i = 0; i < songSaveCount; ++i)
            {
                CsongSave ss = songSave[i];
                cloneSave.Add(ss);
            }

            for (i = 0; i < songSaveCount; ++i)
            {
                idx1 = idxList[i];

                if (idx1 != i)
                {
                    songSave[i] = cloneSave[idx1];
                }
            }

            cloneSave.Clear();
        }

        public int getRandomSongSave(bool xboxSourceOnly)
        {
            int r;
            // Draws random indices until one is allowed. A PC entry is rejected when
            // xboxSourceOnly is set or PC songs are unavailable, so the loop ends only if at least
            // one allowed entry exists.
            while (true)
            {
                r = game.rand.Next(songSave.Count);
                CsongSave cur = songSave[r];

                if (xboxSourceOnly == true)
                {
                    if (cur.songSource == Enums.SongSource.PC)
                    {
                        continue;
                    }
                }

                if (cur.songSource == Enums.SongSource.PC && game.song.PCAvailable == false)
                {
                    continue;
                }
                break;
            }

            return r;
        }

        public int getRandomInternalSongSave()
        {
            int r;
            while (true)
            {
                // Same retry loop, accepting only built-in entries.
                r = game.rand.Next(songSave.Count);
                CsongSave cur = songSave[r];

                if (cur.songSource != Enums.SongSource.BuiltIn)
                {
                    continue;
                }

                break;
            }

            return r;
        }

        public int getNotPlayedYetSongSave()
        {
            int i;
            // Shuffles the first Count slots of an identity table with Count * 5 random swaps, so
            // the list must hold at most 50000 songs.
            int[] temp = new int[50000]; //fast random access

            for (i = 0; i < 50000; ++i)
            {
                temp[i] = i;
            }

            for (i = 0; i < songSave.Count * 5; ++i)
            {
                int t1 = game.rand.Next(songSave.Count);
                int t2 = game.rand.Next(songSave.Count);

                int v = temp[t1];
                temp[t1] = temp[t2];
                temp[t2] = v;
            }

            // Returns the first entry, in shuffled order, whose score is not positive and whose
            // source is available. If none qualifies, it falls back to any allowed random song.
            for (i = 0; i < songSave.Count; ++i)
            {
                CsongSave cur = songSave[temp[i]];

                if (cur.songSource == Enums.SongSource.PC && game.song.PCAvailable == false)
                {
                    continue;
                }

                if (cur.score <= 0)
                {
                    return temp[i];
                }
            }
            return getRandomSongSave(false);
        }

        public int getNextSongSave(int idx)
        {
            // Steps forward with wrap-around to 0, skipping PC entries while they are unavailable.
            // For example, with 5 songs, idx 4 gives 0.
            do
            {
                ++idx;
                if (idx >= songSave.Count())
                {
                    idx = 0;
                }
            }
            while (game.song.PCAvailable == false && (songSave[idx].songSource == Enums.SongSource.PC));

            return idx;
        }

        public CsongSave getSongSave(int idx)
        {
            // An index at or past the end returns null.
            if (idx >= songSave.Count())
            {
                return null;
            }
            return songSave[idx];
        }

        public int getNumSongSaves()
        {
            return songSave.Count;
        }

        public int getNumSourceSongSaves(Enums.SongSource s)
        {
            int i;
            int count = 0;

            for (i = 0; i < songSave.Count; ++i)
            {
                if (songSave[i].songSource == s)
                {
                    ++count;
                }
            }

            return count;
        }

        public void clearSaveSongs()
        {
            songSave.Clear();
        }

        public void clearSongs(Enums.SongSource s)
        {
            // Music is stopped before removal, and the built-in tracks are re-added afterwards. If
            // s is BuiltIn, they come back as new entries with zero scores; otherwise the
            // surviving built-in entries are only refreshed.
            game.music.stopSong();

            for (int i = 0; i < songSave.Count; ++i)
            {
                if (songSave[i].songSource == s)
                {
                    // Stepping i back after RemoveAt keeps the next entry, which shifts into slot
                    // i, from being skipped.
                    songSave.RemoveAt(i);
                    --i;
                }
            }

            addDefaultSongs();
        }

        public void clearNonPlayed()
        {
            game.music.stopSong();

            // Only entries with a score of exactly 0 are dropped; negative scores stay.
            for (int i = 0; i < songSave.Count; ++i)
            {
                if (songSave[i].score == 0)
                {
                    songSave.RemoveAt(i);
                    --i;
                }
            }

            addDefaultSongs();
        }

        public void setSortType(Enums.EsortType s)
        {
            // Re-sorts only when the key actually changes, whereas sortSongs re-sorts every time.
            if (s != sortType)
            {
                sortType = s;
                sortSongsFast();
            }
        }

        public Enums.EsortType getSortType()
        {
            return sortType;
        }

        public string getSortString()
        {
            // A key without its own label, such as BHAlbum, shows the title label.
            switch (sortType)
            {
                case Enums.EsortType.EsortType_Title: return game.strings.sortType_Title;
                case Enums.EsortType.EsortType_Album: return game.strings.sortType_Album;
                case Enums.EsortType.EsortType_Artist: return game.strings.sortType_Artist;
                case Enums.EsortType.EsortType_Score: return game.strings.sortType_Score;
                case Enums.EsortType.EsortType_Complete: return game.strings.sortType_Complete;
                default: return game.strings.sortType_Title;
            }
        }

        public void markAllSongsForRescan(Enums.SongSource s)
        {
            // mediaIdx -1 marks an entry as unseen. addSaveSong writes a real index into any entry
            // it matches, and removeMarkedSongs then drops the entries still at -1.
            for (int i = 0; i < songSave.Count; ++i)
            {
                if (songSave[i].songSource == s)
                {
                    songSave[i].mediaIdx = -1;
                }
            }
        }

        public void removeMarkedSongs(Enums.SongSource s)
        {
            for (int i = 0; i < songSave.Count; ++i)
            {
                if (songSave[i].songSource == s && songSave[i].mediaIdx == -1)
                {
                    songSave.RemoveAt(i);
                    --i;
                }
            }
        }

        public bool checkBuiltInScoreOverAMillion()
        {
            // Returns true only if every built-in entry has at least 1,000,000 points, and also
            // true when there are no built-in entries.
            for (int i = 0; i < songSave.Count; ++i)
            {
                if (songSave[i].songSource == Enums.SongSource.BuiltIn)
                {
                    if (songSave[i].score < 1000000)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

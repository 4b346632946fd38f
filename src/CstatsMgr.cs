/*
 * Keeps lifetime play statistics in memory and exposes them through getters, setters and increment
 * methods. Gameplay-driven updates are ignored in chill mode and trial mode, and they unlock
 * achievements when their counters pass fixed thresholds. Most writes also call game.setHacks
 * after changing a value. init must run before any setter or increment, because they all use game.
 * Cash starts at 1000 and every other counter at zero.
 */
namespace Beat_Hazard_XNA
{
    public class CstatsMgr
    {
        Game1 game;
        double timePlayed;
        int tracksCleared;
        int albumsCleared;
        double totalPointsScored;
        double survivalHighScore;
        float survivalBestTime;
        int cash;
        double bossRushHighScore;
        int bossRushHighWave;
        int missileKills;
        int beamKills;
        int numReflects;
        /// <summary>
        /// Collects frame time so the threshold checks in incTimePlayedByFrameRate run about once
        /// per second instead of every frame.
        /// </summary>
        float timer;
        int head2headWins;

        public double getTimePlayed()
        {
            return timePlayed;
        }

        public int getTracksCleared()
        {
            return tracksCleared;
        }

        public int getAlbumsClared()
        {
            return albumsCleared;
        }

        public double getTotalPointsScored()
        {
            return totalPointsScored;
        }

        public double getSurvivalHighscore()
        {
            return survivalHighScore;
        }

        public float getSurvivalBestTime()
        {
            return survivalBestTime;
        }

        public int getCash()
        {
            return cash;
        }

        public double getBossRushHighScore()
        {
            return bossRushHighScore;
        }

        public int getBossRushHighWave()
        {
            return bossRushHighWave;
        }

        public int getHead2HeadWins()
        {
            return head2headWins;
        }

        public int getMissileKills()
        {
            return missileKills;
        }

        public int getBeamKills()
        {
            return beamKills;
        }

        public int getNumReflects()
        {
            return numReflects;
        }

        /// <summary>
        /// Ignored in chill and trial modes. The achievement needs more than 10000, so exactly
        /// 10000 does not unlock it. Unlike most setters, this one does not call setHacks.
        /// </summary>
        public void setMissileKills(int n)
        {
            if (game.chillMode)
            {
                return;
            }
            if (game.isTrialMode)
            {
                return;
            }

            missileKills = n;
            if (missileKills > 10000)
            {
                game.achievementMgr.setMissileKills();
            }
        }

        public void setBeamKills(int n)
        {
            if (game.chillMode)
            {
                return;
            }
            if (game.isTrialMode)
            {
                return;
            }

            beamKills = n;
            if (beamKills > 10000)
            {
                game.achievementMgr.setBeamKills();
            }
        }

        public void setNumReflects(int n)
        {
            if (game.chillMode)
            {
                return;
            }
            if (game.isTrialMode)
            {
                return;
            }

            numReflects = n;
            if (numReflects > 10000)
            {
                game.achievementMgr.setNumReflects();
            }
        }

        /// <summary>
        /// Plain setters like this one apply in any mode and do not check achievements.
        /// </summary>
        public void setTimePlayed(double d)
        {
            timePlayed = d;
            game.setHacks();
        }

        public void setTracksCleared(int n)
        {
            tracksCleared = n;
            game.setHacks();
        }

        /// <summary>
        /// Stores the value without calling setHacks.
        /// </summary>
        public void setAlbumsClared(int n)
        {
            albumsCleared = n;
        }

        public void setHead2HeadWins(int n)
        {
            head2headWins = n;
            game.setHacks();
        }

        public void setTotalPointsScored(double n)
        {
            totalPointsScored = n;
            game.setHacks();
        }

        public void setSurvivalHighscore(double n)
        {
            survivalHighScore = n;
            game.setHacks();
        }

        public void setSurvivalBestTime(float t)
        {
            survivalBestTime = t;
            game.setHacks();
        }

        public void setBossRushHighScore(double d)
        {
            bossRushHighScore = d;
            game.setHacks();
        }

        public void setBossRushHighWave(int n)
        {
            bossRushHighWave = n;
            game.setHacks();
        }

        /// <summary>
        /// Unlocks the cash achievement only above 10000, on every call that leaves cash there.
        /// </summary>
        public void setCash(int value)
        {
            cash = value;
            game.setHacks();
            if (cash > 10000)
            {
                game.achievementMgr.setCashGrab();
            }
        }

        /// <summary>
        /// The remaining counters rely on the default value zero.
        /// </summary>
        public CstatsMgr()
        {
            timePlayed = 0;
            tracksCleared = 0;
            albumsCleared = 0;
            totalPointsScored = 0;
            survivalHighScore = 0;
            cash = 1000;
            bossRushHighScore = 0;

            head2headWins = 0;
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
        }

        /// <summary>
        /// The three thresholds are checked separately, so passing 10 million also calls the 5 and
        /// 1 million setters, and every later call repeats them.
        /// </summary>
        public void incPointsScored(double n)
        {
            if (game.chillMode)
            {
                return;
            }
            if (game.isTrialMode)
            {
                return;
            }
            
            totalPointsScored += n;
            game.setHacks();

            if (totalPointsScored > 10000000)
            {
                game.achievementMgr.setScore10Million();
            }
            if (totalPointsScored > 5000000)
            {
                game.achievementMgr.setScore5Million();
            }
            if (totalPointsScored > 1000000)
            {
                game.achievementMgr.setScore1Million();
            }
            
        }

        public void incTracksCleared()
        {
            if (game.chillMode)
            {
                return;
            }
            if (game.isTrialMode)
            {
                return;
            }
            // Songs played for under 30 seconds are not counted.
            if (game.music.getSongTimePlayedInSecs() < 30)
            {
                return;
            }
            tracksCleared++;
            game.setHacks();
            // When the count reaches 10 and game.hackCheckSumOk3 is false, the game switches to
            // exit mode and no achievements are checked.
            if (tracksCleared >= 10 && !game.hackCheckSumOk3)
            {
                game.setGameMode(Enums.EgameMode.EgameMode_Exit);
                return;
            }
            game.achievementMgr.setFirstTrackCleared();

            game.achievementMgr.checkPerfectTrack();
            game.achievementMgr.checkInsaneTrack();
            game.achievementMgr.checkSuicideTrack();

            if (!game.survivalMode)
            {
                // Only player 0's current score counts, and only outside survival mode.
                if (game.gameMgr.getCurrScore(0) >= 1000000)
                {
                    game.achievementMgr.set1MillionTrack();
                }
            }

            // Tiers are independent, so at 100 tracks all three setters are called.
            if (tracksCleared >= 25)
            {
                game.achievementMgr.set25tracksCleared();
            }

            if (tracksCleared >= 50)
            {
                game.achievementMgr.set50tracksCleared();
            }

            if (tracksCleared >= 100)
            {
                game.achievementMgr.set100tracksCleared();
            }

        }

        /// <summary>
        /// Not gated by mode and does not call setHacks.
        /// </summary>
        public void incAlbumsCleared()
        {
            albumsCleared++;
        }

        public void incTimePlayedByFrameRate()
        {
            if (game.chillMode)
            {
                return;
            }
            if (game.isTrialMode)
            {
                return;
            }

            // The three play-time thresholds below, 3600, 18000 and 36000, back the 1, 5 and 10
            // hour achievements.
            timePlayed += game.frameTimeX;
            timer += game.frameTimeX;
            game.setHacks();

            if (timer > 1.0f)
            {
                timer = 0;
                if (timePlayed > 3600)
                {
                    game.achievementMgr.set1HourOfPlay();
                }
                if (timePlayed > 18000)
                {
                    game.achievementMgr.set5HoursOfPlay();
                }
                if (timePlayed > 36000)
                {
                    game.achievementMgr.set10HoursOfPlay();
                }

                // Survival checks at 300, 600, 900 and 1200 back the 5 to 20 minute achievements
                // and repeat each second once passed.
                if (game.survivalMode)
                {
                    if (game.gameMgr.survivalModeTimer > 300)
                    {
                        game.achievementMgr.setSurvive5mins();
                    }

                    if (game.gameMgr.survivalModeTimer > 600)
                    {
                        game.achievementMgr.setSurvive10mins();
                    }

                    if (game.gameMgr.survivalModeTimer > 900)
                    {
                        game.achievementMgr.setSurvive15mins();
                    }

                    if (game.gameMgr.survivalModeTimer > 1200)
                    {
                        game.achievementMgr.setSurvive20mins();
                    }
                }
            }

        }

        /// <summary>
        /// Not gated by chill or trial mode.
        /// </summary>
        public void incHead2HeadWins()
        {
            head2headWins++;
            game.setHacks();
        }

    }
}

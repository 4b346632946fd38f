/*
 * Maps a cumulative score to a player rank with a title, reward text and sprite. The constructor
 * allocates MaxRank Srank slots. init stores the Game1 reference and fills in thresholds, titles
 * and rewards, and loadRankTextures, which also reaches through game, must run after it. getRank
 * walks the ascending threshold table and, past its last entry, adds one rank per 10,000,000
 * points. getRankScores and getRankString accept those extended ranks, getRankRewardString returns
 * empty text for them, and getRankTexture clamps them to the last sprite.
 */
namespace Beat_Hazard_XNA
{
    #region using statements

    using System;

    #endregion

    /// <summary>
    /// One rank entry; value is the minimum cumulative score needed to hold it, measured in points
    /// after init's scaling.
    /// </summary>
    public class Srank
    {
        public string title;                  // title of this rank
        public string reward;                 // reward for reaching that rank
        public double value;
        public hgeSprite texture;             // sprite for this rank

        /// <summary>
        /// Constructor
        /// </summary>
        public Srank()
        {
        }
    }

    public class CrankMgr
    {
        /// <summary>
        /// Declared as float, so each product in init carries float rounding when widened to
        /// double: 0.6f is slightly above 0.6, which puts rank 1 a little over 6000 rather than
        /// exactly at it.
        /// </summary>
        const float rankConst = 0.6f;                   // Score multiplier

        private Game1 game = null;            // Reference to game
        /// <summary>
        /// Indexed by rank and required to stay ascending by value, because getRank stops at the
        /// first threshold above the score.
        /// </summary>
        private Srank[] rankData = null;

        public CrankMgr()
        {
            rankData = new Srank[Enums.MaxRank];

            for (int i = 0; i < Enums.MaxRank; i++)
            {
                rankData[i] = new Srank();
            }
        }

        public void init(Game1 gamePtr)
        {
            game = gamePtr;
            // Writes indices 0 to 26 in order, so MaxRank must be at least 27 for these
            // assignments to fit.
            int c = 0;

            //
            // Setup score to rank values.
            //
            rankData[c++].value = 0;						// Rank 0: 0 Score
            rankData[c++].value = rankConst * 10d;       // Rank 1: 6
            rankData[c++].value = rankConst * 50d;       // Rank 2: 30
            rankData[c++].value = rankConst * 100d;       // etc...
            rankData[c++].value = rankConst * 150d;
            rankData[c++].value = rankConst * 200d;
            rankData[c++].value = rankConst * 250d;
            rankData[c++].value = rankConst * 500d;
            rankData[c++].value = rankConst * 750d;
            rankData[c++].value = rankConst * 1000d;
            rankData[c++].value = rankConst * 2000d;
            rankData[c++].value = rankConst * 3000d;
            rankData[c++].value = rankConst * 4000d;
            rankData[c++].value = rankConst * 5000d;
            rankData[c++].value = rankConst * 6000d;
            rankData[c++].value = rankConst * 8000d;
            rankData[c++].value = rankConst * 10000d;
            rankData[c++].value = rankConst * 12000d;
            rankData[c++].value = rankConst * 14000d;
            rankData[c++].value = rankConst * 17000d;
            rankData[c++].value = rankConst * 20000d;
            rankData[c++].value = rankConst * 25000d;
            rankData[c++].value = rankConst * 30000d;
            rankData[c++].value = rankConst * 35000d;
            rankData[c++].value = rankConst * 40000d;
            rankData[c++].value = rankConst * 45000d;
            rankData[c++].value = rankConst * 50000d;

            // Scales every threshold by 1000: rank 2 becomes 0.6 × 50 × 1000, about 30,000, and
            // index 26 becomes about 30,000,000.
            for (c = 0; c < Enums.MaxRank; c++)				// Boost score needed to rank higher
                rankData[c].value *= 1000;

            //
            // Setup the rank titles.  Get the data from the string class.
            //
            c = 0;
            // Titles and rewards are assigned by the same index order as the thresholds above, so
            // entry N of each belongs to the same rank.
            rankData[c++].title = game.strings.Rank00;
            rankData[c++].title = game.strings.Rank01;
            rankData[c++].title = game.strings.Rank02;
            rankData[c++].title = game.strings.Rank03;
            rankData[c++].title = game.strings.Rank04;
            rankData[c++].title = game.strings.Rank05;
            rankData[c++].title = game.strings.Rank06;
            rankData[c++].title = game.strings.Rank07;
            rankData[c++].title = game.strings.Rank08;
            rankData[c++].title = game.strings.Rank09;
            rankData[c++].title = game.strings.Rank10;
            rankData[c++].title = game.strings.Rank11;
            rankData[c++].title = game.strings.Rank12;
            rankData[c++].title = game.strings.Rank13;
            rankData[c++].title = game.strings.Rank14;
            rankData[c++].title = game.strings.Rank15;
            rankData[c++].title = game.strings.Rank16;
            rankData[c++].title = game.strings.Rank17;
            rankData[c++].title = game.strings.Rank18;
            rankData[c++].title = game.strings.Rank19;
            rankData[c++].title = game.strings.Rank20;
            rankData[c++].title = game.strings.Rank21;
            rankData[c++].title = game.strings.Rank22;
            rankData[c++].title = game.strings.Rank23;
            rankData[c++].title = game.strings.Rank24;
            rankData[c++].title = game.strings.Rank25;
            rankData[c++].title = game.strings.Rank26;

            //
            // Setup the rank rewards.
            //
            c = 0;
            rankData[c++].reward = game.strings.RankAward00;
            rankData[c++].reward = game.strings.RankAward01;
            rankData[c++].reward = game.strings.RankAward02;
            rankData[c++].reward = game.strings.RankAward03;
            rankData[c++].reward = game.strings.RankAward04;
            rankData[c++].reward = game.strings.RankAward05;
            rankData[c++].reward = game.strings.RankAward06;
            rankData[c++].reward = game.strings.RankAward07;
            rankData[c++].reward = game.strings.RankAward08;
            rankData[c++].reward = game.strings.RankAward09;
            rankData[c++].reward = game.strings.RankAward10;
            rankData[c++].reward = game.strings.RankAward11;
            rankData[c++].reward = game.strings.RankAward12;
            rankData[c++].reward = game.strings.RankAward13;
            rankData[c++].reward = game.strings.RankAward14;
            rankData[c++].reward = game.strings.RankAward15;
            rankData[c++].reward = game.strings.RankAward16;
            rankData[c++].reward = game.strings.RankAward17;
            rankData[c++].reward = game.strings.RankAward18;
            rankData[c++].reward = game.strings.RankAward19;
            rankData[c++].reward = game.strings.RankAward20;
            rankData[c++].reward = game.strings.RankAward21;
            rankData[c++].reward = game.strings.RankAward22;
            rankData[c++].reward = game.strings.RankAward23;
            rankData[c++].reward = game.strings.RankAward24;
            rankData[c++].reward = game.strings.RankAward25;
            rankData[c++].reward = game.strings.RankAward26;
        }

        public bool loadRankTextures()
        {
            // Loads rank00 to rank26 into indices 0 to 26; it needs init to have set game first
            // and returns true whatever loadSprite returned.
            int c = 0;
            rankData[c++].texture = game.spriteMgr.loadSprite("rank00");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank01");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank02");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank03");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank04");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank05");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank06");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank07");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank08");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank09");

            rankData[c++].texture = game.spriteMgr.loadSprite("rank10");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank11");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank12");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank13");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank14");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank15");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank16");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank17");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank18");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank19");

            rankData[c++].texture = game.spriteMgr.loadSprite("rank20");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank21");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank22");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank23");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank24");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank25");
            rankData[c++].texture = game.spriteMgr.loadSprite("rank26");
            return true;
        }

        public int getCurrentRank()
        {
            // Ranks the player by the lifetime point total kept in statsMgr.
            return getRank(game.statsMgr.getTotalPointsScored());
        }

        //-------------------------------------------------------------------
        //
        // Return the current rank that the player is on.
        //
        public int getRank(double score)
        {
            // Starts at 1 because index 0's threshold is 0. Example: a score of 20,000 passes rank
            // 1 (about 6,000) and stops at rank 2 (about 30,000), returning 1; a negative score
            // returns 0.
            for (int i = 1; i < Enums.MaxRank; i++)
            {
                if (score < rankData[i].value)
                {
                    return i - 1;
                }
            }

            // Past the table, each 10,000,000 points above the last threshold adds one rank.
            // Example: 15,000,000 above it gives 1.5 + (MaxRank - 1), which floors to MaxRank.
            score -= rankData[Enums.MaxRank - 1].value;
            score /= 10000000d;
            score += Enums.MaxRank - 1;

            return (int)Math.Floor(score);
        }

        public void getRankScores(int r, out double startScore, out double endScore)
        {
            // Negative ranks are treated as rank 0.
            r = (int)Math.Max(0, r);
            
            // Inside the table, a rank's band runs from its own threshold to the next rank's.
            if (r < Enums.MaxRank - 1)
            {
                startScore = rankData[r].value;
                endScore = rankData[r + 1].value;
            }
            else
            {
                // Beyond the table every band is 10,000,000 wide, matching getRank: r = MaxRank -
                // 1 spans from the last threshold to that threshold + 10,000,000, and r = MaxRank
                // covers the following 10,000,000.
                startScore = rankData[Enums.MaxRank - 1].value;
                startScore += (r - Enums.MaxRank + 1) * 10000000d;
                endScore = rankData[Enums.MaxRank - 1].value;
                endScore += (r - Enums.MaxRank + 2) * 10000000d;
            }
        }

        public string getRankString(int r)
        {
            r = (int)Math.Max(0, r);

            if (r < Enums.MaxRank)
            {
                return rankData[r].title;
            }
            else
            {
                // Extended ranks reuse the last title with a number: r = MaxRank gives the last
                // title followed by " 2", so the last table rank acts as number 1.
                return rankData[Enums.MaxRank - 1].title + " " + ((int)(r - Enums.MaxRank + 2)).ToString();
            }
        }

        public string getRankRewardString(int r)
        {
            r = (int)Math.Max(0, r);
            if (r < Enums.MaxRank)
            {
                return rankData[r].reward;
            }

            // No reward text exists beyond the table, so extended ranks get an empty string.
            return "";
        }

        public hgeSprite getRankTexture(int r)
        {
            r = (int)Math.Max(0, r);
            // Clamped at both ends, so extended ranks show the last rank's sprite.
            r = (int)Math.Min(r, Enums.MaxRank - 1);

            return rankData[r].texture;
        }
    }
}

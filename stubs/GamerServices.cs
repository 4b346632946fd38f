// Stand-in for XNA's Microsoft.Xna.Framework.GamerServices (the platform's sign-in, Live and
// marketplace service), which MonoGame does not have and which can't be had here. A plain
// stand-in: four signed-in local gamers, a guide that never opens, a marketplace that sells
// nothing. The game stays a trial unless a test's own call sets Guide.SimulateTrialMode = false.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        /// <summary>Starts true (trial, unpaid); only a test's own call may set it.</summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static bool IsVisible { get { return false; } }

        public static void ShowSignIn(int paneCount, bool onlineOnly) { }

        /// <summary>Billing stand-in: answers nothing, so the game stays a trial.</summary>
        public static void ShowMarketplace(PlayerIndex player) { }

        /// <summary>Live messaging stand-in: sends nothing.</summary>
        public static void ShowComposeMessage(PlayerIndex player, string text, IEnumerable<Gamer> recipients) { }

        /// <summary>Offers the session this copy hosts to the other copies on this machine.</summary>
        public static void ShowGameInvite(PlayerIndex player, IEnumerable<Gamer> recipients) { Microsoft.Xna.Framework.Net.NetworkSession.OfferInvites(); }
    }

    public class GuideAlreadyVisibleException : Exception { }

    public class GamerPrivileges
    {
        public bool AllowOnlineSessions { get { return true; } }
    }

    public abstract class Gamer
    {
        static readonly List<SignedInGamer> signedIn = new List<SignedInGamer>();

        /// <summary>One signed-in gamer for each of PlayerIndex One to Four.</summary>
        public static IList<SignedInGamer> SignedInGamers
        {
            get
            {
                lock (signedIn)
                {
                    if (signedIn.Count == 0)
                        for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                            signedIn.Add(new SignedInGamer(i));
                    return signedIn;
                }
            }
        }

        /// <summary>The setting GAME_GAMERTAG, else the user's name.</summary>
        public virtual string Gamertag
        {
            get
            {
                string tag = Environment.GetEnvironmentVariable("GAME_GAMERTAG");
                return string.IsNullOrEmpty(tag) ? Environment.UserName : tag;
            }
        }
    }

    public class SignedInGamer : Gamer
    {
        public SignedInGamer(PlayerIndex index) { PlayerIndex = index; }

        public PlayerIndex PlayerIndex { get; private set; }

        public bool IsSignedInToLive { get { return true; } }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();

        /// <summary>Never raised: nobody signs out of the stand-in.</summary>
        public static event EventHandler<SignedOutEventArgs> SignedOut { add { } remove { } }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedInGamer Gamer { get; set; }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game) : base(game) { }

        /// <summary>Pumped every frame: an invite from another copy is accepted here.</summary>
        public override void Update(GameTime gameTime) { Microsoft.Xna.Framework.Net.NetworkSession.RaiseInviteAccepted(); }
    }
}

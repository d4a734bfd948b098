// Stand-in for XNA 3.1's Microsoft.Xna.Framework.GamerServices gamer classes (Gamer, SignedInGamer,
// SignedInGamerCollection, GamerProfile, GameDefaults), which MonoGame does not have. Only the
// members the game calls are here. Who is signed in comes from the setting XNA_SIGNED_IN_GAMERS:
// comma-separated gamertags for controllers One, Two, Three and Four (an empty item leaves that
// controller signed out). Unset means nobody is signed in. Nobody is signed in to Live.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.GamerServices
{
    /// <summary>
    /// A player known to the system.
    /// </summary>
    public abstract class Gamer
    {
        /// <summary>
        /// The gamers signed in now, read afresh from XNA_SIGNED_IN_GAMERS on every call.
        /// </summary>
        public static SignedInGamerCollection SignedInGamers
        {
            get
            {
                List<SignedInGamer> gamers = new List<SignedInGamer>();
                string setting = Environment.GetEnvironmentVariable("XNA_SIGNED_IN_GAMERS") ?? "";
                string[] gamertags = setting.Split(',');
                for (int i = 0; i < gamertags.Length && i < 4; i++)
                {
                    string gamertag = gamertags[i].Trim();
                    if (gamertag.Length > 0)
                        gamers.Add(new SignedInGamer(gamertag, (PlayerIndex)i));
                }
                return new SignedInGamerCollection(gamers);
            }
        }

        /// <summary>
        /// The gamer's name.
        /// </summary>
        public string Gamertag { get; protected set; }
    }

    /// <summary>
    /// A gamer signed in on one controller of this machine.
    /// </summary>
    public class SignedInGamer : Gamer
    {
        internal SignedInGamer(string gamertag, PlayerIndex playerIndex)
        {
            Gamertag = gamertag;
            PlayerIndex = playerIndex;
            GameDefaults = new GameDefaults();
        }

        public PlayerIndex PlayerIndex { get; private set; }

        /// <summary>
        /// Every gamer named in the setting has a profile of their own.
        /// </summary>
        public bool IsGuest { get { return false; } }

        /// <summary>
        /// There is no Live service to sign in to.
        /// </summary>
        public bool IsSignedInToLive { get { return false; } }

        public GameDefaults GameDefaults { get; private set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    /// <summary>
    /// The signed-in gamers, in controller order.
    /// </summary>
    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        readonly List<SignedInGamer> gamers;

        internal SignedInGamerCollection(List<SignedInGamer> gamers)
        {
            this.gamers = gamers;
        }

        public int Count { get { return gamers.Count; } }

        /// <summary>
        /// The gamer on the controller, or null when nobody is signed in there.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(gamer => gamer.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A gamer's public profile. No pictures are stored here.
    /// </summary>
    public class GamerProfile
    {
        public Texture2D GamerPicture { get { return null; } }
    }

    /// <summary>
    /// A gamer's preferred game settings; the stick setting is off.
    /// </summary>
    public class GameDefaults
    {
        public bool MoveWithRightThumbStick { get { return false; } }
    }
}

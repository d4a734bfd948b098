using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
namespace Aardvark.Players
{	
	public static class Manager
	{
		public static void ClearPlayers()
		{
			Aardvark.GameObjects.ClearPlayers();
		}

		/// <summary>
		/// Adds a player for the controller unless one already uses it. New players start as guests
		/// with their list position as id. They then take name, stick setting and picture from a
		/// non-guest signed-in gamer on that controller.
		/// </summary>
		public static void AddPlayer(PlayerIndex index)
		{
			foreach (Player p in Aardvark.GameObjects.players)
			{
				if (p.PlayerIndex == index) return;
			}
			Player newPlayer = new Player("Guest", index, Aardvark.GameObjects.players.Count);
			Aardvark.GameObjects.players.Add(newPlayer);
			
			/* Need to set up player info within game for profiles after signing in. Will've already
			 * been done for the initial player(s) who signs in prior to lobby. */
			foreach(SignedInGamer gamer in Gamer.SignedInGamers)
			{
				if (gamer.IsGuest == false && gamer.PlayerIndex == newPlayer.PlayerIndex)
				{
					newPlayer.name = gamer.Gamertag;
					newPlayer.moveWithRightStick = gamer.GameDefaults.MoveWithRightThumbStick;
					// Any failure while fetching the picture is swallowed, so the name and
					// settings still apply and the player still counts as signed in.
					try
					{
						newPlayer.gamerPicture = gamer.GetProfile().GamerPicture;
					}
					catch{}
					newPlayer.guest = false;
				}
			}
		}

		/// <summary>
		/// Only turns signed-in players back into guests once their controller has no signed-in
		/// gamer; it never promotes a guest.
		/// </summary>
		public static void Update()
		{
			foreach(Player p in Aardvark.GameObjects.players)
			{
				if (p != null && p.guest == false)
				{
					if (Manager.IsPlayerSignedIn(p.PlayerIndex) == false)
					{
						p.guest = true;
					}
					/* Hides profile if chosen player signs out. */
				}
			}
		}
		/// <summary>
		/// Any signed-in gamer on the controller counts, guest profiles included.
		/// </summary>
		public static bool IsPlayerSignedIn(PlayerIndex controllerIndex)
		{
			foreach (SignedInGamer gamer in SignedInGamer.SignedInGamers)
			{
				if (gamer.PlayerIndex == controllerIndex)
				{
					return true;
				}
			}
			return false;
		}				
		
	}
}

/*
 * Tracks the racers and ranks them: finished racers first in finishing order, then the rest by
 * distance along Z.
 */
using System.Collections.Generic;
using System.Linq;
using Telretor.Application.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class CharactersManager
	{
		#region Properties

		static List<Character> racers = new List<Character>();
		static List<Character> finished = new List<Character>();

		#endregion

		#region Methods

		public static void Initialize()
		{
			Subscribe();
		}

		#region Subscribe

		static void Subscribe()
		{
			Events.Reset += OnReset;
			Events.GameState += OnGameState;
			Events.CharacterFinished += OnCharacterFinished;
		}

		#endregion

		//- The bots wait on the start line, the tutorial is ridden alone
		static void OnReset()
		{
			racers.Clear();
			finished.Clear();

			// The bot pool is cleared before new bots are made, and each bot is lifted by its
			// vertical offset above its configured position.
			PoolsManager.GetPool<Bot>().Clear();

			if (!LevelsManager.isTutorial)
			{
				foreach (Vector3 position in SettingsManager.application.botsPositions)
				{
					Bot bot = PoolsManager.CreateElement<Bot>();
					bot.SetPosition(position + new Vector3(0, bot.GetVerticalOffset(), 0));
					bot.Reset();
					racers.Add(bot);
				}
			}
		}

		static void OnGameState()
		{
			UpdatePlayerReference();
		}

		//- The finishing order is kept as the racers cross the line
		static void OnCharacterFinished()
		{
			foreach (Character character in racers)
			{
				if (character.GetState() == Character.State.Finish && !finished.Contains(character))
					finished.Add(character);
			}
		}

		public static void UpdatePlayerReference()
		{
			// Removing every Player first keeps a single player entry even if GameState is raised
			// many times.
			racers.RemoveAll(character => character is Player);
			racers.Add(PlayerManager.player);
		}

		static int GetFinishOrder(Character character)
		{
			int order = finished.IndexOf(character);
			// Racers not yet finished all get finished.Count, so they sort after every finished
			// one.
			return order < 0 ? finished.Count : order;
		}

		public static List<Character> GetRacers()
		{
			// With B finished, A at z 50 and P at z 60 unfinished: B gets 0, A and P get 1, then
			// descending z gives B, P, A, so P is second.
			return racers.OrderBy(GetFinishOrder).ThenByDescending(character => character.GetPositionZ()).ToList();
		}

		public static int GetCharacterPlace(Character character)
		{
			return GetRacers().IndexOf(character) + 1;
		}

		public static int GetPlayerPosition()
		{
			return GetCharacterPlace(PlayerManager.player);
		}

		#endregion
	}
}

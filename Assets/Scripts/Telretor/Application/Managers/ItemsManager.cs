/*
 * Keeps the store's bike cells in memory, built at Initialize from the settings layout merged with
 * stored state, and tracks which filled cell holds the player's race bike. Store events fill cells
 * or change the selection, and every change writes all cells and the current index back to
 * storage. Bikes are stored as their index in the settings bike array. Each page of
 * cellsCountOnPage cells maps to one rarity, which sets both its unlock price and the bikes a new
 * cell can draw.
 */
using System;
using System.Collections.Generic;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class ItemsManager
	{
		#region Properties

		[Serializable]
		public class BikeData
		{
			public enum Rarity
			{
				Basic,
				Unique,
				Rare,
				Epic,
				Legendary,
			}

			public string name;
			public Rarity rarity;
			public Mesh mesh;

			public string GetName()
			{
				return name;
			}

			public Rarity GetRarity()
			{
				return rarity;
			}
		}

		[Serializable]
		public class BikeCell
		{
			public enum State
			{
				Empty,
				Locked,
				Filled,
			}

			public enum LockedType
			{
				Gems,
				Instagram,
				Twitter,
				Facebook,
			}

			public int index;
			public State state;
			public LockedType lockedType;
			public BikeData bikeData;
		}

		/// <summary>
		/// Cell index divided by this gives the page: cell 9 is on page 1, so it uses the second
		/// rarity, Unique.
		/// </summary>
		public const int cellsCountOnPage = 8;

		static BikeData[] bikes => SettingsManager.items.bikes;

		static List<BikeCell> cells = new List<BikeCell>();
		/// <summary>
		/// Index into cells of the race bike; stored under "items.current" and 0 when nothing is
		/// stored.
		/// </summary>
		static int currentCell;

		#endregion

		#region Methods

		public static void Initialize()
		{
			Load();
			Subscribe();
		}

		#region Subscribe

		static void Subscribe()
		{
			Events.StoreCellViewSelected += OnStoreCellViewSelected;
			Events.StoreSetBikeRequest += OnStoreSetBikeRequest;
		}

		#endregion

		//- A filled cell the player looks at becomes the bike of the race
		static void OnStoreCellViewSelected(int cellIndex)
		{
			// Skipping non-filled cells keeps the race bike off empty or locked cells, and
			// skipping the current cell avoids a needless save and a repeated event.
			if (cells[cellIndex].state == BikeCell.State.Filled && currentCell != cellIndex)
			{
				currentCell = cellIndex;
				Save();
				Events.OnStoreBikeForGameSelected(cellIndex);
			}
		}

		//- A bike won for an ad goes into the first empty cell
		static void OnStoreSetBikeRequest(BikeData bikeData)
		{
			int cellIndex = GetFirstEmptyCell();

			// SetCellBike saves before any of the events below are raised.
			SetCellBike(cellIndex, bikeData);
			Events.OnStoreCellViewSelected(cellIndex);
			Events.OnStoreBikePresetAdded(cellIndex);
			Events.OnStoreUpdateRequest();
		}

		public static BikeCell GetBikeCellData(int cellIndex)
		{
			return cells[cellIndex];
		}

		public static List<BikeCell> GetBikeCells()
		{
			return cells;
		}

		public static BikeCell GetCurrentPlayerBikeCell()
		{
			return cells[currentCell];
		}

		public static BikeData GetCurrentPlayerBikeData()
		{
			return cells[currentCell].bikeData;
		}

		public static BikeData GetRandomBikeData()
		{
			return bikes.Random();
		}

		public static int GetFirstEmptyCell()
		{
			// Gives -1 when every cell is Locked or Filled.
			return cells.FindIndex(cell => cell.state == BikeCell.State.Empty);
		}

		public static int GetUnlockCellPrice(int cellIndex)
		{
			// For cell 17, page 17 / 8 = 2 gives Rare, so prices[2] is the price; prices needs one
			// entry per rarity that has a page.
			return SettingsManager.items.prices[(int)GetPageRarity(cellIndex / cellsCountOnPage)];
		}

		//- A new bike of the page's rarity, one not owned yet if there is any
		public static void AddNewBikeToCell(int cellIndex)
		{
			BikeData.Rarity rarity = GetPageRarity(cellIndex / cellsCountOnPage);

			List<BikeData> rarityBikes = new List<BikeData>(Array.FindAll(bikes, bike => bike.rarity == rarity));
			// A bike counts as owned when a cell holds the same BikeData reference; Load takes its
			// references from the same settings array, so these compare equal.
			List<BikeData> newBikes = rarityBikes.FindAll(bike => !cells.Exists(cell => cell.bikeData == bike));

			SetCellBike(cellIndex, (newBikes.Count > 0 ? newBikes : rarityBikes).Random());
			Events.OnStoreCellUnlocked(cellIndex);
			// Calling the handler directly makes the new bike the race bike and saves again with
			// the new current index.
			OnStoreCellViewSelected(cellIndex);
		}

		static void SetCellBike(int cellIndex, BikeData bikeData)
		{
			cells[cellIndex].state = BikeCell.State.Filled;
			cells[cellIndex].bikeData = bikeData;
			Save();
		}

		//- One rarity a page, in the order of the rarities
		public static BikeData.Rarity GetPageRarity(int page)
		{
			// The page number is the enum ordinal: page 0 is Basic and page 4 is Legendary.
			return (BikeData.Rarity)page;
		}

		public static Color GetRarityColor(BikeData.Rarity rarity)
		{
			return SettingsManager.items.colors[(int)rarity];
		}

		public static string GetRarityString(BikeData.Rarity rarity)
		{
			return rarity.ToString().ToUpper();
		}

		//- Storage: the cells start as the settings lay them out, a filled one with the first bike of its rarity
		static void Load()
		{
			BikeCell[] layout = SettingsManager.items.cells;

			for (int i = 0; i < layout.Length; i++)
			{
				string key = "items.cell." + i;
				// -1 means no bike is stored, which Save writes for a cell without bikeData
				// because Array.IndexOf finds no match for null.
				int bike = StorageManager.GetInt(key + ".bike", -1);

				// State comes from storage, falling back to the layout; lockedType always comes
				// from the layout, so settings changes to it reach saved games.
				BikeCell cell = new BikeCell
				{
					index = i,
					state = (BikeCell.State)StorageManager.GetInt(key, (int)layout[i].state),
					lockedType = layout[i].lockedType,
				};

				if (bike >= 0)
					cell.bikeData = bikes[bike];
				else if (cell.state == BikeCell.State.Filled)
					cell.bikeData = Array.Find(bikes, data => data.rarity == GetPageRarity(i / cellsCountOnPage));

				cells.Add(cell);
			}

			currentCell = StorageManager.GetInt("items.current", 0);
		}

		static void Save()
		{
			foreach (BikeCell cell in cells)
			{
				StorageManager.SetInt("items.cell." + cell.index, (int)cell.state);
				// Saved as a position in the settings bikes array, so reordering that array
				// changes which bike a saved cell holds.
				StorageManager.SetInt("items.cell." + cell.index + ".bike", Array.IndexOf(bikes, cell.bikeData));
			}

			StorageManager.SetInt("items.current", currentCell);
			StorageManager.Save();
		}

		#endregion
	}
}

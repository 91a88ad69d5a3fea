/*
 * Store settings asset with the bikes and starting cell layout, plus prices and colors indexed by
 * rarity ordinal.
 */
namespace Telretor.Application.Settings
{
	using Telretor.Application.Managers;
	using UnityEngine;

	[CreateAssetMenu(menuName = "Telretor/Application/ItemsSettings")]
	public class ItemsSettings : ScriptableObject
	{
		[Header("Bikes")]
		public ItemsManager.BikeData[] bikes;

		[Header("Store")]
		public ItemsManager.BikeCell[] cells;

		[Header("Rarities")]
		public int[] prices;
		public Color[] colors;
	}
}

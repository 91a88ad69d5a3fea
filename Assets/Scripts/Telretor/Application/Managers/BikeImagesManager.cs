/*
 * Caches one render texture per bike data; the drawer is made on the first cache miss and reused
 * for every later one.
 */
using System.Collections.Generic;
using Telretor.Application.Entities;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class BikeImagesManager
	{
		#region Properties

		static BikeImgDrawer drawer;

		/// <summary>
		/// Keyed by the BikeData object; entries are never removed here.
		/// </summary>
		static Dictionary<ItemsManager.BikeData, RenderTexture> textures = new Dictionary<ItemsManager.BikeData, RenderTexture>();

		#endregion

		#region Methods

		//- Each bike is drawn once
		public static RenderTexture GetTexture(ItemsManager.BikeData bikeData)
		{
			if (!textures.ContainsKey(bikeData))
			{
				if (drawer == null)
					drawer = PrefabsManager.Instantiate<BikeImgDrawer>();

				textures[bikeData] = drawer.GetTexture(bikeData);
			}

			return textures[bikeData];
		}

		#endregion
	}
}

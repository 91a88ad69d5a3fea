/*
 * Gives bikes a frame mesh that SetSkin swaps for the mesh held in a bike's ItemsManager data.
 */
using UnityEngine;
using Telretor.Application.Managers;

namespace Telretor.Application.Entities
{
	public class BikeBase : Entity
	{
		[Header("Bike References")]
		public MeshFilter frameMesh;

		protected virtual void Awake()
		{
		}

		public void SetSkin(ItemsManager.BikeData bikeData)
		{
			frameMesh.sharedMesh = bikeData.mesh;
		}
	}
}

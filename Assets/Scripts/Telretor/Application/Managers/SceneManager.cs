/*
 * At application start, raises a control-lock request and instantiates the light, ground, store
 * scene and control prefabs. The light is kept in directionalLight, and the control is placed
 * under the shared canvas.
 */
using Telretor.Application.Entities;
using Telretor.Managers;

namespace Telretor.Application.Managers
{
	public static class SceneManager
	{
		public static Light directionalLight;

		public static void Initialize()
		{
			Subscribe();
		}

		private static void Subscribe()
		{
			Telretor.Events.ApplicationStarted += OnApplicationStarted;
		}

		private static void OnApplicationStarted()
		{
			Events.OnLockControlRequest();

			directionalLight = PrefabsManager.Instantiate<Light>();
			PrefabsManager.Instantiate<Entities.Ground>();
			PrefabsManager.Instantiate<Entities.StoreScene>();

			PrefabsManager.Instantiate<Control>().SetParent(CanvasManager.canvas, false);
		}
	}
}

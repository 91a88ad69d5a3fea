/*
 * Boots the game: Awake sets up settings, platform services, managers, the camera, a canvas and
 * every screen, then Update spreads loading over frames before handing each frame to
 * Events.Update. Manager order matters because Initialize subscribes handlers, and handlers of a
 * shared event run in subscription order.
 */
using UnityEngine;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Entities;
using Telretor.Managers;
using Telretor.Presentations;

namespace Telretor.Application
{
	public class Main : MonoBehaviour
	{
		#region Properties

		/// <summary>
		/// One step per frame; with 4 the progress events carry 25, 50, 75 and 100. At 0 or below
		/// Load never runs, so the loaded and started events are not raised and Update is raised
		/// from the first frame.
		/// </summary>
		public int loadingSteps = 4;

		private int loadingStep;

		#endregion

		#region Methods

		//- Unity lifecycle
		protected virtual void Awake()
		{
			// Settings come first because managers read SettingsManager in Initialize, as
			// GenerationManager does for its track types.
			Platform.Settings.Initialize();
			SettingsManager.Initialize();

			InitializePlatform();
			InitializeManagers();

			CameraManager.camera = PrefabsManager.Instantiate<MainCamera>();
			GameObject canvas = new GameObject("Canvas");
			canvas.AddComponent<Canvas>();
			// The canvas Node must be set before CreateScreens, since CreateScreen parents each
			// screen to it.
			CanvasManager.canvas = canvas.AddComponent<Node>();

			CreateScreens();
		}

		protected virtual void Update()
		{
			if (loadingStep < loadingSteps)
			{
				Load();
			}
			else
			{
				Events.OnUpdate();
			}
		}

		protected virtual void OnApplicationPause(bool pause)
		{
			if (pause)
			{
				// Telretor.Events is named in full here because Events alone means
				// Telretor.Application.Events inside this namespace.
				Telretor.Events.OnApplicationPaused(true);
			}
			else
			{
				Telretor.Events.OnApplicationResumed();
			}
		}

		//- Private
		private void InitializePlatform()
		{
			Platform.Ad.Initialize();
			Platform.Facebook.Initialize();
			Platform.Firebase.Initialize();
			Platform.GameAnalytics.Initialize();
		}

		private void InitializeManagers()
		{
			CounterManager.Initialize();
			LevelsManager.Initialize();
			MissionsManager.Initialize();
			GiftManager.Initialize();
			CharactersManager.Initialize();
			UpgradeManager.Initialize();
			ItemsManager.Initialize();
			GenerationManager.Initialize();
			ControlManager.Initialize();
			SceneManager.Initialize();
			PlayerManager.Initialize();
			SoundManager.Initialize();
			MusicManager.Initialize();
			MixerManager.Initialize();
			PauseManager.Initialize();
			PopupsManager.Initialize();
			AdManager.Initialize();
			TutorialManager.Initialize();
			StatesManager.Initialize();
		}

		private void CreateScreens()
		{
			// CreateScreen deactivates every screen, so the preloader is shown after its
			// deactivate.
			CreateScreen<Screens.Preloader>().Show();
			CreateScreen<Screens.Background>();
			CreateScreen<Screens.Game>();
			CreateScreen<Screens.Progress>();
			CreateScreen<Screens.PauseButton>();
			CreateScreen<Screens.Pause>();
			CreateScreen<Screens.Tutorial>();
			CreateScreen<Screens.TutorialHint>();
			CreateScreen<Screens.Complete>();
			CreateScreen<Screens.Lose>();
			CreateScreen<Screens.Gift>();
			CreateScreen<Screens.Missions>();
			CreateScreen<Screens.Store>();
			CreateScreen<Screens.Upgrades>();
			CreateScreen<Screens.Exchange>();
			CreateScreen<Screens.Settings>();
			CreateScreen<Screens.SettingsButton>();
			CreateScreen<Screens.RateUs>();
			CreateScreen<Screens.ResetSplash>();
			CreateScreen<Screens.Currency>();
		}

		private T CreateScreen<T>() where T : Presentation
		{
			T screen = PrefabsManager.Instantiate<T>();
			screen.SetParent(CanvasManager.canvas);
			screen.Start();
			screen.Deactivate();
			return screen;
		}

		private void Load()
		{
			loadingStep++;

			// 100f makes the division real: step 3 of 4 gives 300 / 4 = 75.
			Telretor.Events.OnApplicationLoadedStep(100f * loadingStep / loadingSteps);

			if (loadingStep == loadingSteps)
			{
				Telretor.Events.OnApplicationLoaded();
				Telretor.Events.OnApplicationStarted();

				if (Music.state == Music.State.Enabled)
				{
					Telretor.Events.OnMusicEnabled();
				}
			}
		}

		#endregion
	}
}

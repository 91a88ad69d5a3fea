/*
 * Drives track generation: at start it loads each track type's prefabs, and each frame after
 * loading it asks the generators for more track while the cursor is close enough to the camera,
 * then asks them to clear. Callers move the cursor through AdvancePosition, and a reset brings it
 * back to zero.
 */
using System;
using System.Linq;
using Telretor.Application.Entities;
using Telretor.Application.Settings;
using Telretor.Managers;
using UnityEngine;

namespace Telretor.Application.Managers
{
	public static class GenerationManager
	{
		#region Properties

		static GenerationSettings.GenerationType[] types => SettingsManager.generation.types;

		static GenerationSettings.GenerationType currentType;
		static float position;

		#endregion

		#region Methods

		public static void Initialize()
		{
			foreach (GenerationSettings.GenerationType type in types)
			{
				type.contents = LoadPrefabs(type.contentsNames);
				// Content that may appear near the finish excludes items flagged
				// isSpawnNearFinishRestricted.
				type.contentsAllowedNearFinish = type.contents.Where(item => !item.isSpawnNearFinishRestricted).ToArray();
				type.decorations = LoadPrefabs(type.decorationsNames);
			}

			// The first configured type is the default, so settings must list at least one type.
			currentType = types[0];

			new GeneratorRoad();
			new GeneratorContent();
			new GeneratorDecoration();
			new GeneratorFinish();

			Subscribe();
		}

		#region Subscribe

		static void Subscribe()
		{
			Events.Reset += OnReset;
			Events.Update += OnUpdate;
		}

		#endregion

		static GenerationItem[] LoadPrefabs(string[] names)
		{
			return names.Select(name => Resources.Load<GenerationItem>("Prefabs/" + name)).ToArray();
		}

		//- The track starts again from zero, the items of the previous track are taken away
		static void OnReset()
		{
			position = 0;

			// ToList takes a copy first, so destroying items does not change the sequence being
			// walked.
			foreach (GenerationItem item in PoolsManager.GetPoolsActiveElements<GenerationItem>().ToList())
				item.Destroy();
		}

		//- One piece of track a frame while the cursor is within sight of the camera
		static void OnUpdate()
		{
			// With the camera at z 100 and generationDistance 50, generation is requested each
			// frame until the cursor reaches 150.
			if (position < CameraManager.camera.GetPositionZ() + SettingsManager.application.generationDistance)
			{
				Events.OnGenerationGenerateRequest();
				Events.OnGenerationUpdateRequest();
			}

			Events.OnGenerationClearRequest();
		}

		public static float GetPosition()
		{
			return position;
		}

		//- Advances the cursor by the length of the latest road
		public static void AdvancePosition(float length)
		{
			position += length;
		}

		public static GenerationSettings.GenerationType GetCurrentType()
		{
			return currentType;
		}

		public static void SetCurrentType(GenerationSettings.GenerationType type)
		{
			currentType = type;
		}

		public static GenerationSettings.GenerationType GetType(Type roadType)
		{
			// Matches the road class name against each type's road string; First throws if none
			// matches.
			return types.First(type => type.road == roadType.Name);
		}

		#endregion
	}
}

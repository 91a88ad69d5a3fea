/*
 * Settings asset that lists, for each generation type, a road name and the names of its content
 * and decoration items; the NonSerialized arrays are not saved with the asset and stay null until
 * code fills them.
 */
namespace Telretor.Application.Settings
{
	using System;
	using Telretor.Application.Entities;
	using UnityEngine;

	[CreateAssetMenu(menuName = "Telretor/Application/GenerationSettings")]
	public class GenerationSettings : ScriptableObject
	{
		[Serializable]
		public class GenerationType
		{
			public string road;
			public string[] contentsNames;
			public string[] decorationsNames;

			//- Prefabs loaded from the names
			[NonSerialized] public GenerationItem[] contents;
			[NonSerialized] public GenerationItem[] contentsAllowedNearFinish;
			[NonSerialized] public GenerationItem[] decorations;
		}

		public GenerationType[] types;
	}
}

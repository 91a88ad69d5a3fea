/*
 * Music settings asset with main and store theme clips, the fade time between themes, and a mixer
 * with lowpass on and off values and a duration.
 */
namespace Telretor.Application.Settings
{
	using Telretor.Audio;
	using UnityEngine;
	using UnityEngine.Audio;

	[CreateAssetMenu(menuName = "Telretor/Application/MusicSettings")]
	public class MusicSettings : ScriptableObject
	{
		[Header("Themes")]
		public Reference mainTheme;
		public Reference storeTheme;
		public float themeChangeFadeDuration;

		[Header("Lowpass")]
		public AudioMixer lowpassMixer;
		public float lowpassFilterEnabled;
		public float lowpassFilterDisabled;
		public float lowpassFilterDuration;
	}
}

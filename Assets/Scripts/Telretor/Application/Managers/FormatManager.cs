/*
 * Turns counts into short button labels or grouped counter text, using the invariant culture so
 * separators don't change with the device locale.
 */
using System.Globalization;

namespace Telretor.Application.Managers
{
	public static class FormatManager
	{
		#region Methods

		//- 950, 1.5K, 12K, 1.2M
		public static string FormatNumberForButtons(int value)
		{
			if (value >= 1000000)
				return (value / 1000000f).ToString("0.#", CultureInfo.InvariantCulture) + "M";

			// 12345 gives 12.345, shown as 12.3K.
			if (value >= 1000)
				return (value / 1000f).ToString("0.#", CultureInfo.InvariantCulture) + "K";

			return value.ToString();
		}

		//- 12,345
		public static string FormatNumberForCounter(int value)
		{
			return value.ToString("#,0", CultureInfo.InvariantCulture);
		}

		#endregion
	}
}

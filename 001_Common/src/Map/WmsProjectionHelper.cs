/*
 * Picks the first projection, in the fixed preference order, that the given list contains, by
 * exact case-sensitive match; a null list or no match gives null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Common.Map
{
	public static class WmsProjectionHelper
	{
		public static IReadOnlyList<string> SupportedProjections { get; } = new List<string> { "epsg:3857", "epsg:3395", "epsg:25832" };

		public static string GetSupportedProjection(this IEnumerable<string> projections)
		{
			if (projections == null)
				return null;

			return SupportedProjections.FirstOrDefault(sp => projections.Contains(sp));
		}
	}
}

/*
 * Performs no checks on a position. It returns null for a null position and an empty set
 * otherwise, so it never reports an issue.
 */
using System.Collections.Generic;
using Common.Properties;

namespace J2735.Checks
{
    public class Position3DCheck : IPlausibilityCheck<Position3D>
    {
        /// <inheritdoc />
        public ICollection<PlausibilityIssue> Check(Position3D candidate, string parentPath)
        {
            if (candidate == null)
                return null;
            var list = new HashSet<PlausibilityIssue>();
            return list;
        }
    }
}

/*
 * Checks a list of speed limits. It gives an error when the backing array holds more than MAX_SIZE
 * entries and a warning when no entry has the vehicleMaxSpeed type, then checks each entry with a
 * RegulatorySpeedLimitCheck created once per checker. A null list returns null.
 */
using Common.Properties;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace J2735.Checks
{
    public class SpeedLimitListCheck : IPlausibilityCheck<SpeedLimitList>
    {
        private readonly RegulatorySpeedLimitCheck regulatorySpeedLimitCheck;

        public SpeedLimitListCheck()
        {
            this.regulatorySpeedLimitCheck = new RegulatorySpeedLimitCheck();
        }

        public ICollection<PlausibilityIssue> Check(SpeedLimitList candidate, string parentPath)
        {
            if (candidate == null) return null;

            var issues = new HashSet<PlausibilityIssue>();
            string path = Path.Combine(parentPath ?? "", candidate.ToString());
            // The size check only reports; every entry is still checked below even when the list
            // is too long.
            int size = candidate.BackArray.Length;
            if (size > SpeedLimitList.MAX_SIZE)
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.ERROR, PlausibilityCode.INVALID_SEQUENCE_SIZE, path,
                $"SpeedLimitList size {size} is invalid",
                Common.EventMessages.InfoTypeEnum.SPEED_VALUE_INVALID));
            }
            // Tests each entry's type choice. An empty array has no match, so it gets the warning.
            bool contains = candidate.BackArray.Any(item => item.type.ItemElementName.Equals(SpeedLimitTypeName.vehicleMaxSpeed));
            if (!contains)
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.WARNING, PlausibilityCode.SPEED_LIMIT_MISSING, path,
                Resources.SpeedLimitForIntersectionShouldBeSet,
                Common.EventMessages.InfoTypeEnum.SPEED_LIMIT_MISSING));
            }
            for (int i = 0; i < candidate.BackArray.Length; i++)
            {
                RegulatorySpeedLimit subItem = candidate.BackArray[i];
                // Appends the index to the path, so the third entry of a list at path P is
                // reported under "P (2)".
                string subPath = $"{path} ({i})";
                issues.AddRange(regulatorySpeedLimitCheck.Check(subItem, subPath));
            }
            return issues;
        }
    }
}

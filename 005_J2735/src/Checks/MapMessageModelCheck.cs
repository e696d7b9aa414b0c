/*
 * Validates one map message. A blank name gives a fatal issue, and so does any topology whose
 * reference ID another topology of the same message already uses. Each topology is then handed to
 * a TopologyCheck that is created once per checker and reused on every call. Issues go into a hash
 * set, so issues that compare equal are kept once. A null message returns null rather than an
 * empty set.
 */
using Common.Properties;
using J2735.Models;
using System.Collections.Generic;
using System.IO;

namespace J2735.Checks
{
    /// <summary>
    /// Checks <see cref="MapMessageModel"/>
    /// </summary>
    public class MapMessageModelCheck : IPlausibilityCheck<IMapMessageModel>
    {
        private TopologyCheck topologyCheck;

        public MapMessageModelCheck()
        {
            this.topologyCheck = new TopologyCheck();
        }

        public ICollection<PlausibilityIssue> Check(IMapMessageModel candidate, string parentPath)
        {
            // A null candidate yields null, not an empty collection, so a caller merging results
            // must allow for that.
            if (candidate == null) return null;

            var issues = new HashSet<PlausibilityIssue>();
            // Joins the parent path with this message's text. A null parent becomes empty, so a
            // top-level call gives just the message's own text.
            string path = Path.Combine(parentPath ?? "", candidate.ToString());
            if (string.IsNullOrWhiteSpace(candidate.Name))
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL, PlausibilityCode.MESSAGE_NAME_MISSING, path,
                    Resources.Plausi_MessageNameMustNotBeNullOrEmpty, Common.EventMessages.InfoTypeEnum.MESSAGE_NAME_MISSING));
            }

            // Keyed by reference ID to find clashes inside this one message. Topologies without an
            // ID are not entered; TopologyCheck reports them as undefined.
            var idLinkTable = new Dictionary<IReferenceID, ITopology>();
            foreach (ITopology topo in candidate.Topologies)
            {
                if (topo.ReferenceId != null)
                {
                    // The first holder of an ID stays in the table, and only later holders add an
                    // issue.
                    if (idLinkTable.ContainsKey(topo.ReferenceId))
                    {
                        issues.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL, PlausibilityCode.DUPLICATED_TOPOLOGY_REFERENCE_ID, path,
                            string.Format(Resources.Plausi_TheReferenceIDIsNotUniqueInMessage, topo.ReferenceId.Region, topo.ReferenceId.Id),
                            Common.EventMessages.InfoTypeEnum.PROJECT_ISSUES));
                    }
                    else
                    {
                        idLinkTable.Add(topo.ReferenceId, topo);
                    }
                }
                // Runs for every topology, including ones with a duplicated or missing ID.
                issues.AddRange(topologyCheck.Check(topo, path));
            }
            return issues;
        }
    }
}

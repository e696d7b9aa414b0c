/*
 * Validates a whole project. A blank project name, location or file name each gives a fatal issue.
 * Message names must be unique across the project, and topology reference IDs must be unique
 * across all of its messages, not just within one. Each message is then passed to a
 * MapMessageModelCheck, which repeats the per-message ID check and goes down into the topologies.
 * A clash inside a single message is therefore reported both at project level and at message
 * level. All issues are merged into one hash set, and a null project returns null.
 */
using Common.Properties;
using J2735.Models;
using System.Collections.Generic;
using System.IO;

namespace J2735.Checks
{
    /// <summary>
    /// Checks <see cref="ProjectModel"/>
    /// </summary>
    public class ProjectModelCheck : IPlausibilityCheck<IProjectModel>
    {
        private MapMessageModelCheck messageCheck;

        public ProjectModelCheck()
        {
            messageCheck = new MapMessageModelCheck();
        }

        public ICollection<PlausibilityIssue> Check(IProjectModel candidate, string parentPath)
        {
            // A null project yields null, not an empty collection.
            if (candidate == null) return null;

            var issues = new HashSet<PlausibilityIssue>();
            // A null parent becomes empty, so a top-level call gives just the project's own text
            // as the path.
            string path = Path.Combine(parentPath ?? "", candidate.ToString());

            if (string.IsNullOrWhiteSpace(candidate.ProjectName))
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL, PlausibilityCode.PROJECT_NAME_MISSING, path,
                    Resources.Plausi_ProjectNameMustNotBeNullOrEmpty, Common.EventMessages.InfoTypeEnum.PROJECT_ISSUES));
            }

            if (string.IsNullOrWhiteSpace(candidate.Location))
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL, PlausibilityCode.PROJECT_LOCATION_MISSING, path,
                    Resources.Plausi_ProjectLocationMustNotBeNullOrEmpty, Common.EventMessages.InfoTypeEnum.PROJECT_ISSUES));
            }

            if (string.IsNullOrWhiteSpace(candidate.ProjectFile))
            {
                issues.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL, PlausibilityCode.PROJECT_FILENAME_MISSING, path,
                    Resources.Plausi_ProjectFilenameMustNotBeNullOrEmpty, Common.EventMessages.InfoTypeEnum.PROJECT_ISSUES));
            }

            // Both tables span all messages. The second message to use a name is flagged, and so
            // is any topology reusing an ID already seen in this or an earlier message.
            var nameLinkTable = new Dictionary<string, IMapMessageModel>();
            var idLinkTable = new Dictionary<IReferenceID, ITopology>();
            foreach (IMapMessageModel message in candidate.MessageModels)
            {
                // Blank names are left out here; the message check reports them as missing.
                if (!string.IsNullOrWhiteSpace(message.Name))
                {
                    if (nameLinkTable.ContainsKey(message.Name))
                    {
                        issues.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL, PlausibilityCode.DUPLICATED_MESSAGE_NAME, path,
                            string.Format(Resources.Plausi_TheMessageNameIsNotUniqueInProject, message.Name),
                            Common.EventMessages.InfoTypeEnum.PROJECT_ISSUES));
                    }
                    else
                    {
                        nameLinkTable.Add(message.Name, message);
                    }
                }

                foreach (ITopology topo in message.Topologies)
                {
                    // Topologies without a reference ID are skipped; TopologyCheck reports them as
                    // undefined.
                    if (topo.ReferenceId == null)
                    {
                        continue;
                    }
                    // Two topologies with one ID in the same message trigger this project-level
                    // issue as well as the message-level one from MapMessageModelCheck.
                    if (idLinkTable.ContainsKey(topo.ReferenceId))
                    {
                        issues.Add(new PlausibilityIssue(PlausibilityIssueType.FATAL, PlausibilityCode.DUPLICATED_TOPOLOGY_REFERENCE_ID, path,
                            string.Format(Resources.Plausi_TheReferenceIDIsNotUniqueInProject, topo.ReferenceId.Region, topo.ReferenceId.Id),
                            Common.EventMessages.InfoTypeEnum.PROJECT_ISSUES));
                    }
                    else
                    {
                        idLinkTable.Add(topo.ReferenceId, topo);
                    }
                }

                // Runs after this message's name and IDs are registered. The nested result is
                // merged into the set, so issues equal to ones already present are not added
                // again.
                issues.AddRange(messageCheck.Check(message, path));
            }
            return issues;
        }
    }
}

/*
 * Builds the names and paths of project files and checks candidate folders. Project, message,
 * topology, XER export and location plan names are built from fixed prefixes and extensions.
 * Message and XER names replace the extension of the message name, while topology names are built
 * from the reference id. Null project names, locations and message names raise
 * InvalidProjectException or InvalidMapMessageException before any path is built. Two checks, on
 * path length and write permission, validate a folder before it is used.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using J2735.Exceptions;
using J2735.Models;

namespace J2735.Utilities
{
    public static class ProjectPathUtility
    {
        #region FILE EXTENSION

        /// <summary>
        /// Topology file names start with one of these, followed by the region and the id.
        /// </summary>
        public const string INTERSECTION_FILE_PREFIX = "Intersection";
        public const string ROADSEGMENT_FILE_PREFIX = "RoadSegment";

        /// <summary>
        /// Extensions are stored without a leading dot; callers add it, or Path.ChangeExtension
        /// adds it.
        /// </summary>
        public const string PROJECT_FILE_EXTENSION = "m2x";
        public const string MESSAGE_FILE_EXTENSION = "msg.xml";
        public const string INTERSECTION_FILE_EXTENSION = "int.xml";
        public const string ROADSEGMENT_FILE_EXTENSION = "rds.xml";
        /// <summary>
        /// These two-part extensions are why CreateMessageNameFromXerPath strips extensions twice.
        /// </summary>
        public const string MESSAGE_FRAME_XER_FILE_EXTENSION = "msgfr.xer";
        public const string MAPEM_XER_FILE_EXTENSION = "mapem.xer";
        public const string LICENSE_FILE_EXTENSION = "ini";

        public const string PROJECT_ARCHIVE_FILE_EXTENSION = "m2z";
        public const string ALL_PROJECT_ARCHIVE_FILES_WILDCARD = "*." + PROJECT_ARCHIVE_FILE_EXTENSION;
        /// <summary>
        /// A file dialog filter in description|pattern form: "(*.m2z)|*.m2z".
        /// </summary>
        public const string PROJECT_ARCHIVE_FILE_FILTER = "(*." + PROJECT_ARCHIVE_FILE_EXTENSION + ")|*." + PROJECT_ARCHIVE_FILE_EXTENSION;

        /// <summary>
        /// ValidatePathLength accepts only paths shorter than this, so 199 characters pass and 200
        /// fail.
        /// </summary>
        public const int MAXIMUM_PATH_LENGTH = 200;
        #endregion

        /// <summary>
        /// Filter and return only files that are related to project
        /// </summary>
        public static IEnumerable<string> GetFilesBelongToProject(string[] filePaths)
        {
            // Keeps paths ending in .int.xml, .msg.xml, .rds.xml or .m2x, and any path with no dot
            // at all. The dot test covers the whole path, so C:\proj\notes is kept, but
            // C:\proj.v1\notes and export files such as Main.mapem.xer are dropped.
            return filePaths.Where(
                filePath => (filePath.EndsWith("." + INTERSECTION_FILE_EXTENSION)
                        || filePath.EndsWith("." + MESSAGE_FILE_EXTENSION)
                        || filePath.EndsWith("." + ROADSEGMENT_FILE_EXTENSION)
                        || filePath.EndsWith("." + PROJECT_FILE_EXTENSION)
                        || !filePath.Contains(".")));
        }

        #region PROJECT PATH

        /// <summary>
        /// Create project location folder path according to project name and location
        /// </summary>
        public static string CreateProjectLocationPath(string baseLocation, string projectName, bool createFolderForProject)
        {
            if (projectName == null)
                throw new InvalidProjectException("Project name must not be null");
            if (baseLocation == null)
                throw new InvalidProjectException("Project location must not be null");

            // A null format argument prints as nothing, so (C:\base, P, true) gives C:\base\P and
            // false gives C:\base unchanged; a trailing backslash on baseLocation is kept as is.
            return string.Format("{0}{1}",
                baseLocation,
                createFolderForProject ? "\\" + projectName : null);
        }

        /// <summary>
        /// Create project location path from project file
        /// </summary>
        /// <param name="projectFile">the project file path</param>
        /// <returns>the project location path if succeed</returns>
        /// <exception cref="InvalidProjectException"></exception>
        public static string CreateProjectLocationPathFromProjectFile(string projectFile)
        {
            if (projectFile == null)
                throw new InvalidProjectException("Cannot create project location from null project file path");

            // Only backslashes count as separators. C:\p\Demo.m2x gives C:\p; \Demo.m2x gives \
            // (the root is kept rather than an empty string); Demo.m2x, which has no backslash,
            // throws.
            int idx = projectFile.LastIndexOf("\\");
            if (idx < 0)
                throw new InvalidProjectException("Invalid project file path");
            if(0 == idx) return "\\";

            return projectFile.Substring(0, idx);
        }

        /// <summary>
        /// Create project location folder path according to project name and location
        /// </summary>
        public static string CreateProjectFilePath(string location, string projectName)
        {
            if (projectName == null)
                throw new InvalidProjectException("Project name must not be null");
            if (location == null)
                throw new InvalidProjectException("Project location must not be null");

            // Joined with a literal backslash: (C:\p, Demo) gives C:\p\Demo.m2x.
            return location + "\\" + projectName + "." + PROJECT_FILE_EXTENSION;
        }
        #endregion

        #region MAP MESSAGE PATH

        /// <summary>
        /// Create message file name
        /// </summary>
        /// <param name="messageModel">the map message model</param>
        /// <returns>message file name</returns>
        /// <exception cref="InvalidMapMessageException"></exception>
        public static string CreateMessageFileName(IMapMessageModel messageModel)
        {
            if (messageModel.Name == null)
                throw new InvalidMapMessageException("Message name must not be null");

            // ChangeExtension replaces only the last extension, so Main gives Main.msg.xml, and
            // Main.v2 also gives Main.msg.xml.
            return Path.ChangeExtension(messageModel.Name, MESSAGE_FILE_EXTENSION);
        }

        public static string CreateMessageNameFromXerPath(string xerPath)
        {
            if (String.IsNullOrEmpty(xerPath))
                throw new InvalidMapMessageException("XER path must not be null");

            // Strips two extensions to undo the XER naming: C:\out\Main.mapem.xer gives
            // Main.mapem, then Main. A message name containing a dot was already shortened when
            // the XER name was made, so the round trip returns the shortened name.
            return Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(xerPath));
        }

        public static string CreateMessageFrameXerFileName(IMapMessageModel messageModel)
        {
            if (messageModel.Name == null)
                throw new InvalidMapMessageException("Message name must not be null");

            return Path.ChangeExtension(messageModel.Name, MESSAGE_FRAME_XER_FILE_EXTENSION);
        }

        public static string CreateMapemXerFileName(IMapMessageModel messageModel)
        {
            if (messageModel.Name == null)
                throw new InvalidMapMessageException("Message name must not be null");

            return Path.ChangeExtension(messageModel.Name, MAPEM_XER_FILE_EXTENSION);
        }

        public static string CreateMessageFilePath(string location, IMapMessageModel messageModel)
        {
            if (location == null)
                throw new InvalidProjectException("Location must not be null");

            // Path.Combine inserts a separator only when location lacks one; the message name is
            // checked inside CreateMessageFileName, after the location check.
            return Path.Combine(location, CreateMessageFileName(messageModel));
        }

        public static string CreateMessageFrameFilePath(string location, IMapMessageModel messageModel)
        {
            if (location == null)
                throw new InvalidProjectException("Location must not be null");

            return Path.Combine(location, CreateMessageFrameXerFileName(messageModel));
        }

        public static string CreateMapemXerFilePath(string location, IMapMessageModel messageModel)
        {
            if (location == null)
                throw new InvalidProjectException("Location must not be null");

            return Path.Combine(location, CreateMapemXerFileName(messageModel));
        }
        #endregion

        #region TOPOLOGY PATH

        /// <summary>
        /// Create intersection file name
        /// </summary>
        /// <param name="intersection">the intersection geometry</param>
        /// <returns>intersection file name</returns>
        public static string CreateIntersectionFileName(IntersectionGeometry intersection)
        {
            // Example: Region 3 and Id 12 give Intersection_3_12.int.xml. ReadTopologyFile chooses
            // the intersection type from the int.xml ending, so this extension must stay.
            return string.Format("{0}_{1}_{2}.{3}",
                INTERSECTION_FILE_PREFIX,
                intersection.ReferenceId.Region,
                intersection.ReferenceId.Id,
                INTERSECTION_FILE_EXTENSION);
        }

        /// <summary>
        /// Create road segment file name
        /// </summary>
        /// <param name="roadSegement">the road segment</param>
        /// <returns>road segment file name</returns>
        public static string CreateRoadSegmentFileName(RoadSegment roadSegement)
        {
            // Same pattern with the road segment prefix and rds.xml; ReadTopologyFile reads back
            // any name not ending in int.xml as a road segment.
            return string.Format("{0}_{1}_{2}.{3}",
                ROADSEGMENT_FILE_PREFIX,
                roadSegement.ReferenceId.Region,
                roadSegement.ReferenceId.Id,
                ROADSEGMENT_FILE_EXTENSION);
        }

        /// <summary>
        /// Create topology file name
        /// </summary>
        /// <param name="topology">the topology</param>
        /// <returns>topology file name</returns>
        public static string CreateTopologyFileName(ITopology topology)
        {
            // Dispatches on the runtime type; any other ITopology, or null, falls through to the
            // exception.
            IntersectionGeometry intersection = topology as IntersectionGeometry;
            if (intersection != null)
            {
                return CreateIntersectionFileName(intersection);
            }

            RoadSegment roadSegment = topology as RoadSegment;
            if (roadSegment != null)
            {
                return CreateRoadSegmentFileName(roadSegment);
            }

            throw new InvalidTopologyException(string.Format("Invalid topology {0}", topology));
        }

        /// <summary>
        /// Create topology file path
        /// </summary>
        /// <param name="location">the location of all files of project</param>
        /// <param name="topology">the topology</param>
        /// <returns>joined topology file path</returns>
        public static string CreateTopologyFilePath(string location, ITopology topology)
        {
            // A null location makes Path.Combine throw ArgumentNullException rather than
            // InvalidProjectException.
            return Path.Combine(location, CreateTopologyFileName(topology));
        }
        #endregion

        #region LOCATION PLAN PATH
        /// <summary>
        /// Shared by all calls to CreateLocationPlanFileName.
        /// </summary>
        private static Random random = new Random();
        /// <summary>
        /// Create a location plan file name
        /// </summary>
        public static string CreateLocationPlanFileName()
        {
            DateTime curTime = System.DateTime.Now;
            // Local time to the millisecond as 17 digits, then a hyphen and a number from 0 to 999
            // without padding, so two names created in the same millisecond can still differ.
            string dateTime = curTime.ToString("yyyyMMddHHmmssfff");
            return string.Format("{0}-{1}", dateTime, random.Next(1000));
        }

        /// <summary>
        /// Create a location plan file path
        /// </summary>
        public static string CreateLocationPlanFilePath(string location, string locationPlanFilename)
        {
            // No extension is added; the name is used as given.
            return Path.Combine(location, locationPlanFilename);
        }

        #endregion

        #region PATH VALIDATION
        /// <summary>
        /// Check if path meets the maximum path lenght set for windows
        /// </summary>
        /// <param name="path"></param>
        /// <returns>True if path does not exceed the maximum allowed else false</returns>
        public static bool ValidatePathLength(string path)
        {
            // Null or empty paths are rejected rather than counted as short.
            if (String.IsNullOrEmpty(path))
                return false;
            return path.Length < MAXIMUM_PATH_LENGTH;
        }

        public static bool ValidatePathPermission(string path)
        {
            // Probes by writing and then deleting WriteText.txt in the folder, so an existing file
            // of that name is overwritten and removed. Only UnauthorizedAccessException yields
            // false; other IO errors, such as a missing folder, propagate to the caller.
            try
            {
                string probeText = "Text holder";
                File.WriteAllText(path + Path.DirectorySeparatorChar + "WriteText.txt", probeText);
                File.Delete(path + Path.DirectorySeparatorChar + "WriteText.txt");
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }
        #endregion
    }
}

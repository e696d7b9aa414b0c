/*
 * Writes KML trees built by KmlConverter to .kml files. Each export converts first, writes inside
 * a try block so that a file error is logged and an empty path is returned, and then strips the
 * styles from the document. Errors during conversion are not caught and reach the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using J2735;
using SharpKml.Base;
using SharpKml.Dom;

namespace IntersectionEditor.KmlUtils
{
    public class KmlExporter
    {
        /// <summary>
        /// A null or empty name becomes "DefaultKmlFileName", and the extension is always appended:
        /// "crossing" gives "crossing.kml", and "crossing.kml" gives "crossing.kml.kml".
        /// </summary>
        public static string CreateKmlFileName(string fileName)
        {
            if (fileName == null || fileName.Equals(""))
            {
                fileName = "DefaultKmlFileName";
            }
            return string.Format("{0}.kml", fileName);
        }

        public static string CreateKmlFilePath(string location, string fileName)
        {
            return Path.Combine(location, CreateKmlFileName(fileName));
        }

        /// <summary>
        /// The stream is truncated to zero length first, so a shorter document written over a
        /// longer one leaves none of the old bytes at the end.
        /// </summary>
        public static void WriteKmlFile(Kml kml, FileStream fileStream)
        {
            fileStream.SetLength(0);
            fileStream.Flush();

            var serializer = new Serializer();
            serializer.Serialize(kml, fileStream);
        }

        /// <summary>
        /// Overwrites any existing file at the combined path and returns that path.
        /// </summary>
        public static string WriteKmlFile(Kml kml, string fileName, string location)
        {
            string path = CreateKmlFilePath(location, fileName);

            Logger.GetLog().Info("Writing kml file: " + path);

            using (FileStream fileStream = System.IO.File.Create(path))
            {
                WriteKmlFile(kml, fileStream);
            }
            return path;
        }

        public static string ExportTopologyToKmlFile(ITopology topology, string fileName, string fileLocation, bool exportAsPolyline)
        {
            string path = "";
            Kml kml = KmlConverter.ConvertTopologyToKml(topology, exportAsPolyline);
            try
            {
                path = WriteKmlFile(kml, fileName, fileLocation);
            }
            catch (Exception ex)
            {
                string errorText = string.Format("ExportTopologyToKmlFile: {0}", ex.Message);
                Logger.GetLog().Error(errorText, ex);
            }

           
            RemoveStylesFromKmlDocument(kml);
            return path;
        }

        /// <summary>
        /// Copies the styles to a separate list before removing them, so that document.Styles is
        /// not changed while it is being enumerated. The Feature must be a Document, which both
        /// converter methods ensure.
        /// </summary>
        private static Kml RemoveStylesFromKmlDocument(Kml kml)
        {
            var document = kml.Feature as Document;
            var styleList = new List<StyleSelector>();
            styleList.AddRange(document.Styles);
            foreach (var style in styleList)
            {
                document.RemoveStyle(style);
            }
           
            return kml;
        }

        public static string ExportTopologyListToKmlFile(IReadOnlyList<ITopology> topologyList,
            string fileName, string fileLocation, bool exportAsPolyline)
        {
            string path = string.Empty;

            var overviewFolder = new Folder();
            overviewFolder.Name = "Overview";
            overviewFolder.Open = true;

            Kml kml = KmlConverter.ConvertTopologiesToKml(topologyList, exportAsPolyline);
            try
            {
                path = WriteKmlFile(kml, fileName, fileLocation);
            }
            catch (Exception ex)
            {
                string errorText = string.Format("ExportTopologyListToKmlFile: {0}", ex.Message);
                Logger.GetLog().Error(errorText, ex);
            }

            RemoveStylesFromKmlDocument(kml);

            return path;
        }
    }
}

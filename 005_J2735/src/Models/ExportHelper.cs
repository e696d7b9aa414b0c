/*
 * Builds the header comment lines written with an export. Each BlockComments subclass names a
 * block, and Comments turns it into a heading line followed by one aligned "label: value" line for
 * each non-null string property, found by reflection. StandardComments replaces the reflection
 * with a fixed list of lines. DocumentComments fills GeneratedBy and Version itself when
 * constructed. ExportCons holds the shared indent and column widths.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.XPath;
using System.Linq;
using Common.Utilities;
using Common.Version;
using J2735.Models;
using J2735.Siemens;
using J2735.Utilities;

namespace J2735.Models
{
    public static class ExportCons
    {
        /// <summary>
        /// Labels, including indent and colon, are right-padded to this width, so values start at
        /// column 30; a longer label is not cut and pushes its value further right.
        /// </summary>
        public static readonly int LABEL_LEN = 30;
        public static readonly int L1_INDENT = 1;
        public static readonly int L2_INDENT = 3;
        public static readonly int RIGHT_PAD = 10;
    }

    public abstract class BlockComments : IExportComments
    {
        public abstract string Block { get; }

        public virtual IList<string> Comments {
            get
            { 
                List<string> comments = new List<string>();
                // Adds one leading space, so "Station" becomes " Station".
                comments.Add(Block.PadLeft(ExportCons.L1_INDENT + Block.Length));
                // Lists only public string properties with non-null values, so unset fields
                // produce no line, and adding a string property to a subclass adds a line
                // automatically.
                IEnumerable<PropertyInfo> properties = this.GetType().GetProperties().Where(x => (x.Name != ("Block") && typeof(string).Equals(x.PropertyType) && (x.GetValue(this) != null)));
                foreach (PropertyInfo p in properties)
                {
                    string label = RegexUtility.ConvertCamelString(p.Name);
                    // A converted label L becomes three spaces, L and a colon, and is then padded
                    // to 30 characters before the value is appended.
                    label = label.PadLeft(ExportCons.L2_INDENT + label.Length) + ":";
                    label = label.PadRight(ExportCons.LABEL_LEN);

                    string blockData = (string)p.GetValue(this);
                    string comment = label + blockData;
                    comments.Add(comment);
                }

                return comments;
            }
        }
    }

    public class StationComments : BlockComments
    {
        public override string Block
        {
            get
            {
                return "Station";
            }
        }

        public string Location { get; set; }

        public string ID { get; set; }
    }

    public class IntersectionComments : BlockComments
    {
        public override string Block
        {
            get
            {
                return "Intersection";
            }
        }

        public string Name { get; set; }

        public string Region { get; set; }

        public string ID { get; set; }

        public string Revision { get; set; }
    }

    public class StandardComments : BlockComments
    {
        public override string Block
        {
            get
            {
                return "Standard";
            }
        }

        /// <summary>
        /// Writes fixed lines instead of reflecting over properties; CreateComment keeps the same
        /// indent and column layout as the base class.
        /// </summary>
        public override IList<string> Comments
        {
            get
            {
                List<string> comments = new List<string>();
                comments.Add(Block.PadLeft(ExportCons.L1_INDENT + Block.Length));
                comments.Add(CreateComment("ETSI TS103301", "V1.3.1(2020-02)"));
                comments.Add(CreateComment("SAE J2735", "2016-03"));
                comments.Add(CreateComment("ISO/TS 19091", "2019"));
                return comments;
            }
        }

        private string CreateComment(string label, string value)
        {
            string label_ = label;
            label_ = label_.PadLeft(ExportCons.L2_INDENT + label_.Length) + ":";
            label_ = label_.PadRight(ExportCons.LABEL_LEN) + value;
            return label_;
        }
    }

    public class DocumentComments : BlockComments
    {
        public override string Block
        {
            get
            {
                return "Document";
            }
        }

        public string Date { get; set; }

        /// <summary>
        /// Set only by the constructor, so callers cannot supply them.
        /// </summary>
        public string GeneratedBy { get; private set; }

        public string Version { get; private set; }
        
        public string Copyright { get; set; }

        public string Facility { get; set; }

        public string Author { get; set; }

        public DocumentComments(Boolean mapBasedOnExistingMap = false)
        {
            GeneratedBy = "Braberen Traffic Map2X";
            if(mapBasedOnExistingMap)
            {
                GeneratedBy += " (based on an existing map)";
            }
            
            Version = AssemblyVersion.GetEntryAssemblyVersion3();
        }
    }
}

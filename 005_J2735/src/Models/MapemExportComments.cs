/*
 * Collects the comment blocks for a MAPEM export (station, intersections, standard and document)
 * and renders them as a framed text banner. Comments finds the blocks by reflection over this
 * class's properties, takes every line they contain and pads them inside a border of '#'
 * characters headed by the MAPEM title.
 */
using J2735.Exceptions;
using J2735.Models;
using J2735.Utilities;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace J2735.Models
{
    public class MapemExportComments : IExportComments
    {
        private static readonly string MAPEM = " Topology information declaration MAP Extended Message (MAPEM)";

        public StationComments StationComments { get; private set; }

        public List<IntersectionComments> IntersectionComments { get; private set; }

        public StandardComments StandardComments { get; private set; }

        public DocumentComments DocumentComments { get; private set; }

        /// <summary>
        /// The flag is passed only to DocumentComments.
        /// </summary>
        public MapemExportComments(bool mapBasedOnExistingMap = false)
        {
            StationComments = new StationComments();
            IntersectionComments = new List<IntersectionComments>();
            StandardComments = new StandardComments();
            DocumentComments = new DocumentComments(mapBasedOnExistingMap);
        }

        public IList<string> Comments
        {
            get
            {
                // With no comment lines the result is empty; even the title and border are left
                // out.
                List<string> ret = new List<string>();
                List<BlockComments> allBlocks = FindAllBlockComments();
                IEnumerable<string> allComments = allBlocks.SelectMany(x => x.Comments);
                if(allComments.Any())
                {
                    // The width is the longest line, or the title if that is longer, plus
                    // ExportCons.RIGHT_PAD. For example, if the longest comment line has 40
                    // characters, the 62-character title sets fieldMax to 62.
                    int fieldMax = System.Math.Max(MAPEM.Length, allComments.Max(x => x.Length));
                    int fieldWidth = fieldMax + ExportCons.RIGHT_PAD;
                    // "#" padded with '#' to fieldWidth + 1, plus one more '#', gives fieldWidth +
                    // 2 characters, the same as each "#" + line padded to fieldWidth + "#" row, so
                    // all rows line up.
                    ret.Add("#".PadRight(fieldWidth + 1, '#') + "#");
                    ret.Add("#" + MAPEM.PadRight(fieldWidth) + "#");
                    // Empty row between the title and the comment lines, padded with spaces.
                    ret.Add("#".PadRight(fieldWidth + 1) + "#");
                    foreach (string comment in allComments)
                    {
                        ret.Add("#" + comment.PadRight(fieldWidth) + "#");
                    }
                    ret.Add("#".PadRight(fieldWidth + 1, '#') + "#");
                }
                return ret;
            }
        }

        private List<BlockComments> FindAllBlockComments()
        {
            // Picks properties whose type is BlockComments (or derived from it) and properties
            // that are a List of such a type; lists are then flattened into single blocks. Blocks
            // follow the order in which reflection returns the properties.
            IEnumerable<PropertyInfo> blockCommentProps = GetType().GetProperties()
                .Where(x => (typeof(BlockComments).IsAssignableFrom(x.PropertyType) || 
                            (x.PropertyType.GetGenericTypeDefinition() == typeof(List<>) && 
                             typeof(BlockComments).IsAssignableFrom(x.PropertyType.GetGenericArguments()[0])) &&
                                 x.GetValue(this) != null));
            List<BlockComments> ret = new List<BlockComments>();
            foreach (PropertyInfo prop in blockCommentProps)
            {
                BlockComments blockComments = prop.GetValue(this) as BlockComments;
                if(blockComments != null)
                {
                    ret.Add(blockComments);
                }
                else
                {
                    System.Collections.IList blocks = prop.GetValue(this) as System.Collections.IList;
                    foreach (var item in blocks)
                    {
                        ret.Add(item as BlockComments);
                    }
                }
            }
            return ret;
        }
    }
}

namespace J2735
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Xml.Serialization;
    using System.Collections.Generic;
    using System.Linq;
    using Common.Collection;
    using System.Xml.Schema;
    using System.Xml;
    using System.Diagnostics;

    /// <remarks/>
    [GeneratedCode("xsd", "4.6.1055.0")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    public class SegmentAttributeXYList : AbstractArrayBackedList<SegmentAttributeXY>, ICloneable, IXmlSerializable
    {
        public const int MAX_NUMBER_OF_SEGMENT_ATTRIBUTE = 8; // Maximum Number of Segment Attributes is 8

        private SegmentAttributeXY[] segmentAttributeXYField;

        [XmlIgnore]
        public SegmentAttributeXY[] SegmentAttributeXY
        {
            get
            {
                return this.segmentAttributeXYField;
            }
            set
            {
                this.segmentAttributeXYField = value;
            }
        }
        public override string ToString()
        {
            return GetType().Name;
        }

        // Declare the backing array for Common.Collection.AbstractArrayBackedList to wrap
        [XmlIgnore]
        public override SegmentAttributeXY[] BackArray { get => SegmentAttributeXY; set => SegmentAttributeXY = value; }

        public SegmentAttributeXYList()
        {
            SegmentAttributeXY = new SegmentAttributeXY[0];
        }

        public object Clone()
        {
            SegmentAttributeXY[] clonedSegmentAttributeSets = new SegmentAttributeXY[segmentAttributeXYField.Length];
            for (int i = 0; i < segmentAttributeXYField.Length; i++)
            {
                clonedSegmentAttributeSets[i] = segmentAttributeXYField[i].Clone() as SegmentAttributeXY;
            }
            SegmentAttributeXYList segmentAttributeXYList = new SegmentAttributeXYList
            {
                segmentAttributeXYField = clonedSegmentAttributeSets
            };
            return segmentAttributeXYList;
        }

        #region [ IXmlSerializable ]

        public XmlSchema GetSchema()
        {
            return null; // A null value must be returned.
        }

        public void ReadXml(XmlReader reader)
        {
            var attributes = new List<SegmentAttributeXY>();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            while (reader.Read() && reader.NodeType != XmlNodeType.EndElement)
            {
                var attribute = new SegmentAttributeXY();
                // Converts string name to an enum value.
                attribute.ItemElementName = (SegmentAttributeXYName)Enum.Parse(typeof(SegmentAttributeXYName), reader.Name);
                attributes.Add(attribute);
            }
            if (attributes.Any())
            {
                SegmentAttributeXY = attributes.ToArray();
            }

            // Force "</SegmentAttributeXYList>" to be read before returning from implementation of ReadXml() method
            // Otherwise, while attempting to read the "parent" element, the "parent" element will not be read. Instead, the "SegmentAttributeXYList" can be read once again, resulting in infinite loop.    
            reader.Read(); //force to read '</SegmentAttributeXYList>'
        }

        public void WriteXml(XmlWriter writer)
        {
            if (SegmentAttributeXY != null)
            {
                foreach (SegmentAttributeXY attribute in SegmentAttributeXY)
                {
                    writer.WriteElementString(attribute.ItemElementName.ToString(), null);
                }
            }
        }

        #endregion
    }
}

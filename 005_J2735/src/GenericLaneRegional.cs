using Common.Collection;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class GenericLaneRegional : AbstractArrayBackedList<GenericLaneRegionalSEQUENCE>, ICloneable
    {
        private GenericLaneRegionalSEQUENCE[] sEQUENCEField;

        [XmlIgnore]
        public override GenericLaneRegionalSEQUENCE[] BackArray
        {
            get { return SEQUENCE; }
            set { SEQUENCE = value; }
        }

        public GenericLaneRegional()
        {
            this.sEQUENCEField = new GenericLaneRegionalSEQUENCE[0];
        }

        public object Clone()
        {
            GenericLaneRegionalSEQUENCE[] sequences = new GenericLaneRegionalSEQUENCE[sEQUENCEField.Length];

            for (int i = 0; i < this.sEQUENCEField.Length; i++)
            {
                sequences[i] = sEQUENCEField[i].Clone() as GenericLaneRegionalSEQUENCE;
            }

            return new GenericLaneRegional { sEQUENCEField = sequences };
        }

        /// <remarks/>
        [XmlElement("SEQUENCE")]
        public GenericLaneRegionalSEQUENCE[] SEQUENCE
        {
            get
            {
                return this.sEQUENCEField;
            }
            set
            {
                this.sEQUENCEField = value;
            }
        }
    }
}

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
    [XmlTypeAttribute()]
    public class IntersectionReferenceID : IReferenceID, ICloneable
    {
        private ushort regionField;

        private bool regionFieldSpecified;

        private ushort idField;

        /// <remarks/>
        public ushort region
        {
            get
            {
                return this.regionField;
            }
            set
            {
                this.regionField = value;
            }
        }

        /// <remarks/>
        [XmlIgnore()]
        public bool regionSpecified
        {
            get
            {
                return this.regionFieldSpecified;
            }
            set
            {
                this.regionFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }

        #region IReferenceID
        /// <summary>
        /// The optional region: null while regionSpecified is false.
        /// </summary>
        [XmlIgnore]
        public ushort? Region
        {
            get => regionSpecified ? region : (ushort?)null;
            set
            {
                region = value ?? 0;
                regionSpecified = value.HasValue;
            }
        }

        [XmlIgnore]
        public ushort Id { get => id; set => id = value; }
        #endregion

        /// <summary>
        /// Two IDs are equal when they are of the same kind and have the same region and id.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IntersectionReferenceID other && other.Region == Region && other.Id == Id;
        }

        public override int GetHashCode()
        {
            return ((Region ?? -1) << 16) ^ Id;
        }

        #region ICloneable
        public object Clone()
        {
            return new IntersectionReferenceID
            {
                regionField = regionField,
                regionFieldSpecified = regionFieldSpecified,
                idField = idField
            };
        }
        #endregion
    }
}

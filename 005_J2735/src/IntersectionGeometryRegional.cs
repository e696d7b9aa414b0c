using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace J2735
{
    /// <summary>
    /// Regional data of an intersection. The program keeps the country code here as a bit string of
    /// 5-bit ITA2 codes (see IntersectionGeometry.CountryCode).
    /// </summary>
    [GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    public class IntersectionGeometryRegional
    {
        private string countryCodeField = string.Empty;

        /// <remarks/>
        public string countryCode
        {
            get
            {
                return this.countryCodeField;
            }
            set
            {
                this.countryCodeField = value;
            }
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}

using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum Extent
    {

        /// <remarks/>
        useInstantlyOnly,

        /// <remarks/>
        useFor3meters,

        /// <remarks/>
        useFor10meters,

        /// <remarks/>
        useFor50meters,

        /// <remarks/>
        useFor100meters,

        /// <remarks/>
        useFor500meters,

        /// <remarks/>
        useFor1000meters,

        /// <remarks/>
        useFor5000meters,

        /// <remarks/>
        useFor10000meters,

        /// <remarks/>
        useFor50000meters,

        /// <remarks/>
        useFor100000meters,

        /// <remarks/>
        useFor500000meters,

        /// <remarks/>
        useFor1000000meters,

        /// <remarks/>
        useFor5000000meters,

        /// <remarks/>
        useFor10000000meters,

        /// <remarks/>
        forever,
    }
}

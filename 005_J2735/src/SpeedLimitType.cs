namespace J2735
{
	using System;
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System.ComponentModel;
	using System.CodeDom.Compiler;

	/// <remarks/>
	[GeneratedCode("xsd", "4.6.1055.0")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = true)]
	public class SpeedLimitType
	{

		private object itemField;

		private SpeedLimitTypeName itemElementNameField;

		/// <remarks/>
		[XmlElement("unknown", typeof(object))]
		[XmlElement("maxSpeedInSchoolZone", typeof(object))]
		[XmlElement("maxSpeedInSchoolZoneWhenChildrenArePresent", typeof(object))]
		[XmlElement("maxSpeedInConstructionZone", typeof(object))]
		[XmlElement("vehicleMinSpeed", typeof(object))]
		[XmlElement("vehicleMaxSpeed", typeof(object))]
		[XmlElement("vehicleNightMaxSpeed", typeof(object))]
		[XmlElement("truckMinSpeed", typeof(object))]
		[XmlElement("truckMaxSpeed", typeof(object))]
		[XmlElement("truckNightMaxSpeed", typeof(object))]
		[XmlElement("vehiclesWithTrailersMinSpeed", typeof(object))]
		[XmlElement("vehiclesWithTrailersMaxSpeed", typeof(object))]
		[XmlElement("vehiclesWithTrailersNightMaxSpeed", typeof(object))]
		[XmlChoiceIdentifierAttribute("ItemElementName")]
		public object Item
		{
			get
			{
				return this.itemField;
			}
			set
			{
				this.itemField = value;
			}
		}

		/// <remarks/>
		[XmlIgnore()]
		public SpeedLimitTypeName ItemElementName
		{
			get
			{
				return this.itemElementNameField;
			}
			set
			{
				this.itemElementNameField = value;
			}
		}
	}
}

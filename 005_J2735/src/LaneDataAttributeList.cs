namespace J2735
{
	using System;
	using System.Linq;
	using System.Diagnostics;
	using System.Xml.Serialization;
	using System.ComponentModel;
	using System.CodeDom.Compiler;

	/// <remarks/>
	[GeneratedCode("xsd", "4.6.1055.0")]
	[Serializable()]
	[DebuggerStepThrough()]
	[DesignerCategory("code")]
	[XmlType(AnonymousType = false)]
	public class LaneDataAttributeList : ICloneable
	{
		private object[] laneDataAttributeField;

		private ItemChoiceType1[] itemsElementNameField;

		private SpeedLimitList speedLimitList;
		/// <remarks/>
		[XmlAnyElement()]
		[XmlElement("laneAngle", typeof(short))]
		[XmlElement("laneCrownPointCenter", typeof(sbyte))]
		[XmlElement("laneCrownPointLeft", typeof(sbyte))]
		[XmlElement("laneCrownPointRight", typeof(sbyte))]
		[XmlElement("pathEndPointAngle", typeof(short))]
		[XmlElement("regional", typeof(LaneDataAttributeRegional))]
		[XmlChoiceIdentifierAttribute("ItemsElementName")]
		public object[] LaneDataAttribute
		{
			get
			{
				return this.laneDataAttributeField;
			}
			set
			{
				this.laneDataAttributeField = value;
			}
		}

		/// <remarks/>
		[XmlIgnore()]
		public ItemChoiceType1[] ItemsElementName
		{
			get
			{
				return this.itemsElementNameField;
			}
			set
			{
				this.itemsElementNameField = value;
			}
		}

		public SpeedLimitList speedLimits
		{
			get
			{
				return this.speedLimitList;
			}
			set
			{
				this.speedLimitList = value;
			}
		}

		public bool ShouldSerializespeedLimits()
		{
			return (speedLimits != null)
				&& (speedLimits.RegulatorySpeedLimit != null)
				&& (speedLimits.RegulatorySpeedLimit.Length > 0);
		}

		public bool ShouldSerializeLaneDataAttribute()
		{
			return (LaneDataAttribute != null) && (LaneDataAttribute.Length > 0);
		}

		/// <summary>
		/// The speed limits are cloned one by one, so the copy's list can change without the original's.
		/// </summary>
		public object Clone()
		{
			return new LaneDataAttributeList
			{
				laneDataAttributeField = laneDataAttributeField?.Clone() as object[],
				itemsElementNameField = itemsElementNameField?.Clone() as ItemChoiceType1[],
				speedLimitList = speedLimitList == null ? null : new SpeedLimitList
				{
					RegulatorySpeedLimit = speedLimitList.RegulatorySpeedLimit?.Select(s => s.Clone() as RegulatorySpeedLimit).ToArray()
				}
			};
		}
	}
}

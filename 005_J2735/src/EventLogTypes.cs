using System;
using System.Xml.Serialization;

namespace J2735
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class SignalRequestMessage
    {

        private uint timeStampField;

        private bool timeStampFieldSpecified;

        private ushort secondField;

        private byte sequenceNumberField;

        private bool sequenceNumberFieldSpecified;

        private SignalRequestList requestsField;

        private RequestorDescription requestorField;

        private SignalRequestMessageRegional regionalField;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public uint timeStamp
        {
            get
            {
                return this.timeStampField;
            }
            set
            {
                this.timeStampField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timeStampSpecified
        {
            get
            {
                return this.timeStampFieldSpecified;
            }
            set
            {
                this.timeStampFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort second
        {
            get
            {
                return this.secondField;
            }
            set
            {
                this.secondField = value;
            }
        }

        /// <remarks/>
        public byte sequenceNumber
        {
            get
            {
                return this.sequenceNumberField;
            }
            set
            {
                this.sequenceNumberField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sequenceNumberSpecified
        {
            get
            {
                return this.sequenceNumberFieldSpecified;
            }
            set
            {
                this.sequenceNumberFieldSpecified = value;
            }
        }

        /// <remarks/>
        public SignalRequestList requests
        {
            get
            {
                return this.requestsField;
            }
            set
            {
                this.requestsField = value;
            }
        }

        /// <remarks/>
        public RequestorDescription requestor
        {
            get
            {
                return this.requestorField;
            }
            set
            {
                this.requestorField = value;
            }
        }

        /// <remarks/>
        public SignalRequestMessageRegional regional
        {
            get
            {
                return this.regionalField;
            }
            set
            {
                this.regionalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RTCMcorrections
    {

        private byte msgCntField;

        private string revField;

        private uint timeStampField;

        private bool timeStampFieldSpecified;

        private FullPositionVector anchorPointField;

        private RTCMheader rtcmHeaderField;

        private string msgsField;

        private RTCMcorrectionsRegional regionalField;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public byte msgCnt
        {
            get
            {
                return this.msgCntField;
            }
            set
            {
                this.msgCntField = value;
            }
        }

        /// <remarks/>
        public string rev
        {
            get
            {
                return this.revField;
            }
            set
            {
                this.revField = value;
            }
        }

        /// <remarks/>
        public uint timeStamp
        {
            get
            {
                return this.timeStampField;
            }
            set
            {
                this.timeStampField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timeStampSpecified
        {
            get
            {
                return this.timeStampFieldSpecified;
            }
            set
            {
                this.timeStampFieldSpecified = value;
            }
        }

        /// <remarks/>
        public FullPositionVector anchorPoint
        {
            get
            {
                return this.anchorPointField;
            }
            set
            {
                this.anchorPointField = value;
            }
        }

        /// <remarks/>
        public RTCMheader rtcmHeader
        {
            get
            {
                return this.rtcmHeaderField;
            }
            set
            {
                this.rtcmHeaderField = value;
            }
        }

        /// <remarks/>
        public string msgs
        {
            get
            {
                return this.msgsField;
            }
            set
            {
                this.msgsField = value;
            }
        }

        /// <remarks/>
        public RTCMcorrectionsRegional regional
        {
            get
            {
                return this.regionalField;
            }
            set
            {
                this.regionalField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class RTCMheader
    {

        private string statusField;

        private AntennaOffsetSet offsetSetField;

        /// <remarks/>
        public string status
        {
            get
            {
                return this.statusField;
            }
            set
            {
                this.statusField = value;
            }
        }

        /// <remarks/>
        public AntennaOffsetSet offsetSet
        {
            get
            {
                return this.offsetSetField;
            }
            set
            {
                this.offsetSetField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class AntennaOffsetSet
    {

        private short antOffsetXField;

        private short antOffsetYField;

        private short antOffsetZField;

        /// <remarks/>
        public short antOffsetX
        {
            get
            {
                return this.antOffsetXField;
            }
            set
            {
                this.antOffsetXField = value;
            }
        }

        /// <remarks/>
        public short antOffsetY
        {
            get
            {
                return this.antOffsetYField;
            }
            set
            {
                this.antOffsetYField = value;
            }
        }

        /// <remarks/>
        public short antOffsetZ
        {
            get
            {
                return this.antOffsetZField;
            }
            set
            {
                this.antOffsetZField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class AxleWeightSet
    {

        private byte locationField;

        private bool locationFieldSpecified;

        private ushort weightField;

        private bool weightFieldSpecified;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public byte location
        {
            get
            {
                return this.locationField;
            }
            set
            {
                this.locationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool locationSpecified
        {
            get
            {
                return this.locationFieldSpecified;
            }
            set
            {
                this.locationFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort weight
        {
            get
            {
                return this.weightField;
            }
            set
            {
                this.weightField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool weightSpecified
        {
            get
            {
                return this.weightFieldSpecified;
            }
            set
            {
                this.weightFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class AxleWeightList
    {

        private AxleWeightSet[] axleWeightSetField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("AxleWeightSet")]
        public AxleWeightSet[] AxleWeightSet
        {
            get
            {
                return this.axleWeightSetField;
            }
            set
            {
                this.axleWeightSetField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class TireData
    {

        private byte locationField;

        private bool locationFieldSpecified;

        private byte pressureField;

        private bool pressureFieldSpecified;

        private int tempField;

        private bool tempFieldSpecified;

        private WheelSensorStatus wheelSensorStatusField;

        private bool wheelSensorStatusFieldSpecified;

        private WheelEndElectFault wheelEndElectFaultField;

        private bool wheelEndElectFaultFieldSpecified;

        private ushort leakageRateField;

        private bool leakageRateFieldSpecified;

        private TirePressureThresholdDetection detectionField;

        private bool detectionFieldSpecified;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public byte location
        {
            get
            {
                return this.locationField;
            }
            set
            {
                this.locationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool locationSpecified
        {
            get
            {
                return this.locationFieldSpecified;
            }
            set
            {
                this.locationFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte pressure
        {
            get
            {
                return this.pressureField;
            }
            set
            {
                this.pressureField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool pressureSpecified
        {
            get
            {
                return this.pressureFieldSpecified;
            }
            set
            {
                this.pressureFieldSpecified = value;
            }
        }

        /// <remarks/>
        public int temp
        {
            get
            {
                return this.tempField;
            }
            set
            {
                this.tempField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool tempSpecified
        {
            get
            {
                return this.tempFieldSpecified;
            }
            set
            {
                this.tempFieldSpecified = value;
            }
        }

        /// <remarks/>
        public WheelSensorStatus wheelSensorStatus
        {
            get
            {
                return this.wheelSensorStatusField;
            }
            set
            {
                this.wheelSensorStatusField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wheelSensorStatusSpecified
        {
            get
            {
                return this.wheelSensorStatusFieldSpecified;
            }
            set
            {
                this.wheelSensorStatusFieldSpecified = value;
            }
        }

        /// <remarks/>
        public WheelEndElectFault wheelEndElectFault
        {
            get
            {
                return this.wheelEndElectFaultField;
            }
            set
            {
                this.wheelEndElectFaultField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool wheelEndElectFaultSpecified
        {
            get
            {
                return this.wheelEndElectFaultFieldSpecified;
            }
            set
            {
                this.wheelEndElectFaultFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort leakageRate
        {
            get
            {
                return this.leakageRateField;
            }
            set
            {
                this.leakageRateField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool leakageRateSpecified
        {
            get
            {
                return this.leakageRateFieldSpecified;
            }
            set
            {
                this.leakageRateFieldSpecified = value;
            }
        }

        /// <remarks/>
        public TirePressureThresholdDetection detection
        {
            get
            {
                return this.detectionField;
            }
            set
            {
                this.detectionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool detectionSpecified
        {
            get
            {
                return this.detectionFieldSpecified;
            }
            set
            {
                this.detectionFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class TireDataList
    {

        private TireData[] tireDataField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TireData")]
        public TireData[] TireData
        {
            get
            {
                return this.tireDataField;
            }
            set
            {
                this.tireDataField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class J1939data
    {

        private TireDataList tiresField;

        private AxleWeightList axlesField;

        private ushort trailerWeightField;

        private bool trailerWeightFieldSpecified;

        private ushort cargoWeightField;

        private bool cargoWeightFieldSpecified;

        private short steeringAxleTemperatureField;

        private bool steeringAxleTemperatureFieldSpecified;

        private byte driveAxleLocationField;

        private bool driveAxleLocationFieldSpecified;

        private ushort driveAxleLiftAirPressureField;

        private bool driveAxleLiftAirPressureFieldSpecified;

        private short driveAxleTemperatureField;

        private bool driveAxleTemperatureFieldSpecified;

        private byte driveAxleLubePressureField;

        private bool driveAxleLubePressureFieldSpecified;

        private byte steeringAxleLubePressureField;

        private bool steeringAxleLubePressureFieldSpecified;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public TireDataList tires
        {
            get
            {
                return this.tiresField;
            }
            set
            {
                this.tiresField = value;
            }
        }

        /// <remarks/>
        public AxleWeightList axles
        {
            get
            {
                return this.axlesField;
            }
            set
            {
                this.axlesField = value;
            }
        }

        /// <remarks/>
        public ushort trailerWeight
        {
            get
            {
                return this.trailerWeightField;
            }
            set
            {
                this.trailerWeightField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool trailerWeightSpecified
        {
            get
            {
                return this.trailerWeightFieldSpecified;
            }
            set
            {
                this.trailerWeightFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort cargoWeight
        {
            get
            {
                return this.cargoWeightField;
            }
            set
            {
                this.cargoWeightField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool cargoWeightSpecified
        {
            get
            {
                return this.cargoWeightFieldSpecified;
            }
            set
            {
                this.cargoWeightFieldSpecified = value;
            }
        }

        /// <remarks/>
        public short steeringAxleTemperature
        {
            get
            {
                return this.steeringAxleTemperatureField;
            }
            set
            {
                this.steeringAxleTemperatureField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool steeringAxleTemperatureSpecified
        {
            get
            {
                return this.steeringAxleTemperatureFieldSpecified;
            }
            set
            {
                this.steeringAxleTemperatureFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte driveAxleLocation
        {
            get
            {
                return this.driveAxleLocationField;
            }
            set
            {
                this.driveAxleLocationField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool driveAxleLocationSpecified
        {
            get
            {
                return this.driveAxleLocationFieldSpecified;
            }
            set
            {
                this.driveAxleLocationFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort driveAxleLiftAirPressure
        {
            get
            {
                return this.driveAxleLiftAirPressureField;
            }
            set
            {
                this.driveAxleLiftAirPressureField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool driveAxleLiftAirPressureSpecified
        {
            get
            {
                return this.driveAxleLiftAirPressureFieldSpecified;
            }
            set
            {
                this.driveAxleLiftAirPressureFieldSpecified = value;
            }
        }

        /// <remarks/>
        public short driveAxleTemperature
        {
            get
            {
                return this.driveAxleTemperatureField;
            }
            set
            {
                this.driveAxleTemperatureField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool driveAxleTemperatureSpecified
        {
            get
            {
                return this.driveAxleTemperatureFieldSpecified;
            }
            set
            {
                this.driveAxleTemperatureFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte driveAxleLubePressure
        {
            get
            {
                return this.driveAxleLubePressureField;
            }
            set
            {
                this.driveAxleLubePressureField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool driveAxleLubePressureSpecified
        {
            get
            {
                return this.driveAxleLubePressureFieldSpecified;
            }
            set
            {
                this.driveAxleLubePressureFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte steeringAxleLubePressure
        {
            get
            {
                return this.steeringAxleLubePressureField;
            }
            set
            {
                this.steeringAxleLubePressureField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool steeringAxleLubePressureSpecified
        {
            get
            {
                return this.steeringAxleLubePressureFieldSpecified;
            }
            set
            {
                this.steeringAxleLubePressureFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class AccelSteerYawRateConfidence
    {

        private YawRateConfidence yawRateField;

        private AccelerationConfidence accelerationField;

        private SteeringWheelAngleConfidence steeringWheelAngleField;

        /// <remarks/>
        public YawRateConfidence yawRate
        {
            get
            {
                return this.yawRateField;
            }
            set
            {
                this.yawRateField = value;
            }
        }

        /// <remarks/>
        public AccelerationConfidence acceleration
        {
            get
            {
                return this.accelerationField;
            }
            set
            {
                this.accelerationField = value;
            }
        }

        /// <remarks/>
        public SteeringWheelAngleConfidence steeringWheelAngle
        {
            get
            {
                return this.steeringWheelAngleField;
            }
            set
            {
                this.steeringWheelAngleField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class ConfidenceSet
    {

        private AccelSteerYawRateConfidence accelConfidenceField;

        private SpeedandHeadingandThrottleConfidence speedConfidenceField;

        private TimeConfidence timeConfidenceField;

        private bool timeConfidenceFieldSpecified;

        private PositionConfidenceSet posConfidenceField;

        private SteeringWheelAngleConfidence steerConfidenceField;

        private bool steerConfidenceFieldSpecified;

        private HeadingConfidence headingConfidenceField;

        private bool headingConfidenceFieldSpecified;

        private ThrottleConfidence throttleConfidenceField;

        private bool throttleConfidenceFieldSpecified;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public AccelSteerYawRateConfidence accelConfidence
        {
            get
            {
                return this.accelConfidenceField;
            }
            set
            {
                this.accelConfidenceField = value;
            }
        }

        /// <remarks/>
        public SpeedandHeadingandThrottleConfidence speedConfidence
        {
            get
            {
                return this.speedConfidenceField;
            }
            set
            {
                this.speedConfidenceField = value;
            }
        }

        /// <remarks/>
        public TimeConfidence timeConfidence
        {
            get
            {
                return this.timeConfidenceField;
            }
            set
            {
                this.timeConfidenceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool timeConfidenceSpecified
        {
            get
            {
                return this.timeConfidenceFieldSpecified;
            }
            set
            {
                this.timeConfidenceFieldSpecified = value;
            }
        }

        /// <remarks/>
        public PositionConfidenceSet posConfidence
        {
            get
            {
                return this.posConfidenceField;
            }
            set
            {
                this.posConfidenceField = value;
            }
        }

        /// <remarks/>
        public SteeringWheelAngleConfidence steerConfidence
        {
            get
            {
                return this.steerConfidenceField;
            }
            set
            {
                this.steerConfidenceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool steerConfidenceSpecified
        {
            get
            {
                return this.steerConfidenceFieldSpecified;
            }
            set
            {
                this.steerConfidenceFieldSpecified = value;
            }
        }

        /// <remarks/>
        public HeadingConfidence headingConfidence
        {
            get
            {
                return this.headingConfidenceField;
            }
            set
            {
                this.headingConfidenceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool headingConfidenceSpecified
        {
            get
            {
                return this.headingConfidenceFieldSpecified;
            }
            set
            {
                this.headingConfidenceFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ThrottleConfidence throttleConfidence
        {
            get
            {
                return this.throttleConfidenceField;
            }
            set
            {
                this.throttleConfidenceField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool throttleConfidenceSpecified
        {
            get
            {
                return this.throttleConfidenceFieldSpecified;
            }
            set
            {
                this.throttleConfidenceFieldSpecified = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class VehicleStatus
    {

        private string lightsField;

        private LightbarInUse lightBarField;

        private bool lightBarFieldSpecified;

        private WiperSet wipersField;

        private BrakeSystemStatus brakeStatusField;

        private BrakeAppliedPressure brakePressureField;

        private bool brakePressureFieldSpecified;

        private byte roadFrictionField;

        private bool roadFrictionFieldSpecified;

        private ushort sunDataField;

        private bool sunDataFieldSpecified;

        private RainSensor rainDataField;

        private bool rainDataFieldSpecified;

        private byte airTempField;

        private bool airTempFieldSpecified;

        private byte airPresField;

        private bool airPresFieldSpecified;

        private VehicleStatusSteering steeringField;

        private VehicleStatusAccelSets accelSetsField;

        private VehicleStatusObject objectField;

        private FullPositionVector fullPosField;

        private byte throttlePosField;

        private bool throttlePosFieldSpecified;

        private SpeedandHeadingandThrottleConfidence speedHeadCField;

        private SpeedConfidence speedCField;

        private bool speedCFieldSpecified;

        private VehicleStatusVehicleData vehicleDataField;

        private VehicleIdent vehicleIdentField;

        private J1939data j1939dataField;

        private VehicleStatusWeatherReport weatherReportField;

        private string gnssStatusField;

        private System.Xml.XmlElement anyField;

        /// <remarks/>
        public string lights
        {
            get
            {
                return this.lightsField;
            }
            set
            {
                this.lightsField = value;
            }
        }

        /// <remarks/>
        public LightbarInUse lightBar
        {
            get
            {
                return this.lightBarField;
            }
            set
            {
                this.lightBarField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool lightBarSpecified
        {
            get
            {
                return this.lightBarFieldSpecified;
            }
            set
            {
                this.lightBarFieldSpecified = value;
            }
        }

        /// <remarks/>
        public WiperSet wipers
        {
            get
            {
                return this.wipersField;
            }
            set
            {
                this.wipersField = value;
            }
        }

        /// <remarks/>
        public BrakeSystemStatus brakeStatus
        {
            get
            {
                return this.brakeStatusField;
            }
            set
            {
                this.brakeStatusField = value;
            }
        }

        /// <remarks/>
        public BrakeAppliedPressure brakePressure
        {
            get
            {
                return this.brakePressureField;
            }
            set
            {
                this.brakePressureField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool brakePressureSpecified
        {
            get
            {
                return this.brakePressureFieldSpecified;
            }
            set
            {
                this.brakePressureFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte roadFriction
        {
            get
            {
                return this.roadFrictionField;
            }
            set
            {
                this.roadFrictionField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool roadFrictionSpecified
        {
            get
            {
                return this.roadFrictionFieldSpecified;
            }
            set
            {
                this.roadFrictionFieldSpecified = value;
            }
        }

        /// <remarks/>
        public ushort sunData
        {
            get
            {
                return this.sunDataField;
            }
            set
            {
                this.sunDataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sunDataSpecified
        {
            get
            {
                return this.sunDataFieldSpecified;
            }
            set
            {
                this.sunDataFieldSpecified = value;
            }
        }

        /// <remarks/>
        public RainSensor rainData
        {
            get
            {
                return this.rainDataField;
            }
            set
            {
                this.rainDataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rainDataSpecified
        {
            get
            {
                return this.rainDataFieldSpecified;
            }
            set
            {
                this.rainDataFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte airTemp
        {
            get
            {
                return this.airTempField;
            }
            set
            {
                this.airTempField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool airTempSpecified
        {
            get
            {
                return this.airTempFieldSpecified;
            }
            set
            {
                this.airTempFieldSpecified = value;
            }
        }

        /// <remarks/>
        public byte airPres
        {
            get
            {
                return this.airPresField;
            }
            set
            {
                this.airPresField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool airPresSpecified
        {
            get
            {
                return this.airPresFieldSpecified;
            }
            set
            {
                this.airPresFieldSpecified = value;
            }
        }

        /// <remarks/>
        public VehicleStatusSteering steering
        {
            get
            {
                return this.steeringField;
            }
            set
            {
                this.steeringField = value;
            }
        }

        /// <remarks/>
        public VehicleStatusAccelSets accelSets
        {
            get
            {
                return this.accelSetsField;
            }
            set
            {
                this.accelSetsField = value;
            }
        }

        /// <remarks/>
        public VehicleStatusObject @object
        {
            get
            {
                return this.objectField;
            }
            set
            {
                this.objectField = value;
            }
        }

        /// <remarks/>
        public FullPositionVector fullPos
        {
            get
            {
                return this.fullPosField;
            }
            set
            {
                this.fullPosField = value;
            }
        }

        /// <remarks/>
        public byte throttlePos
        {
            get
            {
                return this.throttlePosField;
            }
            set
            {
                this.throttlePosField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool throttlePosSpecified
        {
            get
            {
                return this.throttlePosFieldSpecified;
            }
            set
            {
                this.throttlePosFieldSpecified = value;
            }
        }

        /// <remarks/>
        public SpeedandHeadingandThrottleConfidence speedHeadC
        {
            get
            {
                return this.speedHeadCField;
            }
            set
            {
                this.speedHeadCField = value;
            }
        }

        /// <remarks/>
        public SpeedConfidence speedC
        {
            get
            {
                return this.speedCField;
            }
            set
            {
                this.speedCField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool speedCSpecified
        {
            get
            {
                return this.speedCFieldSpecified;
            }
            set
            {
                this.speedCFieldSpecified = value;
            }
        }

        /// <remarks/>
        public VehicleStatusVehicleData vehicleData
        {
            get
            {
                return this.vehicleDataField;
            }
            set
            {
                this.vehicleDataField = value;
            }
        }

        /// <remarks/>
        public VehicleIdent vehicleIdent
        {
            get
            {
                return this.vehicleIdentField;
            }
            set
            {
                this.vehicleIdentField = value;
            }
        }

        /// <remarks/>
        public J1939data j1939data
        {
            get
            {
                return this.j1939dataField;
            }
            set
            {
                this.j1939dataField = value;
            }
        }

        /// <remarks/>
        public VehicleStatusWeatherReport weatherReport
        {
            get
            {
                return this.weatherReportField;
            }
            set
            {
                this.weatherReportField = value;
            }
        }

        /// <remarks/>
        public string gnssStatus
        {
            get
            {
                return this.gnssStatusField;
            }
            set
            {
                this.gnssStatusField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute()]
        public System.Xml.XmlElement Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class WiperSet
    {

        private string statusFrontField;

        private byte rateFrontField;

        private string statusRearField;

        private byte rateRearField;

        private bool rateRearFieldSpecified;

        /// <remarks/>
        public string statusFront
        {
            get
            {
                return this.statusFrontField;
            }
            set
            {
                this.statusFrontField = value;
            }
        }

        /// <remarks/>
        public byte rateFront
        {
            get
            {
                return this.rateFrontField;
            }
            set
            {
                this.rateFrontField = value;
            }
        }

        /// <remarks/>
        public string statusRear
        {
            get
            {
                return this.statusRearField;
            }
            set
            {
                this.statusRearField = value;
            }
        }

        /// <remarks/>
        public byte rateRear
        {
            get
            {
                return this.rateRearField;
            }
            set
            {
                this.rateRearField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool rateRearSpecified
        {
            get
            {
                return this.rateRearFieldSpecified;
            }
            set
            {
                this.rateRearFieldSpecified = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public class BrakeSystemStatus
    {

        private string wheelBrakesField;

        private TractionControlStatus tractionField;

        private AntiLockBrakeStatus absField;

        private StabilityControlStatus scsField;

        private BrakeBoostApplied brakeBoostField;

        private AuxiliaryBrakeStatus auxBrakesField;

        /// <remarks/>
        public string wheelBrakes
        {
            get
            {
                return this.wheelBrakesField;
            }
            set
            {
                this.wheelBrakesField = value;
            }
        }

        /// <remarks/>
        public TractionControlStatus traction
        {
            get
            {
                return this.tractionField;
            }
            set
            {
                this.tractionField = value;
            }
        }

        /// <remarks/>
        public AntiLockBrakeStatus abs
        {
            get
            {
                return this.absField;
            }
            set
            {
                this.absField = value;
            }
        }

        /// <remarks/>
        public StabilityControlStatus scs
        {
            get
            {
                return this.scsField;
            }
            set
            {
                this.scsField = value;
            }
        }

        /// <remarks/>
        public BrakeBoostApplied brakeBoost
        {
            get
            {
                return this.brakeBoostField;
            }
            set
            {
                this.brakeBoostField = value;
            }
        }

        /// <remarks/>
        public AuxiliaryBrakeStatus auxBrakes
        {
            get
            {
                return this.auxBrakesField;
            }
            set
            {
                this.auxBrakesField = value;
            }
        }
    }
}

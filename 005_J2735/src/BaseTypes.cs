#pragma warning disable 1591

namespace J2735
{
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(TypeName = "Location-quality")]
    [System.Xml.Serialization.XmlRootAttribute("location-quality", IsNullable = false)]
    public enum Locationquality
    {

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-bt1m")]
        locqualbt1m,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-bt5m")]
        locqualbt5m,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-bt12m")]
        locqualbt12m,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-bt50m")]
        locqualbt50m,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-bt125m")]
        locqualbt125m,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-bt500m")]
        locqualbt500m,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-bt1250m")]
        locqualbt1250m,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("loc-qual-unknown")]
        locqualunknown,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum MovementPhaseState
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        dark,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("stop-Then-Proceed")]
        stopThenProceed,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("stop-And-Remain")]
        stopAndRemain,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("pre-Movement")]
        preMovement,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("permissive-Movement-Allowed")]
        permissiveMovementAllowed,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("protected-Movement-Allowed")]
        protectedMovementAllowed,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("permissive-clearance")]
        permissiveclearance,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("protected-clearance")]
        protectedclearance,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("caution-Conflicting-Traffic")]
        cautionConflictingTraffic,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum MultiVehicleResponse
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        singleVehicle,

        /// <remarks/>
        multiVehicle,

        /// <remarks/>
        reserved,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    [System.ComponentModel.TypeConverter(typeof(Common.Utilities.EnumTypeConverter))]
    public enum NodeAttributeXYName
    {

        /// <remarks/>
        reserved,

        /// <remarks/>
        stopLine,

        /// <remarks/>
        roundedCapStyleA,

        /// <remarks/>
        roundedCapStyleB,

        /// <remarks/>
        mergePoint,

        /// <remarks/>
        divergePoint,

        /// <remarks/>
        downstreamStopLine,

        /// <remarks/>
        downstreamStartNode,

        /// <remarks/>
        closedToTraffic,

        /// <remarks/>
        safeIsland,

        /// <remarks/>
        curbPresentAtStepOff,

        /// <remarks/>
        hydrantPresent,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum PositionConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        a500m,

        /// <remarks/>
        a200m,

        /// <remarks/>
        a100m,

        /// <remarks/>
        a50m,

        /// <remarks/>
        a20m,

        /// <remarks/>
        a10m,

        /// <remarks/>
        a5m,

        /// <remarks/>
        a2m,

        /// <remarks/>
        a1m,

        /// <remarks/>
        a50cm,

        /// <remarks/>
        a20cm,

        /// <remarks/>
        a10cm,

        /// <remarks/>
        a5cm,

        /// <remarks/>
        a2cm,

        /// <remarks/>
        a1cm,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum RainSensor
    {

        /// <remarks/>
        none,

        /// <remarks/>
        lightMist,

        /// <remarks/>
        heavyMist,

        /// <remarks/>
        lightRainOrDrizzle,

        /// <remarks/>
        rain,

        /// <remarks/>
        moderateRain,

        /// <remarks/>
        heavyRain,

        /// <remarks/>
        heavyDownpour,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum RequestImportanceLevel
    {

        /// <remarks/>
        requestImportanceLevelUnKnown,

        /// <remarks/>
        requestImportanceLevel1,

        /// <remarks/>
        requestImportanceLevel2,

        /// <remarks/>
        requestImportanceLevel3,

        /// <remarks/>
        requestImportanceLevel4,

        /// <remarks/>
        requestImportanceLevel5,

        /// <remarks/>
        requestImportanceLevel6,

        /// <remarks/>
        requestImportanceLevel7,

        /// <remarks/>
        requestImportanceLevel8,

        /// <remarks/>
        requestImportanceLevel9,

        /// <remarks/>
        requestImportanceLevel10,

        /// <remarks/>
        requestImportanceLevel11,

        /// <remarks/>
        requestImportanceLevel12,

        /// <remarks/>
        requestImportanceLevel13,

        /// <remarks/>
        requestImportanceLevel14,

        /// <remarks/>
        requestImportanceReserved,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum RequestSubRole
    {

        /// <remarks/>
        requestSubRoleUnKnown,

        /// <remarks/>
        requestSubRole1,

        /// <remarks/>
        requestSubRole2,

        /// <remarks/>
        requestSubRole3,

        /// <remarks/>
        requestSubRole4,

        /// <remarks/>
        requestSubRole5,

        /// <remarks/>
        requestSubRole6,

        /// <remarks/>
        requestSubRole7,

        /// <remarks/>
        requestSubRole8,

        /// <remarks/>
        requestSubRole9,

        /// <remarks/>
        requestSubRole10,

        /// <remarks/>
        requestSubRole11,

        /// <remarks/>
        requestSubRole12,

        /// <remarks/>
        requestSubRole13,

        /// <remarks/>
        requestSubRole14,

        /// <remarks/>
        requestSubRoleReserved,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    [System.ComponentModel.TypeConverter(typeof(Common.Utilities.EnumTypeConverter))]
    public enum RestrictionAppliesTo
    {

        /// <remarks/>
        none,

        /// <remarks/>
        equippedTransit,

        /// <remarks/>
        equippedTaxis,

        /// <remarks/>
        equippedOther,

        /// <remarks/>
        emissionCompliant,

        /// <remarks/>
        equippedBicycle,

        /// <remarks/>
        weightCompliant,

        /// <remarks/>
        heightCompliant,

        /// <remarks/>
        pedestrians,

        /// <remarks/>
        slowMovingPersons,

        /// <remarks/>
        wheelchairUsers,

        /// <remarks/>
        visualDisabilities,

        /// <remarks/>
        audioDisabilities,

        /// <remarks/>
        otherUnknownDisabilities,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    [System.ComponentModel.TypeConverter(typeof(Common.Utilities.EnumTypeConverter))]
    public enum SegmentAttributeXYName
    {

        /// <remarks/>
        reserved,

        /// <remarks/>
        doNotBlock,

        /// <remarks/>
        whiteLine,

        /// <remarks/>
        mergingLaneLeft,

        /// <remarks/>
        mergingLaneRight,

        /// <remarks/>
        curbOnLeft,

        /// <remarks/>
        curbOnRight,

        /// <remarks/>
        loadingzoneOnLeft,

        /// <remarks/>
        loadingzoneOnRight,

        /// <remarks/>
        turnOutPointOnLeft,

        /// <remarks/>
        turnOutPointOnRight,

        /// <remarks/>
        adjacentParkingOnLeft,

        /// <remarks/>
        adjacentParkingOnRight,

        /// <remarks/>
        adjacentBikeLaneOnLeft,

        /// <remarks/>
        adjacentBikeLaneOnRight,

        /// <remarks/>
        sharedBikeLane,

        /// <remarks/>
        bikeBoxInFront,

        /// <remarks/>
        transitStopOnLeft,

        /// <remarks/>
        transitStopOnRight,

        /// <remarks/>
        transitStopInLane,

        /// <remarks/>
        sharedWithTrackedVehicle,

        /// <remarks/>
        safeIsland,

        /// <remarks/>
        lowCurbsPresent,

        /// <remarks/>
        rumbleStripPresent,

        /// <remarks/>
        audibleSignalingPresent,

        /// <remarks/>
        adaptiveTimingPresent,

        /// <remarks/>
        rfSignalRequestPresent,

        /// <remarks/>
        partialCurbIntrusion,

        // TAPER
        /// <remarks/>
        taperToLeft,

        /// <remarks/>
        taperToRight,

        /// <remarks/>
        taperToCenterLine,

        /// <remarks/>
        parallelParking,

        /// <remarks/>
        headInParking,

        /// <remarks/>
        freeParking,

        /// <remarks/>
        timeRestrictionsOnParking,

        /// <remarks/>
        costToPark,

        /// <remarks/>
        midBlockCurbPresent,

        /// <remarks/>
        unEvenPavementPresent,
    }

    /// <remarks/>
    public enum SharedWithBit
    {

        /// <remarks/>
        overlappingLaneDescriptionProvided,

        /// <remarks/>
        multipleLanesTreatedAsOneLane,

        /// <remarks/>
        otherNonMotorizedTrafficTypes,

        /// <remarks/>
        individualMotorizedVehicleTraffic,

        /// <remarks/>
        busVehicleTraffic,

        /// <remarks/>
        taxiVehicleTraffic,

        /// <remarks/>
        pedestriansTraffic,

        /// <remarks/>
        cyclistVehicleTraffic,

        /// <remarks/>
        trackedVehicleTraffic,

        /// <remarks/>
        pedestrianTraffic,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SirenInUse
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        notInUse,

        /// <remarks/>
        inUse,

        /// <remarks/>
        reserved,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SpeedConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        prec100ms,

        /// <remarks/>
        prec10ms,

        /// <remarks/>
        prec5ms,

        /// <remarks/>
        prec1ms,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("prec0-1ms")]
        prec01ms,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("prec0-05ms")]
        prec005ms,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("prec0-01ms")]
        prec001ms,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(IncludeInSchema=false)]
    [System.ComponentModel.TypeConverter(typeof(Common.Utilities.EnumTypeConverter))]
    public enum SpeedLimitTypeName
    {

        /// <remarks/>
        unknown,

        /// <remarks/>
        maxSpeedInSchoolZone,

        /// <remarks/>
        maxSpeedInSchoolZoneWhenChildrenArePresent,

        /// <remarks/>
        maxSpeedInConstructionZone,

        /// <remarks/>
        vehicleMinSpeed,

        /// <remarks/>
        vehicleMaxSpeed,

        /// <remarks/>
        vehicleNightMaxSpeed,

        /// <remarks/>
        truckMinSpeed,

        /// <remarks/>
        truckMaxSpeed,

        /// <remarks/>
        truckNightMaxSpeed,

        /// <remarks/>
        vehiclesWithTrailersMinSpeed,

        /// <remarks/>
        vehiclesWithTrailersMaxSpeed,

        /// <remarks/>
        vehiclesWithTrailersNightMaxSpeed,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum StabilityControlStatus
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        off,

        /// <remarks/>
        on,

        /// <remarks/>
        engaged,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SteeringWheelAngleConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        prec2deg,

        /// <remarks/>
        prec1deg,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("prec0-02deg")]
        prec002deg,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum SummerTime
    {

        /// <remarks/>
        notInSummerTime,

        /// <remarks/>
        inSummerTime,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum ThrottleConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        prec10percent,

        /// <remarks/>
        prec1percent,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("prec0-5percent")]
        prec05percent,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum TimeConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-100-000")]
        time100000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-050-000")]
        time050000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-020-000")]
        time020000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-010-000")]
        time010000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-002-000")]
        time002000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-001-000")]
        time001000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-500")]
        time000500,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-200")]
        time000200,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-100")]
        time000100,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-050")]
        time000050,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-020")]
        time000020,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-010")]
        time000010,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-005")]
        time000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-002")]
        time000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-001")]
        time000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-5")]
        time0000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-2")]
        time0000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-1")]
        time0000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-05")]
        time00000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-02")]
        time00000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-01")]
        time00000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-005")]
        time000000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-002")]
        time000000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-001")]
        time000000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-5")]
        time0000000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-2")]
        time0000000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-1")]
        time0000000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-05")]
        time00000000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-02")]
        time00000000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-01")]
        time00000000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-005")]
        time000000000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-002")]
        time000000000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-001")]
        time000000000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-000-5")]
        time0000000000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-000-2")]
        time0000000000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-000-1")]
        time0000000000001,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-000-05")]
        time00000000000005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-000-02")]
        time00000000000002,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("time-000-000-000-000-01")]
        time00000000000001,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum TirePressureThresholdDetection
    {

        /// <remarks/>
        noData,

        /// <remarks/>
        overPressure,

        /// <remarks/>
        noWarningPressure,

        /// <remarks/>
        underPressure,

        /// <remarks/>
        extremeUnderPressure,

        /// <remarks/>
        undefined,

        /// <remarks/>
        errorIndicator,

        /// <remarks/>
        notAvailable,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum TractionControlStatus
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        off,

        /// <remarks/>
        on,

        /// <remarks/>
        engaged,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum TransitVehicleOccupancy
    {

        /// <remarks/>
        occupancyUnknown,

        /// <remarks/>
        occupancyEmpty,

        /// <remarks/>
        occupancyVeryLow,

        /// <remarks/>
        occupancyLow,

        /// <remarks/>
        occupancyMed,

        /// <remarks/>
        occupancyHigh,

        /// <remarks/>
        occupancyNearlyFull,

        /// <remarks/>
        occupancyFull,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum TransmissionState
    {

        /// <remarks/>
        neutral,

        /// <remarks/>
        park,

        /// <remarks/>
        forwardGears,

        /// <remarks/>
        reverseGears,

        /// <remarks/>
        reserved1,

        /// <remarks/>
        reserved2,

        /// <remarks/>
        reserved3,

        /// <remarks/>
        unavailable,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum WheelEndElectFault
    {

        /// <remarks/>
        isOk,

        /// <remarks/>
        isNotDefined,

        /// <remarks/>
        isError,

        /// <remarks/>
        isNotSupported,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum WheelSensorStatus
    {

        /// <remarks/>
        off,

        /// <remarks/>
        on,

        /// <remarks/>
        notDefined,

        /// <remarks/>
        notSupported,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute()]
    public enum YawRateConfidence
    {

        /// <remarks/>
        unavailable,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degSec-100-00")]
        degSec10000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degSec-010-00")]
        degSec01000,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degSec-005-00")]
        degSec00500,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degSec-001-00")]
        degSec00100,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degSec-000-10")]
        degSec00010,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degSec-000-05")]
        degSec00005,

        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("degSec-000-01")]
        degSec00001,
    }
}

#pragma warning restore 1591

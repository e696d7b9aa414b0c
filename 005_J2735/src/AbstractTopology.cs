using APIMapControl;
using Common;
using Common.Collection;
using J2735.Exceptions;
using J2735.Serialization;
using J2735.Utilities;
using System;
using System.Linq;
using System.Xml.Serialization;


namespace J2735
{
    /// <summary>
    /// Represents a traffic intersection.
    /// </summary>
    public abstract class AbstractTopology : ITopology, ICompoundTopoObject
    {
        /// <summary>
        ///     Min number value for RegulatorySpeedLimit region.id.
        /// </summary>
        public const ushort MIN_REGION = 0;

        /// <summary>
        ///     Max number value for RegulatorySpeedLimit region.id.
        /// </summary>
        public const ushort MAX_REGION = 0xFFFF;

        /// <summary>
        ///     Provide minimum value for ISO 3166 country code.
        /// </summary>
        public const ushort MIN_ID = 0;

        /// <summary>
        ///     Provide maximum value for ISO 3166 country code.
        /// </summary>
        public const ushort MAX_ID = 0xFFFF;

        /// <summary>
        ///     Provide minimum value for LaneWidth.
        /// </summary>
        public const int MIN_LANE_WIDTH = 0;

        /// <summary>
        ///     Provide maximum value for LaneWidth.
        /// </summary>
        public const int MAX_LANE_WIDTH = 32767;

        /// <summary>
        /// ISO 3166 country code abiding RFC 3066
        /// Opted ISO3166-1 with alpha-2 format.
        /// Item 1: ISO 3166 country code
        /// Item 2: Country identification code
        /// Item 3: Maintenance Organisation
        /// </summary>
        public const int COUNTRY_CODE_IN_LETTER_CHAR_LENGTH = 2;

        /// <summary>
        /// LaneWidth is abstract, so this assignment runs the derived setter before the derived
        /// constructor body; that setter must not rely on state the subclass sets up later.
        /// </summary>
        public AbstractTopology()
        {
            LaneWidth = 330; //default value - 330 cm
        }

        /// <summary>
        /// Human-readable name intersection.
        /// </summary>
        [XmlIgnore]
        public abstract string Name { get; set; }

        /// <summary>
        /// The unique identifier (id; rgr).
        /// – The id consists of an eight (8) bit unsigned RoadRegulatorID (RRID) and a sixteen (16) bit unsigned id value.
        /// – The RRID can be used to provide a unique geographic partition on the id number space. This allows intersection
        ///  id values to be provided independently by different agencies or for other special uses.
        /// – All other roads in the world are represented by a 0.
        /// </summary>
        [XmlIgnore]
        public abstract IReferenceID ReferenceId { get; set; }

        /// <summary>
        /// Any incremental change to the SignalPhaseAndTiming data shall cause the count value contained to increment
        ///  by one (1).
        /// Contained by all Intersection Map messages ("MAP").
        /// </summary>
        [XmlIgnore]
        public abstract byte Revision { get; set; }

        /// <summary>
        /// Reference Point of the intersection.
        /// Contained by all Intersection Map messages ("MAP" ) .
        /// </summary>
        [XmlIgnore]
        public abstract Position3D RefPoint { get; set; }

        /// <summary>
        /// Lane width is measured in cm, default 330 cm
        /// </summary>
        [XmlIgnore]
        public abstract ushort LaneWidth { get; set; }

        /// <summary>
        /// Regulatory Speed Limit list.
        /// </summary>
        [XmlIgnore]
        public abstract SpeedLimitList SpeedLimits { get; set; }

        /// <summary>
        /// List of data that represents lanes.
        /// </summary>
        [XmlIgnore]
        public abstract ILaneList LaneSet { get; set; }

        /// <summary>
        /// List of data that represents approaches.
        /// </summary>
        [XerIgnore]
        public abstract ApproachList ApproachSet { get; set; }

        /// <summary>
        /// ISO 3166 country code abiding RFC 3066.
        /// Opted ISO3166-1 with alpha-2 format:
        /// 2-alpha-character country code followed by '-' + 2-character subdivision code + '-' + 2-character maintenance
        /// organisation
        /// </summary>
        [XmlIgnore]
        public abstract string CountryCode { get; set; }

        [XerIgnore]
        public virtual LocationPlan LocationPlan { get; set; }

        /// <summary>
        /// Get default new lane index value.
        /// </summary>
        [XmlIgnore]
        public virtual byte DefaultNewLaneID
        {
            get
            {
                // Lane IDs start at 1, so an empty lane set yields 1.
                byte defLaneIndex = 1;

                foreach (var nLane in this.LaneSet.BackArray)
                {
                    // A lane already at 255 resets the candidate to 1 instead of overflowing the
                    // byte; a later lane can still raise it again, so the result depends on array
                    // order.
                    if (nLane.laneID >= 255)
                    {
                        defLaneIndex = 1;
                    }
                    else if (nLane.laneID >= defLaneIndex)
                        defLaneIndex = System.Convert.ToByte(nLane.laneID + 1);
                }
                // Returns one past the highest laneID seen after the last 255, e.g. lanes 2, 7, 4
                // give 8. Gaps are not reused, and the result can collide with an existing ID
                // after a reset.
                return defLaneIndex;
            }
        }

        /// <summary>
        /// Get default new connection index value.
        /// </summary>
        [XmlIgnore]
        public virtual byte DefaultNewConnectionID
        {
            get
            {
                /// Minimum index value of connection id.
                byte defConIndex = 1;
                // Connections from every lane are pooled, so connection IDs are numbered across
                // the whole intersection rather than per lane.
                System.Collections.Generic.List<Connection> conList = new System.Collections.Generic.List<Connection>();

                foreach (var nLane in this.LaneSet.BackArray)
                {
                    // connectsTo itself is dereferenced without a check, so a lane whose
                    // connectsTo is null throws here.
                    System.Collections.Generic.IEnumerable<Connection> connectiontos = nLane.connectsTo.Connection;

                    if (connectiontos != null && connectiontos.Any())
                    {
                        conList.AddRange(connectiontos);
                    }
                }
                foreach (var con in conList)
                {
                    // IDs of 255 are skipped rather than resetting the counter, unlike the lane
                    // and approach rules; with connections 3, 255 and 9 the result is 10.
                    if (con.ConnectionID < 255)
                    {
                        if (con.ConnectionID >= defConIndex)
                        {
                            // Convert.ToByte cannot overflow here because ConnectionID is below
                            // 255, so the sum is at most 255.
                            defConIndex = System.Convert.ToByte(con.ConnectionID + 1);
                        }
                    }
                }
                // An intersection with no connections yields 1.
                return defConIndex;
            }
        }

        /// <summary>
        /// Get default new Approach index value.
        /// </summary>
        [XmlIgnore]
        public virtual byte DefaultNewApproachID
        {

            get
            {
                // Approach numbering mirrors lane numbering: 1 when there are no approaches,
                // otherwise one past the highest.
                byte defAppIndex = 1;

                foreach (var app in this.ApproachSet.BackArray)
                {
                    // Reaching 255 resets to 1, as for lanes, so the result depends on the order
                    // of BackArray.
                    if (app.ApproachID >= 255)
                    {
                        defAppIndex = 1;
                    }
                    else if (app.ApproachID >= defAppIndex)
                        defAppIndex = System.Convert.ToByte(app.ApproachID + 1);
                }
                // Approaches 1, 3 and 2 give 4; a 255 followed by 5 gives 6.
                return defAppIndex;
            }
        }

        [XmlIgnore]
        public virtual bool Editing { get; set; }


        /// <summary>
        /// Save Topology as XML file.
        /// </summary>
        /// <param name="location">Save location of XML file.</param>
        public virtual void Write(string location)
        {
            ProjectIOUtility.WriteTopologyFile(this, location);
        }

        [XerIgnore]
        public MapType MapType { get; set; }

        /// <summary>
        /// Topology object does not have parent (top-level object).
        /// </summary>
        [XmlIgnore]
        public virtual ITopologyObject Parent { get { return null; } set { } }

        /// <summary>
        /// Add a speed limit or a lane or a RefPoint (Should be only one).  A topology can have
        /// several speed limit zones and many lanes.  If an incompatible child object is
        /// add to this topology, Exception will be thrown.
        /// If the child object being added to this topology is already a child of this topology,
        /// no action will be taken.
        /// </summary>
        /// <param name="childObject">a speed limit or a lane or a RefPoint (Should be only one).</param>
        /// <param name="index">Index of the child object being added.</param>
        public virtual void AddChild(ITopologyObject childObject, int index = -1)
        {
            // Parent is set before the type is known, so an unsupported child is still linked to
            // this topology when the exception below is thrown.
            childObject.Parent = this; // make sure child object is linked to this object.

            // Handle Reference point.
            var refPoint = childObject as Position3D;
            // The reference point replaces any previous one; it is a single slot, not a
            // collection, so index is ignored.
            if (refPoint != null)
            {
                refPoint.Parent = this;
                this.RefPoint = refPoint;
                Logger.GetLog().Debug(string.Format("Reference point is set to ({0},{1},{2})", refPoint.Latitude, refPoint.Longitude,
                    refPoint.Elevation));

            }
            else// Handle Speed limit
            {
                var speedLimit = childObject as RegulatorySpeedLimit;
                if (speedLimit != null)
                {
                    // The Contains guard makes a repeated add, for example one replayed by redo, a
                    // no-op instead of a duplicate entry.
                    if (this.SpeedLimits.Contains(speedLimit)) // Item is already added, likely method is called from another event handle (e.g. redo stack)
                    {
                        return;
                    }

                    speedLimit.Parent = this;

                    this.SpeedLimits.Insert(speedLimit, index);
                    Logger.GetLog().Debug(String.Format("New speed limit is added ({0})", speedLimit));
                    return;

                }

                var lane = childObject as GenericLane;
                if (lane != null)
                {
                    if (this.LaneSet.Contains(lane)) // Item is already added, likely method is called from another event handle (e.g. redo stack)
                    {
                        return;
                    }

                    lane.Parent = this;

                    this.LaneSet.Insert(lane, index);
                    Logger.GetLog().Debug(String.Format("New lane is added ({0})", lane));
                    return;

                }

                // The location plan is a single slot with no duplicate check; adding another
                // replaces the previous one.
                var LocationPlan = childObject as LocationPlan;
                if(LocationPlan != null)
                {
                    LocationPlan.Parent = this;
                    this.LocationPlan = LocationPlan;
                    Logger.GetLog().Debug(String.Format("New location plan is added ({0})", LocationPlan));
                    return;
                }

                var app = childObject as Approach;
                if (app != null)
                {
                    if (this.ApproachSet.Contains(app)) // Item is already added, likely method is called from another event handle (e.g. redo stack)
                    {
                        return;
                    }

                    app.Parent = this;

                    this.ApproachSet.Insert(app, index);
                    Logger.GetLog().Debug(String.Format("New approach is added ({0})", app));
                    return;

                }

                // Reached only for types that CanAddChild rejects; keep the two lists matching
                // when adding a child type.
                throw new InvalidChildObjectException(string.Format("Invalid child object {0}", childObject));

            }
        }

        /// <summary>
        ///     Determines if the object is able to add child
        /// </summary>
        /// <param name="childObject">Object to be added</param>
        /// <param name="index">Index for insertion [Optional]</param>
        /// <returns>Object is able to add</returns>
        public virtual bool CanAddChild(ITopologyObject childObject, int index)
        {
            if (childObject is Position3D
                || childObject is RegulatorySpeedLimit
                || childObject is GenericLane
                || childObject is LocationPlan
                || childObject is Approach)
                return true;
            return false;
        }

        /// <summary>
        /// Remove RefPoint, speed limit zone, or lane from this topology.
        /// If childObject is not a child of this topology, exception will be thrown.
        /// </summary>
        /// <param name="childObject">RefPoint, speed limit zone, or a lane to be removed from this topology.</param>
        public virtual void RemoveChild(ITopologyObject childObject)
        {
            Logger.GetLog().Debug(String.Format("Remove {0} from {1}", childObject, this));
            // The reference point and the location plan are matched by reference, not by type, so
            // a Position3D other than the current RefPoint falls through to the exception.
            if (childObject == this.RefPoint)
            {
                this.RefPoint = null;
                Logger.GetLog().Debug(String.Format("RefPoint ({0}) is removed", childObject));
                return;
            }

            var speedLimit = childObject as RegulatorySpeedLimit;
            if (speedLimit != null)
            {
                this.SpeedLimits.Remove(speedLimit);
                Logger.GetLog().Debug(String.Format("Speed limit ({0}) is removed", speedLimit));
                return;
            }

            var lane = childObject as GenericLane;
            if (lane != null)
            {
                // Removing a lane does not touch connections in other lanes that name it as
                // destination.
                this.LaneSet.Remove(lane);
                Logger.GetLog().Debug(String.Format("Lane ({0}) is removed", lane));
                return;
            }
            if (childObject == this.LocationPlan)
            {
                this.LocationPlan = null;
                Logger.GetLog().Debug(String.Format("Location plan ({0}) is removed", childObject));
                return;
            }

            var app = childObject as Approach;
            if (app != null)
            {
                ApproachSet.Remove(app);
                Logger.GetLog().Debug(String.Format("Approach ({0}) is removed", app));
                return;
            }


            throw new InvalidChildObjectException(string.Format("Unsupported child object {0}", childObject));
        }

        /// <summary>
        /// Get index of this child object.  If child object is a RefPoint, -1 will be returned
        /// since RefPoint is not a member of any collection.
        /// If childObject is not a child of this topology, exception will be thrown.
        /// </summary>
        /// <param name="childObject">Child object whose index is to be obtained</param>
        /// <returns>Index of the child object</returns>
        public virtual int ChildIndex(ITopologyObject childObject)
        {
            // RefPoint has no collection position, so -1 means "not indexed" rather than "not
            // found". When RefPoint is null, a null childObject also returns -1.
            if (childObject == RefPoint || (childObject != null && childObject == LocationPlan))
            {
                return -1;
            }

            int modelIndex = -1;

            var model = childObject as RegulatorySpeedLimit;
            if (model != null)
                modelIndex = SpeedLimits.Index(model);

            var lane = childObject as GenericLane;
            if (lane != null)
                modelIndex = LaneSet.Index(lane);

            var app = childObject as Approach;
            if (app != null)
                modelIndex = ApproachSet.Index(app);


            // LocationPlan, like RefPoint, is a single slot and returns -1 above.
            if (modelIndex < 0)
                throw new InvalidChildObjectException(string.Format("Child object {0} does not belong to this parent", childObject));

            return modelIndex;

        }

        /// <summary>
        /// Remove extra properties.
        /// </summary>
        public virtual void StripForExport()
        {
            // An empty speed-limit list is dropped so the exported message omits the optional
            // element. The property stays null afterwards, so later AddChild calls for speed
            // limits would fail.
            if (SpeedLimits != null && SpeedLimits.BackArray.Length == 0)
                SpeedLimits = null;

            // Only lanes are stripped; approaches are left as they are.
            foreach (var lane in this.LaneSet.BackArray)
            {
                lane.StripForExport();
            }
        }

    }
}

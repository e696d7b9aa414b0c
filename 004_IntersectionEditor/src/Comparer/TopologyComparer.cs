/*
 * Compares an imported GeoJSON intersection with the current one and merges it, in two passes that
 * share static state. CompareTopologyAndGenerateText pairs lanes and approaches by ID, builds a
 * readable change message and queues lanes and approaches to add or remove, with per-lane detail
 * from LaneComparer. CompareTopologyAndApplyChange then updates each paired lane through
 * LaneComparer and applies the queued lanes and approaches to the current intersection. The queues
 * and message grow with every call, so ResetData has to run between comparisons.
 */
using J2735;
using System;
using System.Collections.Generic;
using Common.Collection;
using Common.Properties;
using IntersectionEditor.Graphic.Behaviors.Drawers;
using J2735.Models;

namespace IntersectionEditor.Comparer
{
    public static class TopologyComparer
    {
        /// <summary>
        /// GeoJSON lanes whose ID is absent from the current intersection; these lane objects
        /// themselves are added.
        /// </summary>
        public static List<GenericLane> laneToAddCollection = new List<GenericLane>();
        /// <summary>
        /// Current lanes whose ID no longer appears in the GeoJSON intersection.
        /// </summary>
        public static List<GenericLane> laneToRemoveCollection = new List<GenericLane>();
        /// <summary>
        /// Approaches are paired only by ApproachID; paired approaches are not compared further,
        /// only added or removed.
        /// </summary>
        public static List<Approach> approachToAddCollection = new List<Approach>();
        public static List<Approach> approachToRemoveCollection = new List<Approach>();

        /// <summary>
        /// Accumulates text across every text pass until ResetData sets it back to empty.
        /// </summary>
        public static string topologyChangesNotifyMessage = String.Empty;

        /// <summary>
        /// Reads the queues filled by CompareTopologyAndGenerateText, so without that pass only
        /// attribute changes of paired lanes are applied.
        /// </summary>
        public static void CompareTopologyAndApplyChange(AbstractTopology geoJSONIntersection, AbstractTopology currrentIntersection)
        {
            CompareLaneCollectionAndApplyChange(geoJSONIntersection, currrentIntersection);
        }

        private static void CompareLaneCollectionAndApplyChange(AbstractTopology geoJSONIntersection, AbstractTopology currrentIntersection)
        {
            foreach (var laneInGeoJSONIntersection in geoJSONIntersection.LaneSet.BackArray)
            {
                bool foundDuplicatedLane = false;
                foreach (var laneInCurrentTopology in currrentIntersection.LaneSet.BackArray)
                {
                    // The break means only the first current lane with this lane ID is updated.
                    if (laneInCurrentTopology.laneID == laneInGeoJSONIntersection.laneID)
                    {
                        LaneComparer.CompareLaneAndApplyChange(laneInGeoJSONIntersection, laneInCurrentTopology);
                        foundDuplicatedLane = true;
                        break;
                    }
                }

                if (foundDuplicatedLane)
                {
                    continue;
                }
            }

            // Queued lanes and approaches are applied only after every paired lane has been
            // updated, with additions before removals.
            laneToAddCollection.ForEach(lane => currrentIntersection.AddChild(lane, -1));
            laneToRemoveCollection.ForEach(lane => currrentIntersection.RemoveChild(lane));

            approachToAddCollection.ForEach(approach => currrentIntersection.AddChild(approach, -1));
            approachToRemoveCollection.ForEach(approach => currrentIntersection.RemoveChild(approach));
        }

        /// <summary>
        /// Returns the whole accumulated message, which still holds text from earlier calls unless
        /// ResetData ran in between.
        /// </summary>
        public static string CompareTopologyAndGenerateText(AbstractTopology geoJSONIntersection, AbstractTopology currrentIntersection)
        {
            CompareLaneAndLaneCollection(geoJSONIntersection, currrentIntersection);
            CompareApproachAndApproachCollection(geoJSONIntersection, currrentIntersection);

            return topologyChangesNotifyMessage;
        }

        /// <summary>
        /// A GeoJSON lane with a matching lane ID adds LaneComparer's description, and one without
        /// is queued to add; then each current lane lacking a GeoJSON counterpart is queued to
        /// remove. For example, GeoJSON lanes 1 and 2 against current lanes 2 and 3 compare 2, add
        /// 1 and remove 3.
        /// </summary>
        private static void CompareLaneAndLaneCollection(AbstractTopology geoJSONIntersection, AbstractTopology currrentIntersection)
        {
            foreach (var laneInGeoJSONIntersection in geoJSONIntersection.LaneSet.BackArray)
            {
                bool foundDuplicatedLane = false;
                foreach (var laneInCurrentTopology in currrentIntersection.LaneSet.BackArray)
                {
                    if (laneInCurrentTopology.laneID == laneInGeoJSONIntersection.laneID)
                    {
                        topologyChangesNotifyMessage += LaneComparer.CompareLaneAndGenerateText(laneInGeoJSONIntersection, laneInCurrentTopology);
                        foundDuplicatedLane = true;
                        break;
                    }
                }

                if (foundDuplicatedLane)
                {
                    continue;
                }

                laneToAddCollection.Add(laneInGeoJSONIntersection);
                topologyChangesNotifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONLaneAddMessage, laneInGeoJSONIntersection.laneID);
            }

            foreach (var laneInCurrentTopology in currrentIntersection.LaneSet.BackArray)
            {
                bool foundDuplicatedLane = false;
                foreach (var laneInGeoJSONIntersection in geoJSONIntersection.LaneSet.BackArray)
                {
                    if (laneInGeoJSONIntersection.laneID == laneInCurrentTopology.laneID)
                    {
                        foundDuplicatedLane = true;
                        break;
                    }
                }

                if (foundDuplicatedLane)
                {
                    continue;
                }

                laneToRemoveCollection.Add(laneInCurrentTopology);
                topologyChangesNotifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONLaneRemoveMessage, laneInCurrentTopology.laneID);
            }
        }

        /// <summary>
        /// Same two-way ID check as for lanes, applied to approaches.
        /// </summary>
        private static void CompareApproachAndApproachCollection(AbstractTopology geoJSONIntersection, AbstractTopology currrentIntersection)
        {
            foreach (var approachInGeoJSONIntersection in geoJSONIntersection.ApproachSet.BackArray)
            {
                bool foundDuplicatedApproach = false;
                foreach (var approachInCurrentTopology in currrentIntersection.ApproachSet.BackArray)
                {
                    if (approachInCurrentTopology.ApproachID == approachInGeoJSONIntersection.ApproachID)
                    {
                        foundDuplicatedApproach = true;
                        break;
                    }
                }

                if (foundDuplicatedApproach)
                {
                    continue;
                }

                approachToAddCollection.Add(approachInGeoJSONIntersection);
                topologyChangesNotifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONApproachAddMessage, approachInGeoJSONIntersection.ApproachID);
            }

            foreach (var approachInCurrentTopology in currrentIntersection.ApproachSet.BackArray)
            {
                bool foundDuplicatedApproach = false;
                foreach (var approachInGeoJSONIntersection in geoJSONIntersection.ApproachSet.BackArray)
                {
                    if (approachInGeoJSONIntersection.ApproachID == approachInCurrentTopology.ApproachID)
                    {
                        foundDuplicatedApproach = true;
                        break;
                    }
                }

                if (foundDuplicatedApproach)
                {
                    continue;
                }

                approachToRemoveCollection.Add(approachInCurrentTopology);
                topologyChangesNotifyMessage += String.Format(Common.Properties.Resources.MergeImportGeoJSONApproachRemoveMessage, approachInCurrentTopology.ApproachID);
            }
        }

        /// <summary>
        /// Clears every queue, the message and LaneComparer's state, so a fresh text pass starts
        /// without leftovers.
        /// </summary>
        public static void ResetData()
        {
            laneToAddCollection.Clear();
            laneToRemoveCollection.Clear();
            approachToAddCollection.Clear();
            approachToRemoveCollection.Clear();
            topologyChangesNotifyMessage = String.Empty;
            LaneComparer.ResetData();
        }
    }
}

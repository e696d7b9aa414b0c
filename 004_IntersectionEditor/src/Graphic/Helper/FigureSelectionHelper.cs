/*
 * Maps each figure type to the editing behavior that handles it, and supports selection and
 * dragging. DeselectAllFigures clears selection through each topology figure's graphic, and
 * FindMovableFigures gathers the movable points that a drag must shift.
 */
using DynamicGeometry;
using IntersectionEditor.EventMessages;
using IntersectionEditor.Graphic.Figures;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IntersectionEditor.Graphic.Helper
{
    public static class FigureSelectionHelper
    {
        /// <summary>
        /// Keys are exact types, so a lookup with a subclass's own type finds no entry unless that
        /// subclass is listed.
        /// </summary>
        public static readonly Dictionary<Type, BehaviorType> IFigureTypeToBehaviorTypeDictionary = new Dictionary<Type, BehaviorType>()
        {
            { typeof(ApproachFigure),    BehaviorType.ApproachBehavior },
            { typeof(ApproachControlPoint), BehaviorType.ApproachBehavior },

            { typeof(LaneFigure),           BehaviorType.NodeBehavior },
            { typeof(LaneBorderFigure),     BehaviorType.NodeBehavior },
            { typeof(NodeFigure),           BehaviorType.NodeBehavior },
            { typeof(LaneBorderPoint),      BehaviorType.NodeBehavior },
            { typeof(MiddlePoint),          BehaviorType.NodeBehavior },
            { typeof(TextFigure),           BehaviorType.NodeBehavior },

            { typeof(ConnectionFigure),        BehaviorType.ConnectionBehavior },
            { typeof(ConnectionControlFigure), BehaviorType.ConnectionBehavior },

            { typeof(RefPointFigure),  BehaviorType.RefPointBehavior },
        };
    }
    class SelectDragHelper
    {
        public static void DeselectAllFigures(DynamicGeometry.Drawing drawing)
        {
            var selectedFigures = drawing.GetSelectedFigures().OfType<ITopologyFigure>();
            foreach(var fig in selectedFigures)
            {
                // Selection is cleared through the figure's TopoGraphic rather than on the figure
                // itself.
                fig.TopoGraphic.SetSelected(false, true);
            }
            // if no figures are currently selected, deselect a non-selected figure to indicate its shifting to other behavior
            if (selectedFigures.ToList().Count == 0 &&
                drawing.Figures.OfType<ITopologyFigure>().ToList().Count > 0)
            {
                // The first topology figure in Figures order is the one used.
                drawing.Figures.OfType<ITopologyFigure>().ToList()[0].TopoGraphic.SetSelected(false, false);
            }
        }
        /// <summary>
        /// Null arguments leave the set unchanged. A figure that is itself IMovable is added alone.
        /// Otherwise the dependency roots reached through Dependencies are searched and the movable
        /// ones added; for example, a figure built on two free points adds those two. Because the
        /// set is a HashSet, points shared by several dragged figures are added once.
        /// </summary>
        public static void FindMovableFigures(IFigure selectedFigure, HashSet<IMovable> toMoveSet)
        {
            if (selectedFigure is null || toMoveSet is null)
                return;

            var freePoint = selectedFigure as IMovable;
            if (freePoint != null)
                toMoveSet.Add(freePoint);
            else
            {
                var roots = DependencyAlgorithms.FindRoots(f => f.Dependencies, selectedFigure);
                toMoveSet.AddRange(roots.OfType<IMovable>());
            }
        }

    }
}

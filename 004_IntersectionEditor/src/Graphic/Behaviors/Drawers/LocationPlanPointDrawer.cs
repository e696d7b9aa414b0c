/*
 * Places free points with FreePointCreator's behavior unchanged, adding only an event aggregator,
 * which the constructor subscribes when one is supplied, and a ParentGraphic property exposed
 * through ITopologyGraphicDrawer.
 */
using Caliburn.Micro;
using DynamicGeometry;
using System.ComponentModel.Composition;

namespace IntersectionEditor.Graphic.Behaviors.Drawers
{
    /// <summary>
    /// Represents a reference point
    /// </summary>
    [Export(typeof(LocationPlanPointDrawer))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class LocationPlanPointDrawer : FreePointCreator, ITopologyGraphicDrawer
    {
        #region Properties
        public IEventAggregator EventAggregator { get; set; }

        public ITopoObjectGraphic ParentGraphic { get; set; }

        #endregion properties

        #region constructors

        [ImportingConstructor]
        public LocationPlanPointDrawer(IEventAggregator eventAggregator)
        {
            EventAggregator = eventAggregator;
            EventAggregator?.Subscribe(this);
        }
        #endregion constructors
    }
}

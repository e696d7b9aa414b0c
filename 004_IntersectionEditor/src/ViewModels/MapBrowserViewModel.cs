/*
 * A browser with no items, since Items returns null; the constructor only passes the event
 * aggregator to the base class.
 */
using System.ComponentModel.Composition;
using Caliburn.Micro;
using System.Collections;

namespace IntersectionEditor.ViewModels
{
	[Export(typeof(MapBrowserViewModel))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class MapBrowserViewModel : AbstractBrowserViewModel
	{
		public override IEnumerable Items => null;

		[ImportingConstructor]
		public MapBrowserViewModel(IEventAggregator events)
			: base(events)
		{
		}
	}
}

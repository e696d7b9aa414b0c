/*
 * Messages for the map toolbar: a zoom request of a given ZoomType and a location request.
 * LocationEventMessage can target a GeoPoint, a GeoPoint with a zoom level, or a street name with
 * a zoom level. Each constructor sets only its own fields, leaving ZoomLevel 0 and Street null
 * when they are not given.
 */
using System;
using System.Windows;
using IntersectionEditor.ViewModels;
using MapControl;

namespace IntersectionEditor.EventMessages
{
    public class ZoomToolbarEventMessage
    {
        public ZoomToolbarEventMessage(ZoomType type)
        {
            Type = type;
        }

        public ZoomType Type { get; set; }
    }

    public class LocationEventMessage
    {
        public GeoPoint Location { get; private set; }
        public int ZoomLevel { get; private set; }
        public string Street { get; private set; }

        public LocationEventMessage(GeoPoint location)
        {
            Location = location;
        }

        public LocationEventMessage(GeoPoint point, int zoomLevel)
        {
            Location = point;
            ZoomLevel = zoomLevel;
        }

        public LocationEventMessage(string street, int zoomLevel)
        {
            Street = street;
            ZoomLevel = zoomLevel;
        }
    }
}

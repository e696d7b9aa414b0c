/*
 * Two message classes: one carries a latitude and longitude pair to synchronize, the other the
 * selected MapType. SelectedMapEventMessage also holds the OSM0 constant, which Map2xMapControl's
 * static constructor uses as a format argument for its OSM server setting.
 */
using APIMapControl;
using Common.EventMessages;
using IntersectionEditor.ViewModels;
using IntersectionEditor.ViewModels.Data;
using J2735.Models;
using System.Windows;

namespace IntersectionEditor.EventMessages
{
    public class SyncGeocoordinatesEventMessage
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        public SyncGeocoordinatesEventMessage(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    public class SelectedMapEventMessage
    {
        public const string OSM0 = "Psu5Cc7E53VG6kLcaRGF+0ER3xO86Sn4CAsdug51HMTL8RpkBG2nLqtIouoDbY";

        public SelectedMapEventMessage(MapType mapType)
        {
            MapSelected = mapType;
        }

        public MapType MapSelected { get; set; }
    }
}

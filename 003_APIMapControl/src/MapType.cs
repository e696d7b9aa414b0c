/*
 * Names the base map layer kinds; the Display names are user-facing labels, and MapTypes keys its
 * layer table by these values.
 */
namespace APIMapControl
{
    using System.ComponentModel.DataAnnotations;

    /// <summary>
    /// Map type.
    /// </summary>
    public enum MapType
    {
        [Display(Name = "Open Street Map")]
        OpenStreetMap,
		
		[Display(Name="Google Map")]
        GoogleStaticImageMap,

		[Display(Name = "Web Map Tile Service (WMTS)")]
		WebMapTileService,

		[Display(Name = "Web Map Service (WMS)")]
		WebMapService
    }
}

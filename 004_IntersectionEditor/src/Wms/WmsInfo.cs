/*
 * Service title and abstract for display in a property view. The attributes give each property a
 * display name, category and description keyed by strings such as "WmsTitle".
 */
using Common.Attributes;
using IntersectionEditor.Wms;
using MapControl;

namespace IntersectionEditor.Wms
{
    public class MapServiceInfo
    {
        [LocalizedDisplayName("WmsTitle")]
        [DisplayCategory("WmsInfo")]
        [DisplayDescription("WmsTitle")]
        public string Title { get; set; }

        [LocalizedDisplayName("WmsAbtract")]
        [DisplayCategory("WmsInfo")]
        [DisplayDescription("WmsAbtract")]
        public string Abstract { get; set; }
    }
}

/*
 * Lazy readers over a loaded Capability's XML. Each getter reads its cache property first and
 * stores what it computes. Results that come out null, such as a missing version or endpoint, are
 * computed again on each call. The capabilities version picks the element name: "1.3.0" reads CRS,
 * any other value reads SRS. Projection codes are lowercased on the way in, so lookups by CRS must
 * pass lowercase names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using Common.Map;
using System.Xml.Linq;

namespace IntersectionEditor.Wms
{
    public static class CapabilityExtension
    {
        public static string GetWmsEndPoint(this Capability capability)
        {
            var ns = capability.XElement.Name.Namespace;
            // Takes the first DCPType's HTTP element, then the href of its first OnlineResource.
            // The attribute is matched by local name so its namespace prefix does not matter.
            return capability.Endpoint ??
                   (capability.Endpoint = capability.XElement.Descendants(ns + "DCPType").Select(x => x.Element(ns + "HTTP"))
                       .FirstOrDefault()?.Descendants(ns + "OnlineResource").Attributes()
                       .FirstOrDefault(y => y.Name.LocalName == "href")?.Value);
        }

        public static bool IsSupportCrs(this Capability capability, string crsName)
        {
            // The comparison is exact and case-sensitive against lowercased codes, so "EPSG:4326"
            // is not found but "epsg:4326" is.
            return capability.GetProjection().Any(i => i == crsName);
        }

        public static List<Layer> GetLayers(this Capability capability)
        {
            if (capability.Layers != null)
                return capability.Layers;
            var crsDirective = capability.GetVersion() == "1.3.0" ? "CRS" : "SRS";
            var ns = capability.XElement.Name.Namespace;
            // Descendants flattens nested layers into one list in document order. A group layer
            // without a Name still gets an entry, with Name null.
            return capability.Layers = capability.XElement.Descendants(ns + "Layer").Select(e => new Layer
            {
                Name = e.Element(ns + "Name")?.Value,
                Title = e.Element(ns + "Title")?.Value,
                Abstract = e.Element(ns + "Abstract")?.Value,
                Projections = e.Elements(ns + crsDirective).Select(c => c?.Value.ToLower()).ToList(),
                BoundingBox = e.Elements(ns + "BoundingBox").Select(b => new BoundingBox
                {
                    Projection = b.Attributes().FirstOrDefault(y => y.Name.LocalName == crsDirective)?.Value.ToLower(),
                    MaxX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxx")?.Value,
                    MaxY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxy")?.Value,
                    MinX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "minx")?.Value,
                    MinY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "miny")?.Value
                }).ToList()
            }).ToList();
        }

        public static string GetVersion(this Capability capability)
        {
            return capability.Version ??
                   (capability.Version = capability.XElement.Attributes()
                       .FirstOrDefault(y => y.Name.LocalName == "version")?.Value);
        }


        public static List<string> GetProjection(this Capability capability)
        {
            if (capability.Projections != null)
                return capability.Projections;
            var ns = capability.XElement.Name.Namespace;
            var crsDirective = capability.GetVersion() == "1.3.0" ? "CRS" : "SRS";
            return capability.Projections = capability.XElement.Descendants(ns + crsDirective).Select(e => e.Value.ToLower())
                .Where(f => !string.IsNullOrEmpty(f)).Distinct()
                .ToList();
        }

        public static BoundingBox GetBoundingBox(this Capability capability, string scrName, string layerName)
        {
            // Returns null when no layer has that name or the layer has no box in that CRS.
            return capability.GetLayers().FirstOrDefault(i => i.Name == layerName)?.BoundingBox
                ?.FirstOrDefault(b => b.Projection == scrName);
        }

        public static BoundingBox GetDefaultBoundingBox(this Capability capability)
        {
            // Takes the first BoundingBox anywhere in the document, which may belong to a layer
            // rather than the root.
            return capability.GetBoundingBoxes()
                .FirstOrDefault();
        }

        public static BoundingBox GetCsrBoundingBox(this Capability capability, string crs)
        {
            return capability.GetBoundingBoxes()
                .FirstOrDefault(i => i.Projection == crs);
        }

        public static List<BoundingBox> GetBoundingBoxes(this Capability capability)
        {
            if (capability.BoundingBoxes != null)
                return capability.BoundingBoxes;
            var ns = capability.XElement.Name.Namespace;
            var crsDirective = capability.GetVersion() == "1.3.0" ? "CRS" : "SRS";
            // Collects every BoundingBox in the document, including those inside layers, so
            // GetCsrBoundingBox returns the earliest match in document order.
            return capability.BoundingBoxes = capability.XElement.Descendants(ns + "BoundingBox").Select(b => new BoundingBox
            {
                Projection = b.Attributes().FirstOrDefault(y => y.Name.LocalName == crsDirective)?.Value.ToLower(),
                MaxX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxx")?.Value,
                MaxY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxy")?.Value,
                MinX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "minx")?.Value,
                MinY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "miny")?.Value
            }).ToList();
        }

        public static WmsInfo GetWmsInfo(this Capability capability)
        {
            if (capability.WmsInfo != null)
                return capability.WmsInfo;
            var ns = capability.XElement.Name.Namespace;
            // Skips Service entries with an empty Title. The result is null when none qualifies,
            // so it is recomputed on the next call.
            return capability.WmsInfo = capability.XElement.Descendants(ns + "Service")
                .Select(x => new WmsInfo { Title = x.Element(ns + "Title")?.Value, Abtract = x.Element(ns + "Abstract")?.Value })
                .FirstOrDefault(y => !string.IsNullOrEmpty(y.Title));
        }
    }
}

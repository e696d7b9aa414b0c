/*
 * Extension methods that query a loaded WMS capabilities XML (Capability.XElement) for its
 * endpoint, version, coordinate systems, layers, bounding boxes and service info. Six of them
 * share one pattern: return the cached property on Capability if it is set, otherwise parse
 * XElement with LINQ to XML, store the result and return it. Element names are built with the
 * root's own namespace, so they match documents that declare a default namespace. The version
 * decides whether coordinate systems are read from SRS or CRS elements. Projection codes are
 * lowercased, so callers must compare against lowercase names. A null result is not cached, so a
 * missing element is searched for again on every call.
 */
namespace Map2x.MapServices.Wms
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using System.Windows;

    using Caliburn.Micro;
    using Common.Map;
    using IntersectionEditor.Wms;

    public static class CapabilityExtension
    {
        public static string GetWmsEndPoint(this Capability capability)
        {
            // XElement must be set even when Endpoint is already cached, because its namespace is
            // read first.
            XNamespace ns = capability.XElement.Name.Namespace;
            if (capability.Endpoint == null)
            {
                // Takes the HTTP element of the first DCPType, then the first href attribute
                // (local name only, so xlink:href matches) among its OnlineResource descendants;
                // the first listed operation's URL becomes the endpoint, and any missing step
                // yields null.
                capability.Endpoint = capability
                    .XElement
                    .Descendants(ns + "DCPType")
                    .Select(x => x.Element(ns + "HTTP"))
                    .FirstOrDefault()
                    ?.Descendants(ns + "OnlineResource")
                    .Attributes()
                    .FirstOrDefault(y => y.Name.LocalName == "href")
                    ?.Value;
            }

            return capability.Endpoint;
        }

        public static bool IsCrsSupported(this Capability capability, string crsName)
        {
            if (capability ==null)
                return false;

           // Equals is an exact, case-sensitive comparison and GetProjection lowercases its codes,
           // so "epsg:4326" matches while "EPSG:4326" does not.
           return capability.GetProjection().Any(p => Equals(p, crsName));
        }
        public static List<Layer> GetLayers(this Capability capability)
        {
            if (capability.Layers != null)
                return capability.Layers;

            // Only a version of exactly "1.3.0" uses CRS; any other value, including a missing
            // version (null), uses the SRS name.
            var crsDirective = capability.GetVersion() != "1.3.0"
                ? "SRS"
                : "CRS";

            var ns = capability.XElement.Name.Namespace;

            // Descendants yields every Layer at any depth, nested ones included, in document
            // order. Each layer takes only its own SRS/CRS and BoundingBox child elements, not
            // those of parent layers, and corner values stay raw strings. Projections are
            // lowercased to match the lowercased BoundingBox.Projection values.
            return capability.Layers = capability
                .XElement
                .Descendants(ns + "Layer")
                .Select(e => new Layer
                {
                    Name = (e.Element(ns + "Name"))?.Value,
                    Title = e.Element(ns + "Title")?.Value,
                    Abstract = e.Element(ns + "Abstract")?.Value,
                    Projections = e.Elements(ns + crsDirective).Select(c => c?.Value.ToLower()).ToList(),
                    BoundingBox = e.Elements(ns + "BoundingBox")
                        .Select(b => new BoundingBox
                        {
                            Projection = b.Attributes()
                                .FirstOrDefault(y => y.Name.LocalName == crsDirective)
                                ?.Value.ToLower(),
                            MaxX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxx")?.Value,
                            MaxY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxy")?.Value,
                            MinX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "minx")?.Value,
                            MinY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "miny")?.Value
                        }).ToList()
                }).ToList();
        }

        public static string GetVersion(this Capability capability)
        {
            if (capability.Version != null)
                return capability.Version;

           // Reads the version attribute on the root element; if it is absent the result is null
           // and therefore not cached.
           return capability.Version = capability
                .XElement
                .Attributes()
                .FirstOrDefault(y => y.Name.LocalName == "version")
                ?.Value;
        }
        public static List<string> GetProjection(this Capability capability)
        {
            if (capability.Projections != null)
                return capability.Projections;

            var ns = capability.XElement.Name.Namespace;

            var crsDirective = capability.GetVersion() != "1.3.0"
                ? "SRS"
                : "CRS";

            // Gathers SRS/CRS values from the whole document, across all layers, lowercases them,
            // and drops empty strings and duplicates; for example "EPSG:4326" under two layers
            // plus "epsg:4326" once yield the single entry "epsg:4326".
            return capability.Projections = capability
                .XElement
                .Descendants(ns + crsDirective)
                .Select(e => e.Value.ToLower())
                .Where(f => !string.IsNullOrEmpty(f))
                .Distinct()
                .ToList();
        }

        public static BoundingBox GetBoundingBox(this Capability capability, string scrName, string layerName)
        {
            // Layer names compare exactly and the first layer with that name wins; scrName must be
            // lowercase to match a box's projection, otherwise the result is null.
            return capability.GetLayers()
                .FirstOrDefault(i => i.Name == layerName)
                ?.BoundingBox
                ?.FirstOrDefault(b => b.Projection == scrName);
        }
        public static BoundingBox GetDefaultBoundingBox(this Capability capability)
        {
            // The first BoundingBox in document order, whatever its projection; null when the
            // document has none.
            return capability.GetBoundingBoxes().FirstOrDefault();
        }
        public static BoundingBox GetCsrBoundingBox(this Capability capability, string crs)
        {
            // crs must be lowercase to match, since stored projections are lowercased; null if no
            // box carries it.
            return capability.GetBoundingBoxes().FirstOrDefault(i => i.Projection == crs);
        }
        public static List<BoundingBox> GetBoundingBoxes(this Capability capability)
        {
            if (capability.BoundingBoxes != null)
                return capability.BoundingBoxes;

            var ns = capability.XElement.Name.Namespace;
            var crsDirective = capability.GetVersion() != "1.3.0"
                ? "SRS"
                : "CRS";

            // Unlike GetLayers, this collects BoundingBox elements from every level of the
            // document into one flat list, so the layer each box came from is lost.
            return capability.BoundingBoxes = capability
                .XElement
                .Descendants(ns + "BoundingBox")
                .Select(b => new BoundingBox
                {
                    Projection = b.Attributes()
                        .FirstOrDefault(y => y.Name.LocalName == crsDirective)?.Value.ToLower(),
                    MaxX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxx")?.Value,
                    MaxY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "maxy")?.Value,
                    MinX = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "minx")?.Value,
                    MinY = b.Attributes().FirstOrDefault(y => y.Name.LocalName == "miny")?.Value
                })
                .ToList();
        }
        public static MapServiceInfo GetWmsInfo(this Capability capability)
        {
            if (capability.WmsInfo != null)
                return capability.WmsInfo;

            var ns = capability.XElement.Name.Namespace;

            // Uses the first Service element with a non-empty Title; if none qualifies the result
            // is null and is not cached.
            return capability.WmsInfo = capability
                .XElement
                .Descendants(ns + "Service")
                .Select(x => new MapServiceInfo
                {
                    Title = x.Element(ns + "Title")?.Value,
                    Abstract = x.Element(ns + "Abstract")?.Value
                })
                .FirstOrDefault(y => !string.IsNullOrEmpty(y.Title));
        }
    }
}

namespace Map2x.MapServices.Wmts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BruTile.Wmts.Generated;

    /// <summary>
    /// Readers over WMTS capabilities for the layer dialog.
    /// </summary>
    public static class WmtsCapabilitiesExtensions
    {
        private const string TileMatrixVariable = "{TileMatrix}";
        private const string TileRowVariable = "{TileRow}";
        private const string TileColVariable = "{TileCol}";

        /// <summary>
        /// One entry per layer, style and tile matrix set link, in document order. The title is the
        /// layer's first title, or its identifier when it has none; a layer without styles or links
        /// gives entries whose Style or TileMatrixSet is null.
        /// </summary>
        public static IEnumerable<WmtsMapLayer> GetWmtsMapLayers(this Capabilities capabilities)
        {
            var layers = capabilities?.Contents?.Layers ?? new LayerType[0];
            foreach (var layer in layers)
            {
                var title = layer.Title?.FirstOrDefault()?.Value ?? layer.Identifier?.Value;
                var styles = layer.Style?.Select(s => s.Identifier?.Value).ToArray() ?? new string[] { null };
                var tileMatrixSets = layer.TileMatrixSetLink?.Select(l => l.TileMatrixSet).ToArray() ?? new string[] { null };

                foreach (var style in styles)
                {
                    foreach (var tileMatrixSet in tileMatrixSets)
                    {
                        yield return new WmtsMapLayer { Title = title, Style = style, TileMatrixSet = tileMatrixSet, LayerType = layer };
                    }
                }
            }
        }

        /// <summary>
        /// The resource URLs that deliver tiles as images (format "image/...").
        /// </summary>
        public static IEnumerable<URLTemplateType> GetImageTileResourceUrls(this URLTemplateType[] resourceUrls)
        {
            return (resourceUrls ?? new URLTemplateType[0]).Where(url => url != null
                && url.resourceType == URLTemplateTypeResourceType.tile
                && url.format != null && url.format.StartsWith("image/", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True for an absolute http(s) URL template holding the tile position placeholders
        /// {TileMatrix}, {TileRow} and {TileCol}, which the editor's tile layer fills.
        /// </summary>
        public static bool IsValidWmtsResourceUrlTemplate(this string template)
        {
            return !string.IsNullOrWhiteSpace(template)
                && (template.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || template.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                && template.Contains(TileMatrixVariable) && template.Contains(TileRowVariable) && template.Contains(TileColVariable);
        }
    }
}

namespace Map2x.MapServices.Wmts
{
    /// <summary>
    /// Placeholders replaced inside a resource URL template.
    /// </summary>
    public static class WmtsConstants
    {
        /// <summary>
        /// Layer's style template variable
        /// </summary>
        public const string WmtsResourceUrlTemplateStyleVariable = "{Style}";

        /// <summary>
        /// Tile matrix set template variable
        /// </summary>
        public const string WmtsResourceUrlTemplateTileMatrixSetVariable = "{TileMatrixSet}";
    }
}

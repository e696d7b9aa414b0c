namespace Map2x.MapServices.Wmts
{
    using BruTile.Wmts.Generated;

    /// <summary>
    /// One choice in the WMTS layer dialog: a layer of the capabilities offered in one style and
    /// one tile matrix set.
    /// </summary>
    public class WmtsMapLayer
    {
        public string Title { get; set; }

        public string Style { get; set; }

        public string TileMatrixSet { get; set; }

        /// <summary>
        /// The capabilities layer this choice comes from.
        /// </summary>
        public LayerType LayerType { get; set; }
    }
}

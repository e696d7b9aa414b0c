/*
 * Free point carrying a latitude and longitude, drawn by centring its shape on its coordinates.
 */
using System.Numerics;
using DynamicGeometry;

namespace IntersectionEditor.Graphic.Figures
{
    public class MovePoint : FreePoint
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }

        /// <summary>
        /// Only centres the shape; the base update is not called.
        /// </summary>
        public override void UpdateVisual()
        {
            this.shape.CenterAt(this.ToPhysical(this.Coordinates));
        }

        /// <summary>
        /// Both values must be non-zero, so a latitude of 0 or a longitude of 0 counts as not set.
        /// </summary>
        public bool IsSetLocation()
        { 
            return this.Latitude != 0 && this.Longitude != 0;
        }
    }
}

using System;
using System.Xml.Serialization;

namespace J2735
{
    /// <summary>
    /// A raster image (e.g. a site plan) laid under a topology in the editor. Not part of J2735: it
    /// is kept in the topology file and left out of every export. X, Y, Width and Height are in the
    /// topology's coordinate system, Rotation in degrees; the image file lies in the project folder.
    /// </summary>
    [Serializable]
    public class LocationPlan : ITopologyObject
    {
        public string Filename { get; set; }

        public double X { get; set; }

        public double Y { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }

        public double Rotation { get; set; }

        public bool KeepImageRatio { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", GetType().Name, Filename);
        }

        #region ITopologyObject
        [XmlIgnore]
        public ITopologyObject Parent { get; set; }

        public void StripForExport() { /* no op */ }
        #endregion
    }
}

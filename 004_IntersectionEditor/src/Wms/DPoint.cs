/*
 * A plain mutable point with X, Y and Z doubles that default to 0. The class does no conversion or
 * checking, so which projection the values are in is up to callers.
 */
using System.Windows;
using System.Windows.Controls;
using Common.Attributes;
using IntersectionEditor.Utils;
using ProjNet.CoordinateSystems;
using ProjNet.CoordinateSystems.Transformations;

namespace IntersectionEditor.Wms
{
    /// <summary>
    /// 地理位置，攥经纬度
    /// </summary>
    public class DPoint
    {
        /// <summary>
        ///  地图上横坐标
        /// </summary>
        public double X
        {
            get;
            set;
        }

        /// <summary>
        ///  地图上纵坐标
        /// </summary>
        public double Y
        {
            get;
            set;
        }

        public double Z { get; set; }
    }
}

/*
 * Plain serializable data holder of four signed integer values, with no logic or validation.
 */
using System;
using System.Xml.Serialization;

namespace J2735
{
    [Serializable]
    public class AccelerationSet4Way
    {
        public short @long { get; set; }
        public short lat { get; set; }
        public sbyte vert { get; set; }
        public short yaw { get; set; }
    }
}

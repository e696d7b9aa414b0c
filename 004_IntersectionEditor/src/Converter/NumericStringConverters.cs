/*
 * Two NumericStringConverter subclasses that only supply bounds; each range is symmetric, and its
 * invalid value sits one step (0.1 or 0.01) below the minimum.
 */
using System;

namespace IntersectionEditor.Converter
{
    class DElevationStringConverter : NumericStringConverter
    {
        public override double MinValue    => -51.1;
        public override double MaxValue    =>  51.1;
        public override double InvalidValue => -51.2;
    }

    class DWidthStringConverter : NumericStringConverter
    {
        public override double MinValue    => -5.11;
        public override double MaxValue    =>  5.11;
        public override double InvalidValue => -5.12;
    }
}

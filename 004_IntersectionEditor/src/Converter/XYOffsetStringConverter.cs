/*
 * Int16 offsets scaled by 100, giving -327.67 to 327.67, with -327.68 (Int16.MinValue / 100) kept
 * as the invalid value.
 */
using System;

namespace IntersectionEditor.Converter
{
    class XYOffsetStringConverter : NumericStringConverter
    {
        public override double MinValue    => (Int16.MinValue + 1) / OffsetAccuracy;
        public override double MaxValue    =>  Int16.MaxValue / OffsetAccuracy;
        public override double InvalidValue => (Int16.MinValue + 0) / OffsetAccuracy;

        private const double OffsetAccuracy = 100;
    }
}

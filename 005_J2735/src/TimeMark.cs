using System.Xml.Serialization;

namespace J2735
{
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.Xml.Serialization.XmlTypeAttribute()]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlRootAttribute("timeMark", IsNullable = false)]
    public class TimeMark
    {
        private ushort yearField;

        private byte monthField;

        private byte dayField;

        private SummerTime summerTimeField;

        private Holiday holidayField;

        private DayOfWeek dayofWeekField;
        
        private byte hourField;
        
        private byte minuteField;
        
        private byte secondField;
        
        private byte tenthSecondField;

        /// <remarks/>
        public ushort year
        {
            get
            {
                return this.yearField;
            }
            set
            {
                this.yearField = value;
            }
        }

        /// <remarks/>
        public byte month
        {
            get
            {
                return this.monthField;
            }
            set
            {
                this.monthField = value;
            }
        }

        /// <remarks/>
        public byte day
        {
            get
            {
                return this.dayField;
            }
            set
            {
                this.dayField = value;
            }
        }

        /// <remarks/>
        public SummerTime summerTime
        {
            get
            {
                return this.summerTimeField;
            }
            set
            {
                this.summerTimeField = value;
            }
        }

        /// <remarks/>
        public Holiday holiday
        {
            get
            {
                return this.holidayField;
            }
            set
            {
                this.holidayField = value;
            }
        }

        /// <remarks/>
        public DayOfWeek dayofWeek
        {
            get
            {
                return this.dayofWeekField;
            }
            set
            {
                this.dayofWeekField = value;
            }
        }
    
        /// <remarks/>
        public byte hour
        {
            get
            {
                return this.hourField;
            }
            set
            {
                this.hourField = value;
            }
        }

        /// <remarks/>
        public byte minute
        {
            get
            {
                return this.minuteField;
            }
            set
            {
                this.minuteField = value;
            }
        }

        /// <remarks/>
        public byte second
        {
            get
            {
                return this.secondField;
            }
            set
            {
                this.secondField = value;
            }
        }

        /// <remarks/>
        public byte tenthSecond
        {
            get
            {
                return this.tenthSecondField;
            }
            set
            {
                this.tenthSecondField = value;
            }
        }
    }
}

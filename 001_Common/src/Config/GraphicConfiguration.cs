/*
 * Stores four overlay colors as text, with a default for each, and turns them into WPF Color
 * values on request. Each getter falls back to its default while the backing field is null, and
 * each setter stores the default when given null, so the properties never yield null. Overload
 * copies only the colors that a loaded configuration actually carries and leaves the others as
 * they are.
 */
using System.Windows.Media;

namespace Common.Config
{
    public class GraphicConfiguration
    {
        // The "#AARRGGBB" texts of Color.FromArgb(122, 0, 191, 255), (122, 255, 78, 78),
        // (122, 128, 0, 128) and (122, 255, 140, 0), written out so the configuration needs no
        // WPF media types.
        public string DEFAULT_EGRESSCOLOR = "#7A00BFFF";
        public string DEFAULT_INGRESSCOLOR = "#7AFF4E4E";
        public string DEFAULT_BorderBothDir = "#7A800080";
        public string DEFAULT_BorderNoDir = "#7AFF8C00";

        /// <summary>
        /// The backing fields stay null until a setter runs, which is how Overload tells a color
        /// present in a loaded file from one that was never set.
        /// </summary>
        private string egressColor;
        private string ingressColor;
        private string borderBotDirColor;
        private string borderNoDirColor;

        /// <summary>
        /// Get or Set Egress Color
        /// </summary>
        public string EgressColor
        {
            get
            {
                if (egressColor != null)
                {
                    return egressColor;
                }
                else
                {
                    return DEFAULT_EGRESSCOLOR;
                }
            }
            set
            {
                // A null value stores the default, so after assigning null the color no longer
                // counts as unset in Overload.
                if(value == null)
                {
                    egressColor = DEFAULT_EGRESSCOLOR;
                }
                else
                {
                    egressColor = value;
                }               
            }
        }

        /// <summary>
        /// Get or Set Ingress Color
        /// </summary>
        public string IngressColor
        {
            get
            {
                if (ingressColor != null)
                {
                    return ingressColor;
                }
                else
                {
                    return DEFAULT_INGRESSCOLOR;
                }
            }
            set
            {
                if(value == null)
                {
                    ingressColor = DEFAULT_INGRESSCOLOR;
                }
                else
                {
                    ingressColor = value;
                }
                
            }
        }

        /// <summary>
        /// Get or Set BorderBothDir
        /// </summary>
        public string BorderBotDirColor
        {
            get
            {
                if (borderBotDirColor != null)
                {
                    return borderBotDirColor;
                }
                else
                {
                    return DEFAULT_BorderBothDir;
                }
            }
            set
            {
                if(value == null)
                {
                    borderBotDirColor = DEFAULT_BorderBothDir;
                }
                else
                {
                    borderBotDirColor = value;
                }
                
            }
        }

        /// <summary>
        /// Get or Set BorderNoDir
        /// </summary>
        public string BorderNoDirColor
        {
            get
            {
                if (borderNoDirColor != null)
                {
                    return borderNoDirColor;
                }
                else
                {
                    return DEFAULT_BorderNoDir;
                }
            }
            set
            {
                if(value == null)
                {
                    borderNoDirColor = DEFAULT_BorderNoDir;
                }
                else
                {
                    borderNoDirColor = value;
                }
                
            }
        }

        /// <summary>
        /// Get border no direction color
        /// </summary>
        /// <returns></returns>
        public Color GetBorderNoDirColor()
        {
            // ColorConverter accepts texts such as #AARRGGBB or a named color; any other text
            // makes the conversion throw.
            return (Color)ColorConverter.ConvertFromString(BorderNoDirColor);
        }

        /// <summary>
        /// Get border bot direction color
        /// </summary>
        /// <returns></returns>
        public Color GetBorderBotDirColor()
        {
            return (Color)ColorConverter.ConvertFromString(BorderBotDirColor);
        }

        /// <summary>
        /// Get ingress color
        /// </summary>
        /// <returns></returns>
        public Color GetIngressColor()
        {
            return (Color)ColorConverter.ConvertFromString(IngressColor);
        }

        /// <summary>
        /// Get egress color
        /// </summary>
        /// <returns></returns>
        public Color GetEgressColor()
        {
            return (Color)ColorConverter.ConvertFromString(EgressColor);
        }

        /// <summary>
        /// Called with the section of a deserialized configuration; a color absent from the file
        /// never reaches its setter, leaves its field null, and so this instance keeps its own
        /// value.
        /// </summary>
        public void Overload(GraphicConfiguration graphicConfig)
        {
            if(graphicConfig == null)
            {
                return;
            }

            // The raw field decides whether the loaded object set this color; since it is
            // non-null, the getter returns that same value.
            if(graphicConfig.ingressColor != null)
            {
                ingressColor = graphicConfig.IngressColor;
            }

            if (graphicConfig.egressColor != null)
            {
                egressColor = graphicConfig.EgressColor;
            }

            if (graphicConfig.borderNoDirColor != null)
            {
                borderNoDirColor = graphicConfig.BorderNoDirColor;
            }

            if (graphicConfig.borderBotDirColor != null)
            {
                borderBotDirColor = graphicConfig.BorderBotDirColor;
            }
        }
    }
}

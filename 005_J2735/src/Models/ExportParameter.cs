/*
 * Carries the output folder and author name used by the export methods.
 */
namespace J2735.Models
{
    public class ExportParameter
    {
        public string OutputPath { get; set; }
        public string Author { get; set; }
    }
}

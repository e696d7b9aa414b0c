/*
 * Entry of the recent-projects list. The path constructor stamps LastOpenedDate with local time;
 * the parameterless one leaves everything at its default for XML deserialization.
 */
using System;

namespace Common.Attributes
{
    public class RecentProjectLocation
    {
        public int Index { get; set; }
        public string LocationPath { get; set; }
        public string ProjectName { get; set; }
        public DateTime LastOpenedDate { get; set; }

        public RecentProjectLocation(string path)
        {
            this.LocationPath = path;
            this.LastOpenedDate = DateTime.Now;
        }

        public RecentProjectLocation()
        {
        }
    }
}

/*
 * Exposes a list of comment strings through a getter-only property.
 */
using System.Collections.Generic;

namespace J2735.Models
{
    public interface IExportComments
    {
        IList<string> Comments { get; }
    }
}

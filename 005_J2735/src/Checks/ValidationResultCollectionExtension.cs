/*
 * Offers helpers for validation-result collections and hash sets; the class is marked obsolete.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace J2735.Checks
{
    [Obsolete]
    public static class ValidationResultCollectionExtension
    {
        public static bool IsValid(this ICollection<ValidationResult> sequence)
        {
            // True only for a non-null collection whose entries are all ValidationResult.Success;
            // an empty collection counts as valid.
            return sequence != null && sequence.Where(x => x != ValidationResult.Success).Count() <= 0;
        }

        public static bool AddRange<T>(this HashSet<T> @this, IEnumerable<T> items)
        {
            bool allAdded = true;
            foreach (T item in items)
            {
                // Ends false if any item was already present, yet still adds the rest.
                allAdded &= @this.Add(item);
            }
            return allAdded;
        }
    }
}

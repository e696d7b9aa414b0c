/*
 * Orders RestrictionUserType values by their RestrictionAppliesTo enum value, so lists of them can
 * be sorted with any API that takes an IComparer.
 */
namespace J2735
{
    using System;
    using System.Collections.Generic;

    public class RestrictionUserTypeComparer : IComparer<RestrictionUserType>
    {
        #region Properties
        #endregion

        #region Abstract Properties
        #endregion

        #region Lifecycle ..
        #endregion

        #region Public Methods
        public override string ToString()
        {
            return GetType().Name;
        }

        /// <summary>
        /// Compares two restriction user types by their RestrictionAppliesTo value.
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public int Compare(RestrictionUserType x, RestrictionUserType y)
        {
            // Only x's Item is checked for type. When x holds another choice,
            // NotSupportedException is thrown. y's Item is unboxed without a check, so y must also
            // hold a RestrictionAppliesTo.
            if (x.Item is RestrictionAppliesTo)
            {
                var xt = (RestrictionAppliesTo)x.Item;
                var yt = (RestrictionAppliesTo)y.Item;
                if (xt == yt) return 0;
                // The order is the enum's underlying numeric order.
                if (xt < yt) return -1;
                return 1;
            }
            else
                throw new NotSupportedException();
        }
        #endregion

        #region Helpers
        #endregion
    }
}

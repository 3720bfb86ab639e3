/*
 * Reports whether a list has any items; a null list throws.
 */
using System.Collections.Generic;


namespace IUpdateExt.Common
{
    public class Base_Collection
    {
        public static bool IsCountAboveZero<T>(List<T> t)
        {
            return t.Count > 0;
        }
    }
}

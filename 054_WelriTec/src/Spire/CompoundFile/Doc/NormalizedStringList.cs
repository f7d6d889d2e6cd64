/*
 * Extends a string list with a lookup that lowercases each stored item before comparing it
 * ordinally to the given value. When ignoreCase is true, the lookup also removes every occurrence
 * of one fixed substring from the item.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using Spire.CompoundFile.Doc;

namespace Spire.CompoundFile.Doc
{
    internal class NormalizedStringList : List<string>
    {
        public bool ContainsNormalized(string value, bool ignoreCase)
        {
            string normalized;
            bool result = false;
            foreach (string item in this)
            {
                normalized = item;
                if (ignoreCase)
                    normalized = normalized.ToLower().Replace(spr6544.icy(907), string.Empty);
                else normalized = normalized.ToLower();
                // Only the list items are transformed, so value must already be lowercase, and
                // stripped, to match.
                if (string.Equals(value, normalized))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
    }
}

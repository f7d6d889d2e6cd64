using System;
using LanvoDex;
using System.Collections.Generic;

    /// <summary>
    /// Compares items by their first key ascending and, when those are equal and the first item's
    /// second key is not zero, by the second key descending.
    /// </summary>
    class ItemComparer:System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            spr10 f1 = x as spr10;
            spr10 f2 = y as spr10;
            if (f1.vcw() != f2.vcw())
                return((int)f1.vcw()-(int)f2.vcw());
            else
            {
                if ((Int16)f1.vcz() != 0)
                    return ((Int16)f2.vcz() - (Int16)f1.vcz());
                else
                    return 0;
            }
        }
    }

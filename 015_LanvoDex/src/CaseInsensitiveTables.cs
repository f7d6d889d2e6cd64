/*
 * Supplies a Hashtable whose string keys match regardless of case, built by CollectionsUtil; the
 * class itself cannot be instantiated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;



    internal class CaseInsensitiveTables
    {
        private CaseInsensitiveTables() { }
        public static IDictionary CreateCaseInsensitiveTable()
        {
            return CollectionsUtil.CreateCaseInsensitiveHashtable();
        }

    }

/*
 * Hands out hashtables that match string keys ignoring case; the private constructor leaves only
 * the static method usable.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

internal class CaseInsensitiveTableFactory
{
    // Methods
    private CaseInsensitiveTableFactory()
    {
    }

    public static IDictionary CreateCaseInsensitiveTable()
    {
        return CollectionsUtil.CreateCaseInsensitiveHashtable();
    }
}

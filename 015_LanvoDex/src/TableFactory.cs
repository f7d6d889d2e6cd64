/*
 * Returns a new Hashtable whose string keys are compared without regard to case.
 */
#region

using System.Collections.Generic;

#endregion

internal static class TableFactory
{
    public static System.Collections.IDictionary CreateCaseInsensitiveTable()
    {
        return System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
    }
}

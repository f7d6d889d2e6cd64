/*
 * Provides a static factory for hashtables whose string keys are compared without regard to case.
 */
using System.Collections;
using System.Collections.Specialized;

internal class CollectionsHelper
{
    private CollectionsHelper()
    {
    }

    public static IDictionary CreateCaseInsensitiveTable()
    {
        return (CollectionsUtil.CreateCaseInsensitiveHashtable());
    }
}

/*
 * Returns a Hashtable whose key lookups ignore case; the private constructor leaves only the
 * static method.
 */
using System.Collections;
using System.Security.Cryptography.X509Certificates;

internal class DictionaryFactory
{
    private DictionaryFactory()
    {
    }

    public static IDictionary CreateCaseInsensitiveTable()
    {
        return System.Collections.Specialized.CollectionsUtil.CreateCaseInsensitiveHashtable();
    }
}

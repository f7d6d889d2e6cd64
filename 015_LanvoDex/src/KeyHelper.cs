using System.Collections;

internal class KeyHelper
{
    private static readonly object NullKey;


    private KeyHelper()
    {
    }


    /// <param name="dictionary"> </param>
    /// <returns></returns>
    public static CollectionBase2 WrapDictionary(IDictionary dictionary)
    {
        return new ReadOnlyKeyCollection(dictionary);
    }


    /// <returns></returns>
    internal static object GetKey(object value)
    {
        if (value != null)
        {
            return value;
        }
        return NullKey;
    }


    /// <summary> Initialises static members of the <see cref="T:KeyHelper"/> class.
    /// 	</summary>
    static KeyHelper()
    {
        NullKey = new object();
    }
}

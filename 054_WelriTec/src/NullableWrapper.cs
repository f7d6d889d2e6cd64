/*
 * Wraps a dictionary in a new DictionaryAdapter on each call, and replaces null with one shared
 * object made once in the static constructor.
 */
using System;

internal class NullableWrapper {
    private static readonly object sentinel;

    private NullableWrapper() { }

    public static IObjectCollection Wrap(System.Collections.IDictionary dictionary)
    {
        return new DictionaryAdapter(dictionary);
    }

    internal static Object OrSentinel(Object value) {
        if (value == null)
        {
            return sentinel;
        }

        return value;
    }

    static NullableWrapper()
    {
        sentinel = new Object();
    }
}

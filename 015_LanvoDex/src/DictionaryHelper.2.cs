using System;
using System.Collections;
using LanvoDex.Actions;

/// <summary>
/// Static helper methods for dictionaries.
/// </summary>
internal class DictionaryHelper
{
    /// <summary>
    /// No instances are required of this class.
    /// </summary>
    private DictionaryHelper()
    {
    }

    /// <summary>
    /// Adds all name value pairs from an array to a dictionary.
    /// </summary>
    /// <param name="sortedArray">The array of name value pairs.</param>
    /// <param name="dictionary">The dictionary to add the new entries to.</param>
    /// <param name="backDictionary">
    /// An optional dictionary that the reverse mapping should be written to.
    /// </param>
    public static void Populate(object[] sortedArray, System.Collections.IDictionary dictionary, System.Collections.IDictionary backDictionary)
    {
        Add(sortedArray, dictionary, backDictionary, false);
    }

    /// <summary>
    /// Adds all name value pairs from an array to a dictionary, with string names in lower case.
    /// </summary>
    /// <param name="sortedArray">The array of name value pairs.</param>
    /// <param name="dictionary">The dictionary to add the new entries to.</param>
    /// <param name="backDictionary">
    /// An optional dictionary that the reverse mapping should be written to.
    /// </param>
    public static void PopulateIgnoreCase(object[] sortedArray, System.Collections.IDictionary dictionary, System.Collections.IDictionary backDictionary)
    {
        Add(sortedArray, dictionary, backDictionary, true);
    }

    /// <summary>
    /// Adds all name value pairs from an array to a dictionary and, when given,
    /// the reverse mapping to a second dictionary.
    /// </summary>
    /// <param name="sortedArray">The array of name value pairs.</param>
    /// <param name="dictionary">The dictionary to add the new entries to.</param>
    /// <param name="backDictionary">
    /// An optional dictionary that the reverse mapping should be written to.
    /// </param>
    /// <param name="lowerCaseKeys">
    /// True to store string names in lower case.
    /// </param>
    private static void Add(object[] sortedArray, System.Collections.IDictionary dictionary, System.Collections.IDictionary backDictionary, bool lowerCaseKeys)
    {
        object key;
        for (int i = 0; i < sortedArray.Length / 2; i++)
        {
            key = sortedArray[i * 2];
            if (lowerCaseKeys && key is string)
            {
                key = ((string)key).ToLower();
            }

            dictionary.Add(key, sortedArray[i * 2 + 1]);

            if (backDictionary != null)
            {
                backDictionary.Add(sortedArray[i * 2 + 1], sortedArray[i * 2]);
            }
        }
    }

    /// <summary>
    /// Gets the value stored under the name, or the default value when there is none.
    /// Throws when neither exists.
    /// </summary>
    /// <param name="dictionary"></param>
    /// <param name="name"></param>
    /// <param name="defaul"></param>
    /// <returns></returns>
    public static object GetValueOrDefault(System.Collections.IDictionary dictionary, object name, object defaul)
    {
        int a = 6;

        if (name != null)
        {
            object val = dictionary[name];
            if (val != null)
            {
                return val;
            }
        }

        if (defaul == null)
        {
            throw new System.InvalidOperationException(String.Format(PdfNamedAction.b(
                "khvUhviYhvw{hvltYhvYhv|hvq{Y`iklmnY`iklkZ\\@`il{t}Z@`i[`hvil{hvl\u007fq@Yhvw{hvq{tk`YmhslYq{Y`il{hvq}", a), name));
        }

        return defaul;
    }

    /// <summary>
    /// Gets the value stored under the lower-cased name, or the default value.
    /// </summary>
    /// <param name="dictionary"></param>
    /// <param name="name"></param>
    /// <param name="defaul"></param>
    /// <returns></returns>
    public static object GetValueIgnoreCase(System.Collections.IDictionary dictionary, string name, object defaul)
    {
        return GetValueOrDefault(dictionary, name.ToLower(), defaul);
    }

    /// <summary>
    /// Gets the value stored under the name without a default value.
    /// </summary>
    /// <param name="dictionary"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static object GetValueOrNull(System.Collections.IDictionary dictionary, object name)
    {
        return GetValueOrDefault(dictionary, name, null);
    }

    /// <summary>
    /// Gets the value stored under the name, or null for a null name.
    /// </summary>
    /// <param name="dictionary"></param>
    /// <param name="name"></param>
    /// <returns></returns>
    public static object GetValue(System.Collections.IDictionary dictionary, object name)
    {
        if (name == null)
        {
            return null;
        }

        return dictionary[name];
    }
}

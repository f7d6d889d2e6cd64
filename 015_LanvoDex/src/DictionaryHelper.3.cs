/*
 * Static helpers that fill non-generic dictionaries from a flat array of alternating keys and
 * values and look values up with a fallback default. Filling can also record each value-to-key
 * mapping in a second dictionary. AddPairs and AddPairsLowerCaseKeys both delegate to
 * AddPairsCore, and GetValueIgnoreCase and GetValueOrNull both delegate to GetValueOrDefault.
 */
using System;
using System.Collections;
using LanvoDex.Actions;

internal class DictionaryHelper
{
    #region 构造函数
    /// <summary>
    /// Private, so the class is used only through its static methods.
    /// </summary>
    private DictionaryHelper()
    {
    }
    #endregion

    #region 方法
    /// <summary>
    /// 把键值对添加到字典中。
    /// </summary>
    /// <param name="pairs">交替排列的键和值</param>
    /// <param name="dictionary">目标字典</param>
    /// <param name="reverseDictionary">反向字典，可为 null</param>
    public static void AddPairs(object[] pairs, IDictionary dictionary, IDictionary reverseDictionary)
    {
        AddPairsCore(pairs, dictionary, reverseDictionary, false);
    }

    /// <summary>
    /// 把键值对添加到字典中，字符串键转换为小写。
    /// </summary>
    /// <param name="pairs">交替排列的键和值</param>
    /// <param name="dictionary">目标字典</param>
    /// <param name="reverseDictionary">反向字典，可为 null</param>
    public static void AddPairsLowerCaseKeys(object[] pairs, IDictionary dictionary, IDictionary reverseDictionary)
    {
        AddPairsCore(pairs, dictionary, reverseDictionary, true);
    }

    /// <summary>
    /// 核心方法
    /// </summary>
    /// <param name="pairs">交替排列的键和值</param>
    /// <param name="dictionary">目标字典</param>
    /// <param name="reverseDictionary">反向字典，可为 null</param>
    /// <param name="lowerCaseKeys">是否把字符串键转换为小写</param>
    private static void AddPairsCore(object[] pairs, IDictionary dictionary, IDictionary reverseDictionary, bool lowerCaseKeys)
    {
        // An odd trailing element in pairs has no value and is ignored; for example five elements
        // add two pairs.
        int num = pairs.Length / 2;
        for (int i = 0; i < num; i++)
        {
            object obj = pairs[i * 2];
            if (obj is string)
            {
                if (lowerCaseKeys)
                {
                    // Only the forward dictionary gets the lowered key; non-string keys are added
                    // unchanged.
                    obj = ((string)obj).ToLower();
                }
            }
            // IDictionary.Add throws on a duplicate key, so a repeated key stops the loop with the
            // earlier pairs already added.
            dictionary.Add(obj, pairs[i * 2 + 1]);
            if (reverseDictionary != null)
            {
                // The reverse entry maps the value to the key as it appears in pairs, before any
                // lowering, so each value must be unique and non-null to serve as a key here.
                reverseDictionary.Add(pairs[i * 2 + 1], pairs[i * 2]);
            }
        }
    }

    /// <summary>
    /// 检索字典值。值为 null 时返回默认值；默认值也为 null 时抛出异常。
    /// </summary>
    /// <param name="dictionary">目标字典</param>
    /// <param name="key">键</param>
    /// <param name="defaultValue">默认值</param>
    /// <returns></returns>
    public static object GetValueOrDefault(IDictionary dictionary, object key, object defaultValue)
    {
        // A null key skips the lookup, since the indexer does not accept null keys, and goes
        // straight to the default.
        if (key != null)
        {
            // The non-generic IDictionary indexer returns null for a missing key, so a missing key
            // and a stored null both fall through to the default.
            object obj = dictionary[key];
            if (obj != null)
            {
                return obj;
            }
        }
        if (defaultValue == null)
        {
            throw new InvalidOperationException(string.Format(PdfNamedAction.b("q~z|xwxvVaxv,wtuVdcfer}~uhiqakto-jnsx11", 2), key));
        }
        return defaultValue;
    }

    public static object GetValueIgnoreCase(IDictionary dictionary, string key, object defaultValue)
    {
        // Lowers only the lookup key, so it matches entries whose stored keys were lowered, for
        // example by AddPairsLowerCaseKeys.
        return GetValueOrDefault(dictionary, (object)key.ToLower(), defaultValue);
    }

    /// <summary>
    /// 检索字典值
    /// </summary>
    /// <param name="dictionary">目标字典</param>
    /// <param name="key">检索到的对象的键</param>
    /// <returns></returns>
    public static object GetValueOrNull(IDictionary dictionary, object key)
    {
        // With a null default, a missing or null value throws InvalidOperationException instead of
        // returning null.
        return GetValueOrDefault(dictionary, key, null);
    }

    /// <summary>
    /// 检索字典的值
    /// </summary>
    /// <param name="dictionary">检索到的目标字典</param>
    /// <param name="key">对象的键</param>
    /// <returns></returns>
    public static object LookupValue(IDictionary dictionary, object key)
    {
        // Unlike GetValueOrDefault, this returns null for both a null key and a missing key rather
        // than throwing.
        if (key == null)
        {
            return null;
        }
        return dictionary[key];
    }
    #endregion
}

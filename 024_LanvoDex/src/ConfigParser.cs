/*
 * Parses a CSS-like string into selector and body pairs kept in a Hashtable, then looks up a body
 * by key. Parse must run before FindValue, and only the first body seen for each selector is kept.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;

#pragma warning disable 0282

using LanvoDex;
internal class ConfigParser
{
    // 解析css样式字符中这种类型的数据'  * {  padding: 0pt;  margin: 0pt;  }
    internal void Parse(String szCss)
    {
        // Each rule ends at '}'. For "* { padding: 0pt; }" the pieces are "* { padding: 0pt; " and
        // "", and the empty piece fails the length check below.
        String[] parameter = szCss.Split(new Char[] {'}'});
        for (int i = 0; i < parameter.Length; i++)
        {
            String[] paramValues = parameter[i].Split(new Char[] {'{'});
            if (paramValues.Length > 1)
            {
                // A duplicate selector is ignored. Only the text between the first and second '{'
                // becomes the value.
                if (!entries.ContainsKey(paramValues[0].Trim()))
                {
                    entries.Add(paramValues[0].Trim(), paramValues[1].Trim());
                }
            }
        }
    }

    // 解析css样式字符串时，检索出指定的关键字及其对应的属性如{key}{value}
    internal String FindValue(String stkey)
    {
        foreach (System.Collections.DictionaryEntry de in entries)
        {
            string key = de.Key.ToString();
            if (key.StartsWith(LanvoDex.Actions.PdfNamedAction.b("MVWfKALd", 0)))
            {
                // Remove(0, 1) drops the key's first character before comparing it with stkey.
                if (stkey == key.Remove(0, 1))
                {
                    string value = de.Value.ToString();
                    return value;
                }
            }
        }

        // The empty string is returned when no key matches or when Parse never ran.
        return "";
    }

    internal Hashtable entries = new Hashtable();
}

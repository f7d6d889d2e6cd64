/*
 * Parses CSS text into a map from selector to a map of property names and values, and turns that
 * map back into inline style text for one XML element. Parse strips comments, matches each rule
 * with a regular expression, lowercases the tag part of each selector and splits comma lists so
 * each selector gets its own dictionary of declarations. ToCssText then layers tag, class,
 * tag-plus-class, id and tag-plus-id rules for the element. It adds what the helper methods gather
 * from rules whose selectors end in the element's tag, a class or the id after a '*', ':' or '>',
 * checked against the element's ancestors. Rules applied later overwrite earlier values of the
 * same property.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using System.Text.RegularExpressions;
using System.Xml;

#pragma warning disable 1591

/// <summary>
/// Keys use the default case-sensitive comparer, so lookups match because both Parse and ToCssText
/// lowercase the tag part while keeping class and id text as written.
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal class StyleSheet : Dictionary<string, Dictionary<string, string>>
{
    #region Constructors

    /// <summary>
    /// Each match is one rule. The selector group holds the whole text before '{', commas included,
    /// as a single capture. Each repetition inside the braces adds one capture to both name and
    /// value, so the two capture lists share indexes. A value cannot contain ';' or '}', and a name
    /// cannot contain ':' or '}'.
    /// </summary>
    public const string SelectorPattern = @"(?<selector>(?:(?:[^,{]+),?)*?)\{(?:(?<name>[^}:]+):?(?<value>[^};]+);?)*?\}";
    public const string CommentPattern = @"(?<!"")\/\*.+?\*\/(?!"")";

    private const string SelectorGroup = "selector";
    private const string NameGroup = "name";
    private const string ValueGroup = "value";

    /// <summary>
    /// Compiled once per instance and reused by every Parse call.
    /// </summary>
    private Regex selectorRegex;

    public StyleSheet() : base()
    {
        selectorRegex = new Regex(SelectorPattern, RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Reads the whole file as text and hands it to Parse, so rules accumulate into whatever this
    /// sheet already holds; IO exceptions from File.ReadAllText propagate to the caller.
    /// </summary>
    public void LoadFile(string path)
    {
        Parse(File.ReadAllText(path));
    }

    /// <summary>
    /// Null, empty or whitespace-only input leaves the sheet unchanged.
    /// </summary>
    public void Parse(string css)
    {
        if (!string.IsNullOrEmpty(css))
        {
            css = css.Trim();

            if (css.Length > 0)
            {
                css = css.Replace(CommentPattern, "").Replace(CommentPattern, "").Trim();
                // Comments are removed by regex twice before rules are matched; text between rules
                // that the selector pattern cannot match is skipped.
                foreach (Match match in selectorRegex.Matches(Regex.Replace(Regex.Replace(css, CommentPattern, string.Empty), CommentPattern, string.Empty)))
                {
                    string selector = null;
                    Dictionary<string, string> properties = null;

                    // A match whose selector text is empty produces no entry.
                    if (match != null && match.Groups != null && match.Groups[SelectorGroup] != null && match.Groups[SelectorGroup].Captures != null && match.Groups[SelectorGroup].Captures[0] != null && !string.IsNullOrEmpty(match.Groups[SelectorGroup].Value))
                    {
                        selector = match.Groups[SelectorGroup].Captures[0].Value.Trim();
                        properties = null;

                        // The lookup uses the trimmed but not yet normalized selector, so an
                        // existing entry is only extended when its key equals that raw text.
                        if (!TryGetValue(selector, out properties))
                        {
                            properties = new Dictionary<string, string>();
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // Walks name and value captures by the same index, relying on the pattern
                    // giving both groups one capture per declaration.
                    int index = 0;
                    while (match.Groups[NameGroup] != null && match.Groups[NameGroup].Captures != null && index < match.Groups[NameGroup].Captures.Count)
                    {
                        string propertyName = match.Groups[NameGroup].Captures[index].Value;
                        string propertyValue = match.Groups[ValueGroup].Captures[index].Value;

                        if (!string.IsNullOrEmpty(propertyName) && !string.IsNullOrEmpty(propertyValue))
                        {
                            propertyName = TrimWhitespace(propertyName);

                            // For font, only the text before the first comma is kept, e.g. 'Arial,
                            // sans-serif' becomes 'Arial'; the check is case-sensitive and runs on
                            // the trimmed name.
                            if (propertyName == "font")
                            {
                                propertyValue = TrimWhitespace(propertyValue.Split(',')[0]);
                            }
                            else
                            {
                                propertyValue = TrimWhitespace(propertyValue);
                            }

                            // A value that was only whitespace is empty after trimming and is
                            // dropped; a name repeated in one rule keeps its last value.
                            if (!string.IsNullOrEmpty(propertyName) && !string.IsNullOrEmpty(propertyValue))
                            {
                                properties[propertyName] = propertyValue;
                            }
                        }

                        index++;
                    }

                    // Splits a list, e.g. 'h1, H2.x' gives 'h1' and ' H2.x', which become 'h1' and
                    // 'h2.x' after trimming and normalizing.
                    string[] selectors = selector.Split(',');

                    if (selectors.Length == 1)
                    {
                        selector = NormalizeSelector(selector);

                        // A single selector replaces any entry under its normalized key with this
                        // dictionary instead of merging into it.
                        base[selector] = properties;
                    }
                    else
                    {
                        // In a list, each part gets the declarations copied into its own
                        // dictionary, merged over any existing entry, so the parts never share one
                        // instance; empty parts such as the gap in 'a,,b' are skipped.
                        foreach (string item in selectors)
                        {
                            string selectorName = item.Trim();

                            if (selectorName.Length == 0)
                            {
                                continue;
                            }

                            selectorName = NormalizeSelector(selectorName);

                            Dictionary<string, string> existing = null;
                            bool created = false;

                            if (!TryGetValue(selectorName, out existing))
                            {
                                existing = new Dictionary<string, string>();
                                created = true;
                            }

                            MergeInto(properties, existing);

                            if (created)
                            {
                                base[selectorName] = existing;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Strips the listed control characters from both ends, then the default Trim removes spaces
    /// and other whitespace; null gives null.
    /// </summary>
    public static string TrimWhitespace(string value)
    {
        if (value != null)
        {
            char[] whitespace = new[] {'\r', '\n', '\f', '\t', '\v'};
            return value.Trim(whitespace).Trim();
        }

        return null;
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Lowercases only the leading tag name up to the first '.' or '#', leaving class and id text
    /// as written: 'DIV#Main' becomes 'div#Main'. A selector starting with '.' or '#' has an empty
    /// first part and is returned unchanged.
    /// </summary>
    private static string NormalizeSelector(string selector)
    {
        string[] parts = selector.Split('.', '#');

        if (parts[0].Length > 0)
        {
            int rest = selector.Length - parts[0].Length;

            if (rest > 0)
            {
                return parts[0].ToLower() + selector.Substring(parts[0].Length);
            }
            else
            {
                return parts[0].ToLower();
            }
        }

        return selector;
    }

    /// <summary>
    /// Copies every pair from source into target, overwriting keys target already has, so callers
    /// set precedence by the order of their calls.
    /// </summary>
    private static void MergeInto(Dictionary<string, string> source, Dictionary<string, string> target)
    {
        foreach (KeyValuePair<string, string> pair in source)
        {
            target[pair.Key] = pair.Value;
        }
    }

    /// <summary>
    /// Sorts rules whose selectors end in the node's tag after '*' or ':', in one of its classes
    /// after ':', or in its id after ':' into three groups keyed by the selector with that ending
    /// removed. It then lets CollectAncestorStyles check those groups against the node and its
    /// ancestors. Only what ends up under the empty key in result is returned, otherwise an empty
    /// dictionary.
    /// </summary>
    private Dictionary<string, string> CollectMatchingStyles(XmlNode node, Dictionary<string, Dictionary<string, string>> styles, string classNames, string id)
    {
        Dictionary<string, Dictionary<string, string>> elementStyles = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, Dictionary<string, string>> classStyles = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, Dictionary<string, string>> idStyles = new Dictionary<string, Dictionary<string, string>>();
        Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>();

        char[] separator = new[] { ' ' };

        foreach (KeyValuePair<string, Dictionary<string, string>> pair in styles)
        {
            Dictionary<string, string> style = new Dictionary<string, string>();
            string key = string.Empty;

            // Keys are lowercased for matching here, so tags compare case-insensitively. Example:
            // 'ul*li' for an li node becomes prefix 'ul*' after removing 'li' and trailing '>' and
            // spaces.
            if (pair.Key.ToLower().EndsWith("*" + node.LocalName.ToLower()) || pair.Key.ToLower().EndsWith(":" + node.LocalName.ToLower()))
            {
                key = pair.Key.ToLower().Replace(node.LocalName.ToLower(), string.Empty).TrimEnd('>').TrimEnd(separator);

                // Rules with the same prefix are merged into one dictionary, later rules
                // overwriting earlier values.
                if (elementStyles.ContainsKey(key))
                {
                    MergeInto(pair.Value, elementStyles[key]);
                }
                else
                {
                    MergeInto(pair.Value, style);
                    elementStyles.Add(key, style);
                }

                continue;
            }

            // When the node has class names, the id check below is never reached for this rule,
            // because the loop moves on after the class loop whether or not a class matched.
            if (!string.IsNullOrEmpty(classNames))
            {
                string[] classes = classNames.Split(separator);

                for (int i = 0; i < classes.Length; i++)
                {
                    if (!pair.Key.ToLower().EndsWith(":" + classes[i].ToLower()))
                    {
                        continue;
                    }

                    key = pair.Key.ToLower().Replace(":" + classes[i].ToLower(), string.Empty).TrimEnd(separator);

                    if (classStyles.ContainsKey(key))
                    {
                        MergeInto(pair.Value, classStyles[key]);
                    }
                    else
                    {
                        MergeInto(pair.Value, style);
                        classStyles.Add(key, style);
                    }
                }

                continue;
            }

            if (!string.IsNullOrEmpty(id))
            {
                if (!pair.Key.ToLower().EndsWith(":" + id.ToLower()))
                {
                    continue;
                }

                key = pair.Key.ToLower().Replace(":" + id.ToLower(), string.Empty).TrimEnd(separator);

                if (idStyles.ContainsKey(key))
                {
                    MergeInto(pair.Value, idStyles[key]);
                }
                else
                {
                    MergeInto(pair.Value, style);
                    idStyles.Add(key, style);
                }
            }
        }

        // Element groups are applied first, then class, then id, so on a shared property the later
        // groups win inside result.
        CollectAncestorStyles(node, elementStyles, ref result);
        CollectAncestorStyles(node, classStyles, ref result);
        CollectAncestorStyles(node, idStyles, ref result);

        if (result.ContainsKey(""))
        {
            return result[""];
        }

        return new Dictionary<string, string>();
    }

    /// <summary>
    /// Climbs from node through its parents and stops at the document's root element, whose parent
    /// is the XmlDocument, so the root itself is never examined. At each level it reads that
    /// element's class and id, then passes to AddStyle every rule whose key ends in the element's
    /// tag after '&gt;' or ':', in one of its classes, or in its id, with that ending stripped. An
    /// empty group skips the walk entirely.
    /// </summary>
    private void CollectAncestorStyles(XmlNode node, Dictionary<string, Dictionary<string, string>> styles, ref Dictionary<string, Dictionary<string, string>> result)
    {
        XmlNode current = node;
        char[] separator = new[] { ' ' };

        while (styles.Count > 0)
        {
            if (current.ParentNode is XmlDocument)
            {
                break;
            }

            string classNames = string.Empty;
            string id = string.Empty;

            // Attribute names are matched case-insensitively; if several match, the last one wins.
            foreach (XmlAttribute attribute in ((XmlElement)current).Attributes)
            {
                if (attribute.Name.ToLower() == "class")
                {
                    classNames = attribute.Value;
                }
                else if (attribute.Name.ToLower() == "id")
                {
                    id = attribute.Value;
                }
            }

            foreach (KeyValuePair<string, Dictionary<string, string>> pair in styles)
            {
                // Group keys were lowercased when grouped, so they compare directly against the
                // lowercased tag name.
                if (pair.Key.EndsWith(">" + current.LocalName.ToLower()) || pair.Key.EndsWith(":" + current.LocalName.ToLower()))
                {
                    string key = pair.Key.Replace(current.LocalName.ToLower(), string.Empty).TrimEnd(separator);
                    key = key.Replace(":" + current.LocalName.ToLower(), string.Empty).TrimEnd(separator);
                    AddStyle(key, current, styles, classNames, id, pair.Value, ref result);
                }

                if (!string.IsNullOrEmpty(classNames))
                {
                    string[] classes = classNames.Split(separator);

                    for (int i = 0; i < classes.Length; i++)
                    {
                        if (!pair.Key.EndsWith(":" + classes[i].ToLower()))
                        {
                            continue;
                        }

                        string key = pair.Key.Replace(":" + classes[i].ToLower(), string.Empty).TrimEnd(separator);
                        AddStyle(key, current, styles, classNames, id, pair.Value, ref result);
                    }
                }

                // The id is compared as written, without lowercasing, against keys that were
                // lowercased when grouped.
                if (!string.IsNullOrEmpty(id) && pair.Key.EndsWith(":" + id))
                {
                    string key = pair.Key.Replace(":" + id, string.Empty).TrimEnd(separator);
                    AddStyle(key, current, styles, classNames, id, pair.Value, ref result);
                }
            }

            // Moves one level up; the check at the top of the loop ends the walk at the root
            // element.
            current = current.ParentNode;
        }
    }

    /// <summary>
    /// Empty styles are ignored. A non-empty key is a prefix still to resolve, so it is replaced by
    /// a recursive CollectMatchingStyles on the same node with the group as the rule set, and that
    /// outcome is added under the empty key. A new empty-key entry stores the passed dictionary
    /// itself, while an existing entry gets a copy merged over it, so newer values win.
    /// </summary>
    private void AddStyle(string key, XmlNode node, Dictionary<string, Dictionary<string, string>> styles, string classNames, string id, Dictionary<string, string> style, ref Dictionary<string, Dictionary<string, string>> result)
    {
        if (style.Count == 0)
        {
            return;
        }

        if (key != "")
        {
            AddStyle("", node, styles, classNames, id, CollectMatchingStyles(node, styles, classNames, id), ref result);
            return;
        }

        if (result.ContainsKey(key))
        {
            Dictionary<string, string> copy = new Dictionary<string, string>(style);
            MergeInto(copy, result[key]);

            return;
        }

        result.Add(key, style);
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Builds inline declarations for one element in rising precedence: tag rule, then for each
    /// class '.cls' and 'tag.cls', then '#id' and 'tag#id', then the rules gathered by
    /// CollectMatchingStyles, each step overwriting earlier values. Example: with 'p' {color:red}
    /// and '.x' {color:blue}, &lt;p class='x'&gt; yields 'color:blue;'. Non-element nodes and
    /// elements with no matching rule give an empty string.
    /// </summary>
    public string ToCssText(XmlNode node)
    {
        if (node is XmlElement)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();

            XmlElement element = node as XmlElement;
            string tagName = element.LocalName.ToLower();

            if (ContainsKey(tagName))
            {
                MergeInto(base[tagName], properties);
            }

            string classNames = null;

            // The class attribute is matched case-insensitively, last one winning; the id below
            // uses GetAttribute, which matches the name 'id' exactly.
            foreach (XmlAttribute attribute in element.Attributes)
            {
                if (attribute.Name.ToLower() == "class")
                {
                    classNames = attribute.Value;
                }
            }

            if (classNames != null && classNames.Trim().Length > 0)
            {
                // Class names keep their case, matching the case NormalizeSelector keeps in stored
                // keys.
                string[] classes = classNames.Trim().Split(' ');

                foreach (string item in classes)
                {
                    string className = item.Trim();

                    if (className.Length > 0)
                    {
                        className = "." + className;

                        if (ContainsKey(className))
                        {
                            MergeInto(base[className], properties);
                        }

                        className = tagName + className;

                        if (ContainsKey(className))
                        {
                            MergeInto(base[className], properties);
                        }
                    }
                }
            }

            string id = element.GetAttribute("id");

            if (!string.IsNullOrEmpty(id))
            {
                id = id.Trim();

                if (id.Length > 0)
                {
                    string idSelector = "#" + id;

                    if (ContainsKey(idSelector))
                    {
                        MergeInto(base[idSelector], properties);
                    }

                    idSelector = tagName + idSelector;

                    if (ContainsKey(idSelector))
                    {
                        MergeInto(base[idSelector], properties);
                    }
                }
            }

            // classNames may still be null here, which CollectMatchingStyles treats like an empty
            // string.
            MergeInto(CollectMatchingStyles(node, this, classNames, id), properties);

            if (properties.Count <= 0)
            {
                return string.Empty;
            }

            StringBuilder builder = new StringBuilder();

            // Output has no spaces and ends with ';', in the dictionary's enumeration order.
            foreach (KeyValuePair<string, string> pair in properties)
            {
                builder.AppendFormat("{0}:{1};", pair.Key, pair.Value);
            }

            return builder.ToString();
        }

        return string.Empty;
    }

    #endregion
}

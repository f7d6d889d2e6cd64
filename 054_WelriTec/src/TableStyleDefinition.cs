/*
 * Holds a table style's base name, two flags, a shading object and two name lists that force
 * Contains on or off. It also holds a dictionary of conditional formats, supplied later through
 * SetConditionalFormats, which must be set before GetConditionalFormat is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class TableStyleDefinition
{
    private string baseStyleName;

    private bool firstOption;

    private bool secondOption;

    private oo shading;

    private string[] includedNames;

    private string[] excludedNames;

    private Dictionary<string, oq> conditionalFormats;

    public TableStyleDefinition(string baseStyleName, bool firstOption, bool secondOption, oo shading, string[] includedNames, string[] excludedNames)
    {
        this.baseStyleName = baseStyleName;
        this.firstOption = firstOption;
        this.secondOption = secondOption;
        this.shading = shading;
        this.includedNames = includedNames;
        this.excludedNames = excludedNames;
    }

    /// <summary>
    /// 获取样式的基础样式的名称
    /// </summary>
    [SpecialName]
    public string GetBaseStyleName()
    {
        return baseStyleName;
    }

    /// <summary>
    /// 获取列样式的填充样式
    /// </summary>
    [SpecialName]
    public oo GetShading()
    {
        return shading;
    }

    [SpecialName]
    public bool GetSecondOption()
    {
        return secondOption;
    }

    [SpecialName]
    public bool GetFirstOption()
    {
        return firstOption;
    }

    /// <summary>
    /// 根据名称获取表格局部格式
    /// </summary>
    /// <param name="name">格式名称</param>
    /// <returns>返回的情形有：如果该格式存在，则返回它；</returns>
    public oq GetConditionalFormat(string name)
    {
        oq result;
        if (conditionalFormats == null)
        {
            throw new InvalidOperationException("This style isn't used by document.");
        }
        // The name is upper-cased with invariant rules, so only keys stored in upper case can
        // match; a missing name yields the default of oq.
        conditionalFormats.TryGetValue(name.ToUpperInvariant(), out result);
        return result;
    }

    public void SetConditionalFormats(Dictionary<string, oq> formats)
    {
        if (formats == null)
        {
            throw new ArgumentNullException("value");
        }
        // The first call keeps the caller's dictionary instance itself, and later calls merge into
        // it.
        if (conditionalFormats == null)
        {
            conditionalFormats = formats;
            return;
        }
        foreach (oq format in formats.Values)
        {
            // Merged entries are keyed by format.ᜂ(), not by the incoming dictionary's keys, and
            // an existing key keeps its first format.
            if (!conditionalFormats.ContainsKey(format.ᜂ()))
            {
                conditionalFormats.Add(format.ᜂ(), format);
            }
        }
    }

    /// <summary>
    /// 获取一个值，指示表格是否包含样式设置
    /// </summary>
    public bool Contains(string name, os option)
    {
        // Exclusion is checked first, so a name in both lists gives false. Matching ignores case
        // by ordinal comparison, and shading.ᜀ decides names that are in neither list.
        if (excludedNames != null)
        {
            string[] array = excludedNames;
            foreach (string text in array)
            {
                if (string.Equals(text, name, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
        }
        if (includedNames != null)
        {
            string[] array = includedNames;
            foreach (string text in array)
            {
                if (string.Equals(text, name, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
        }
        return shading.ᜀ(name, option);
    }
}

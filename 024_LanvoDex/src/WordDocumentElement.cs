using System;
using System.Collections;

/// <summary>
/// Word 文档元素
/// </summary>
class WordDocumentElement : ElementBase
{
    /// <summary>
    /// Section 列表
    /// </summary>
    public ArrayList Sections
    {
        get { return sections; }
        set { sections = value; }
    }

    /// <summary> The word type of document. default value is NullValue </summary>
    public WordDocumentElement.WTypeValue WType
    {
        get { return wordType; }
        set { wordType = value; }
    }

    /// <summary>
    /// word 文档属性
    /// </summary>
    /// <returns></returns>
    public sprṀ[] GetProperties()
    {
        return new sprṀ[] { new sprṀ("", (Enum)WType) };
    }

    /// <summary>
    /// Get the section array.
    /// </summary>
    public spr᷏[] GetSections()
    {
        ArrayList al = new ArrayList();

        foreach (ParagraphWriter2 item in Sections)
        {
            al.Add(new spr᷏("", item));
        }

        return (spr᷏[])al.ToArray(typeof(spr᷏));
    }

    /// <summary>
    /// Get the section array.
    /// </summary>
    spr᷏[] ElementBase.ᜁ()
    {
        return GetSections();
    }

    /// <summary>
    /// Open
    /// </summary>
    /// <param name="node"></param>
    /// <param name="s"></param>
    internal void Open(ContentNode node, sprṮ s)
    {
    }

    /// <summary>
    /// This field is the storage of section property
    /// </summary>
    ArrayList sections = new ArrayList();

    #region Word 属性

    /// <summary>
    /// The value of the word type type
    /// </summary>
    internal enum WTypeValue
    {
        /// <summary>
        /// even
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("even")]
        Even = 0,

        /// <summary>
        /// odd
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("odd")]
        Odd = 1,

        /// <summary>
        /// first
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("first")]
        First = 2,

        /// <summary>
        /// null value
        /// </summary>
        [System.ComponentModel.DescriptionAttribute("null value")]
        NullValue = 3
    }

    /// <summary>
    /// This field is the storage of the word type type
    /// </summary>
    WTypeValue wordType = WTypeValue.NullValue;

    #endregion
}

using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System.Runtime;

/// <summary>
/// Character style that reports StyleType.CharacterStyle.
/// </summary>
internal class DocCharacterStyle : WelriTec.Documents.Style, IStyle
{
    internal DocCharacterStyle(WelriTec.Document doc) : base(doc) { }

    /// <summary>
    /// Creates a new instance of the <see cref="DocCharacterStyle"/> class and return the copy of the current character style.
    /// </summary>
    IStyle IStyle.Clone()
    {
        // Both Clone paths return the same CloneImpl copy.
        return (IStyle)this.CloneImpl();
    }

    public override IStyle Clone()
    {
        return (IStyle)CloneImpl();
    }
    /// <summary>
    /// Null when there is no base style or the base style is not a character style.
    /// </summary>
    public DocCharacterStyle GetBaseCharacterStyle()
    {
        return this.BaseStyle as DocCharacterStyle;
    }

    public override StyleType GetStyleType()
    {
        return StyleType.CharacterStyle;
    }
}

#region

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Tables;

#endregion

internal class TextStyle : Style, IStyle
{
    /// <summary>
    /// Gets the base style.
    /// </summary>
    public TextStyle GetBaseStyle()
    {
        // The cast yields null when there is no base style or when the base style is not a
        // TextStyle.
        return BaseStyle as TextStyle;
    }

    /// <summary>
    /// Gets the  style type.
    /// </summary>
    public override StyleType GetStyleType()
    {
        // Character styles always report CharacterStyle, whatever their base style.
        return StyleType.CharacterStyle;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextStyle"/> class.
    /// </summary>
    internal TextStyle(Document doc)
        : base(doc)
    {
    }

    /// <summary>
    /// Clones the instance of <see cref="TextStyle"/>.
    /// </summary>
    /// <returns>Interface of style cloned.</returns>
    public override IStyle Clone()
    {
        // The cast assumes CloneImpl returns an object implementing IStyle; otherwise it throws
        // InvalidCastException.
        return (IStyle) CloneImpl();
    }

    #region IStyle Members

    IStyle IStyle.Clone()
    {
        return Clone();
    }

    #endregion
}

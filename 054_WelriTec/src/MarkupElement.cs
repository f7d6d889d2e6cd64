using WelriTec.Documents.Converters.BinaryDoc.Markup;
using WelriTec.Documents.Markup;
using System;

/// <summary>
/// Represents a markup element with its level, name, prefix and URI.
/// </summary>
internal class MarkupElement
{
    private readonly MarkupChildren children = new MarkupChildren();

    #region Fields
    private readonly Sdtt sdtt;

    private readonly string name;

    private readonly string prefix;

    private readonly string uri;
    #endregion

    #region Constructor(s)
    /// <summary>
    /// Initializes a new instance of the MarkupElement class.
    /// </summary>
    /// <param name="sdtt"></param>
    /// <param name="name"></param>
    /// <param name="prefix"></param>
    /// <param name="uri"></param>
    internal MarkupElement(Sdtt sdtt, string name, string prefix, string uri)
    {
        this.sdtt = sdtt;
        this.name = name;
        this.prefix = prefix;
        this.uri = uri;
    }
    #endregion

    #region Public Properties
    /// <summary>
    /// Gets the markup level.
    /// </summary>
    internal MarkupLevel Level()
    {
        return ToMarkupLevel(sdtt);
    }

    /// <summary>
    /// Gets the name.
    /// </summary>
    internal string Name()
    {
        return name;
    }

    /// <summary>
    /// Gets the prefix, or an empty string if it has no text.
    /// </summary>
    internal string Prefix()
    {
        return DataUtilities.HasText(prefix) ? prefix : string.Empty;
    }

    /// <summary>
    /// Gets the URI.
    /// </summary>
    internal string Uri()
    {
        return uri;
    }

    /// <summary>
    /// Gets the child collection.
    /// </summary>
    internal MarkupChildren Children()
    {
        return children;
    }
    #endregion

    #region Private Functions
    /// <summary>
    /// Converts the Sdtt to the MarkupLevel
    /// </summary>
    /// <param name="sdtt"></param>
    /// <returns></returns>
    internal static MarkupLevel ToMarkupLevel(Sdtt sdtt)
    {
        MarkupLevel result = default(MarkupLevel);

        switch (sdtt)
        {
            case Sdtt.SdttRegular:
                result = MarkupLevel.Inline;
                break;

            case Sdtt.SdttPara:
                result = MarkupLevel.Block;
                break;

            case Sdtt.SdttRow:
                result = MarkupLevel.Row;
                break;
            case Sdtt.SdttCell:
                result = MarkupLevel.Cell;
                break;
            default:
                throw new InvalidOperationException("SdtRange: Unexpected Sdtt value");
        }

        return result;
    }

    /// <summary>
    /// Converts the MarkupLevel to the Sdtt
    /// </summary>
    /// <param name="markupLevel"></param>
    /// <returns></returns>
    internal static Sdtt ToSdtt(MarkupLevel markupLevel)
    {
        Sdtt result = default(Sdtt);

        switch (markupLevel)
        {
            case MarkupLevel.Inline:
                result = Sdtt.SdttRegular;
                break;

            case MarkupLevel.Block:
                result = Sdtt.SdttPara;
                break;

            case MarkupLevel.Row:
                result = Sdtt.SdttRow;
                break;
            case MarkupLevel.Cell:
                result = Sdtt.SdttCell;
                break;
            default:
                throw new InvalidOperationException("SdtRange: Unexpected MarkupLevel value");
        }

        return result;
    }
    #endregion

}

/// <summary>
/// Holds the formatting for a piece of text content: an optional character format, a paragraph
/// format, a padding value and a text orientation. The constructor creates the paragraph format and
/// sets padding to zero, while CharFormat starts null. ResolveCharacterFormat builds the character
/// format for a run from the run's own format and this object's format.
/// </summary>
internal class FormattedText : ContentElement
{
    private double padding;

    private WelriTec.Formatting.CharacterFormat? charFormat;

    private WelriTec.Formatting.ParagraphFormat paraFormat;

    private WelriTec.Fields.Shape.TextOrientation orientation;

    internal FormattedText()
    {
        paraFormat = new WelriTec.Formatting.ParagraphFormat();
        padding = 0.0;
    }

    /// <summary>
    /// The result is never null. With both formats present, the clone of the run's format is passed
    /// to dcn on this object's format. With only one present, a clone of that one is returned. With
    /// neither, or with a null run, a new default CharacterFormat is returned.
    /// </summary>
    internal WelriTec.Formatting.CharacterFormat ResolveCharacterFormat(FormattedTextRun? run)
    {
        WelriTec.Formatting.CharacterFormat? format = null;
        if (run != null && run.CharFormat != null)
        {
            format = (WelriTec.Formatting.CharacterFormat)run.CharFormat.Clone();
        }
        if (charFormat != null)
        {
            if (format != null)
            {
                charFormat.dcn(format);
            }
            else
            {
                format = (WelriTec.Formatting.CharacterFormat)charFormat.Clone();
            }
        }
        if (format == null)
        {
            format = new WelriTec.Formatting.CharacterFormat();
        }
        return format;
    }

    internal WelriTec.Formatting.CharacterFormat? CharFormat
    {
        get
        {
            return charFormat;
        }
        set
        {
            charFormat = value;
        }
    }

    internal WelriTec.Formatting.ParagraphFormat ParaFormat
    {
        get
        {
            return paraFormat;
        }
        set
        {
            paraFormat = value;
        }
    }

    internal double Padding
    {
        get
        {
            return padding;
        }
        set
        {
            padding = value;
        }
    }

    internal WelriTec.Fields.Shape.TextOrientation Orientation
    {
        get
        {
            return orientation;
        }
        set
        {
            orientation = value;
        }
    }
}

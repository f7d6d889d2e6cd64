/*
 * Holds plain data. LabeledItem pairs a title with a caption, and RangeItem extends it with a
 * source SectionFormat, line style, formatting and layout settings, start and end RangeMarker
 * values, and an enabled flag. Each member is a getter or setter over a single field with no
 * checks, so callers read and replace values directly.
 */
using System.Xml;

using System.Linq.Expressions;



using System.Xml;

using System.Linq.Expressions;

using System.Xml;
using System.Security.Cryptography;

internal class LabeledItem
{
    private string title;

    private string caption;

    [System.Runtime.CompilerServices.SpecialName]
    internal string Title()
    {
        return title;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetTitle(string value)
    {
        title = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal string Caption()
    {
        return caption;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetCaption(string value)
    {
        caption = value;
    }
}

internal class RangeItem : LabeledItem
{
    private SectionFormat source;

    private LineStyleSettings options;

    private FormattingSettings formatting;

    private LayoutSettings2 layout;

    /// <summary>
    /// Start and end markers stay null until their setters are called.
    /// </summary>
    private RangeMarker start;

    private RangeMarker end;

    private bool isEnabled;

    /// <summary>
    /// Creates fresh settings objects so that Options(), Layout() and Formatting() are not null
    /// until a setter replaces them; source, start and end stay null and isEnabled starts as false.
    /// </summary>
    internal RangeItem()
    { options = new LineStyleSettings(); layout = new LayoutSettings2(); formatting = new FormattingSettings(); isEnabled = false; }

    [System.Runtime.CompilerServices.SpecialName]
    internal SectionFormat Source()
    {
        return source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSource(SectionFormat value)
    {
        source = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LineStyleSettings Options()
    {
        return options;
    }

    /// <summary>
    /// Replaces the settings object itself rather than copying into it; passing null makes
    /// Options() return null.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOptions(LineStyleSettings value)
    {
        options = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal LayoutSettings2 Layout()
    {
        return layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetLayout(LayoutSettings2 value)
    {
        layout = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal FormattingSettings Formatting()
    {
        return formatting;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFormatting(FormattingSettings value)
    {
        formatting = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RangeMarker Start()
    {
        return start;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStart(RangeMarker value)
    {
        start = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RangeMarker End()
    {
        return end;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEnd(RangeMarker value)
    {
        end = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsEnabled()
    {
        return isEnabled;
    }

    /// <summary>
    /// The flag is stored as given; nothing else in these classes reads it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }
}

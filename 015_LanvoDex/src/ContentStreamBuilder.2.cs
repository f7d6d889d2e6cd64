/*
 * Builds text in a StringBuilder through chained calls: every public Append-style method writes to
 * the one buffer and returns the same builder, and GetText or ToString reads the result out.
 * Numbers go through the culture field, set once in the constructor, in AppendFormat and
 * AppendNumber, while Append writes text unchanged. The scopes stack holds names pushed by
 * AppendStroke and AppendFill, which EndScope then reads back, so EndScope needs one of those
 * called first. AppendKeyValue and AppendMatrix call EnsureSeparator(true) before writing so their
 * values do not run into earlier text.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using LanvoDex.Actions;

internal class ContentStreamBuilder
{
    /// <summary>
    /// Output buffer; the StringBuilder constructor keeps the caller's instance, so appends also
    /// show up in that object.
    /// </summary>
    private StringBuilder builder;
    /// <summary>
    /// Names pushed by PushScope; WriteScopeEnd reads the top with Peek and leaves it in place.
    /// </summary>
    private Stack<string> scopes;
    /// <summary>
    /// Passed to every formatted number, so output does not depend on the thread's current culture.
    /// </summary>
    private CultureInfo culture;

    public ContentStreamBuilder(StringBuilder target)
    {
        culture = new CultureInfo(PdfNamedAction.b("、、ࠜࠟࠎ࠙           ਌ณ਍඗࿶࿹࿲࿸࿲༑ఄ෬෮෭෪෩෮෥෤෡ଲଷ୳୶୵୲୷ୱ୳อฯษฬีณืํัฯอี࿕༘࿔ཬ࿐྿࿬࿟࿖ྲྀཾ࿐྿࿬࿟࿖ྲྀཾ࿒࿜࿒࿙࿜࿟࿝࿞࿝࿚࿔࿗࿘࿔࿚࿜࿑࿘࿟࿝࿞࿝࿚࿔࿗࿘࿔࿚࿜࿑࿘࿟࿝࿚࿔࿝࿚࿔࿑࿙࿘࿚࿖࿕ྲྀཾ࿐྿࿬࿟࿖ྲྀཾ࿒࿜࿒࿙࿜࿟࿝࿞࿝࿚࿔࿗࿘࿔࿚࿜࿑࿘࿟࿝࿚࿔࿝࿚࿔࿑࿙࿘࿚࿖࿕ྲྀཾ࿐྿࿬࿟࿗࿘࿚࿜࿕ྲྀཾ࿐྿࿬࿟࿜࿝࿘࿗࿖࿗࿘࿚࿜࿕ྲྀཾ࿐྿࿬࿟࿐࿕࿜࿘࿜࿕࿙࿘ྲྀཾ࿐྿࿬࿟࿐࿕࿜࿘࿜࿕࿙࿘࿟࿜ྲྀཾ࿐࿘࿟࿙࿘࿕࿘࿟࿘ྲྀཾ࿐ྲྀྂ࿘࿕࿖ྲྀཾ࿐ྲྀྂࡼòཨྲྂྺཫࢰࡼༀὼ࿾ྲཾ࿐िྴྕྃྦ↽࿙࿜ྲཾ࿐ྲྂྕྡྞྀྪྲཾ࿐ྲྂྕྡྞྀྪྭྎྪྲྲཾ࿐ྲྂྕྡྞྀྪྭྎྪࢻँྂྼît࿐྿ྱࢼἽռ຀ཱྀྎྺྱྕྲࢰἽ࿗࿟࿖ེྲྀཾ࿑࿙࿐ྲྀྱྟࢼḺ藑֑ྺྱྕྲҾ࿃ྺ࿙࿀࿖ྲྀཾ࿐ྲྀྀཾ࿐࿑࿘࿟࿝࿚࿔࿗࿘࿔࿚࿜࿑࿘࿟࿝࿚࿔࿝࿚࿔࿑࿙࿘࿚࿖ྲྀཾ࿐ྲྀྀཾ࿐࿑࿘࿟࿝࿚࿔࿗࿘࿔࿚࿜࿑࿘࿟࿝࿚࿔࿝࿚࿔࿑࿙࿘࿚࿖ྲྀཾ࿝࿚࿔࿑࿙࿘࿚࿖࿙࿟࿒࿘࿑࿕࿘࿚࿖ྲྀཾ࿙࿚࿔࿗࿙࿘࿘࿚࿔࿑࿐࿘࿟࿜࿚࿘࿗࿘࿚࿜࿕ྲྀཾ࿟࿝࿙࿜࿔࿚࿘࿚࿔࿑࿐࿘࿟࿜࿚࿘࿗࿘࿚࿜࿕ྲྀཾ࿀࿗࿘࿚࿜࿕࿜࿗࿜࿼ྲྀཾ࿟࿝࿔࿚࿑࿙࿘࿚࿖࿜ྲྀཾ࿀࿗࿘࿚࿜࿕࿑࿜࿗࿆࿑࿙࿘࿚࿖ྲྀཾ࿑࿜࿗࿆࿑࿙࿘࿚࿖࿘࿜࿑࿙࿘࿚࿖࿒࿞࿝࿚࿔࿗࿘࿔࿚࿜࿑࿘࿟࿝࿚࿔࿟࿝࿘࿗࿘࿚࿠࿖ྲྀཾ࿟࿝࿖࿘࿔࿚࿜ྲྀཾ࿀࿜࿚࿔ྲྀཾ࿀ྲྂࢺྰྭྍྱྕྲྱྟྲྀཾ࿀ྲྂࢺँྂྼྱྟྲྱྟྲྀཾ࿀ྲྂࢺྱྕྲྪྱྕྲྱྟྲྀཾ࿀ྲྂࢺྱྕྲྪྱྕྲྪྱྕྲྱྟྲྀཾ࿀ྲྂࢺँྂྼྪྱྕྲྪྱྕྲྪྱྕྲྱྟྲྀཾ࿀ྲྂࢺྱྕྲྀྰྪྱྕྲྪྱྕྲྪྱྕྲྱྟྲྀཾ", 15));
        builder = target;
        scopes = new Stack<string>();
    }

    public ContentStreamBuilder(string text) : this(new StringBuilder(text))
    {
    }

    public ContentStreamBuilder() : this(new StringBuilder())
    {
    }

    public ContentStreamBuilder Append(string text)
    {
        builder.Append(text);
        return this;
    }

    public ContentStreamBuilder AppendFormat(string format, params object[] args)
    {
        builder.AppendFormat(culture, format, args);
        return this;
    }

    public ContentStreamBuilder AppendNumber(float value)
    {
        builder.Append(value.ToString(culture));
        return this;
    }

    public ContentStreamBuilder AppendEscaped(string text)
    {
        int key = 13;
        Append(text.Replace(PdfNamedAction.b("  ¾¼¾¼", key), PdfNamedAction.b("  ‾‼‾‼", key)));
        return this;
    }

    public ContentStreamBuilder AppendLineBreak()
    {
        Append(PdfNamedAction.b(">", 0));
        return this;
    }

    public ContentStreamBuilder AppendIndent(int count)
    {
        // A count of zero or less appends nothing.
        for (int index = 0; index < count; index++)
        {
            Append(PdfNamedAction.b("Г", 9));
        }

        return this;
    }

    public ContentStreamBuilder AppendSpace()
    {
        Append(PdfNamedAction.b("^", 18));
        return this;
    }

    public ContentStreamBuilder EnsureSeparator(bool onlyIfMissing)
    {
        // With onlyIfMissing true, a separator is added only after non-whitespace: "abc" gets one
        // and "abc " does not. An empty buffer also gets one, since EndsWithWhitespace returns
        // false there.
        if (onlyIfMissing)
        {
            if (!EndsWithWhitespace())
            {
                AppendSpace();
            }
        }
        else
        {
            AppendSpace();
        }

        return this;
    }

    [System.Runtime.CompilerServices.SpecialName]
    private bool EndsWithWhitespace()
    {
        // Guards the indexer below, which would throw on index Length - 1 = -1.
        if (builder.Length == 0)
        {
            return false;
        }

        return char.IsWhiteSpace(builder[builder.Length - 1]);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetText()
    {
        return builder.ToString();
    }

    public ContentStreamBuilder AppendKeyValue(string key, float value)
    {
        EnsureSeparator(true);
        AppendFormat(PdfNamedAction.b("¶µ¼»", 6), new object[] { key, value });
        return this;
    }

    public ContentStreamBuilder AppendMatrix(TransformMatrix matrix)
    {
        EnsureSeparator(true);
        // Passes the six matrix components to the format in this order.
        AppendFormat(PdfNamedAction.b("", 0), new object[] {
            matrix.ᜐ(),
            matrix.qqb(),
            matrix.qqc(),
            matrix.ᜌ(),
            matrix.ᜊ(),
            matrix.ᜍ()
        });
        return this;
    }

    public ContentStreamBuilder AppendColor(Color2 color)
    {
        // Each of the three color channel values is passed through sprᴕ.FormatIntPatternEighteen
        // first.
        AppendFormat(PdfNamedAction.b(">?????>?????>", 15), new object[] {
            sprᴕ.FormatIntPatternEighteen(color.ᜃ()),
            sprᴕ.FormatIntPatternEighteen(color.ᜆ()),
            sprᴕ.FormatIntPatternEighteen(color.ᜄ())
        });
        return this;
    }

    public ContentStreamBuilder AppendMarker()
    {
        Append(PdfNamedAction.b("Z?", 15));
        return this;
    }

    public ContentStreamBuilder EndScope()
    {
        WriteScopeEnd();
        return this;
    }

    private void PushScope(string name)
    {
        scopes.Push(name);
        AppendFormat(PdfNamedAction.b("έήζ", 13), new object[] { name });
    }

    private void WriteScopeEnd()
    {
        // Peek throws InvalidOperationException on an empty stack, so EndScope before any
        // AppendStroke or AppendFill fails. The name is not popped, so repeated EndScope calls
        // write the same name.
        string name = scopes.Peek();
        AppendFormat(PdfNamedAction.b("ɤɧɠɣɼʿʘʕ˯˞˫˲˶", 19), new object[] { name });
    }

    public ContentStreamBuilder AppendStroke()
    {
        PushScope(PdfNamedAction.b("ҽӿҼӻ", 6));
        return this;
    }

    public ContentStreamBuilder AppendFill()
    {
        PushScope(PdfNamedAction.b("ԎԹԉԿԎԻ", 7));
        return this;
    }

    public ContentScope BeginScopedGroup()
    {
        // Returns what ᜁ yields on a new ContentScope bound to this builder.
        return new ContentScope(this).ᜁ();
    }

    public ContentStreamBuilder AppendMoveTo(PointF point)
    {
        AppendFormat(PdfNamedAction.b("ˬ˭ˮˌˬˏ", 6), new object[] { point.X, point.Y });
        return this;
    }

    public ContentStreamBuilder AppendLineTo(PointF point)
    {
        AppendFormat(PdfNamedAction.b("˨˩˪ː˨˳", 3), new object[] { point.X, point.Y });
        return this;
    }

    public ContentStreamBuilder AppendCurve(PointF start, PointF control1, PointF control2, PointF end, bool isContinued)
    {
        // When the curve continues an open path, start is ignored; otherwise a move-to start is
        // written first, then the control points and end.
        if (!isContinued)
        {
            AppendMoveTo(start);
        }

        AppendFormat(PdfNamedAction.b("", 16), new object[] { control1.X, control1.Y, control2.X, control2.Y, end.X, end.Y });
        return this;
    }

    public override string ToString()
    {
        return GetText();
    }
}

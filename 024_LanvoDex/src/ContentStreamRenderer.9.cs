/*
 * Renders form field appearances by building a small content stream as text and drawing it with a
 * nested ContentStreamRenderer. The nested renderer shares this renderer's graphics, its page, and
 * a resource bag from CollectDestinations. DrawAppearance draws an unwrapped value: it uses
 * ParseDefaultAppearance to get a font name and size from an appearance string, then shifts the
 * start point for alignment. DrawMultilineText builds border and colour operands from a style
 * string and the field, then wraps the words to the field width. Both wrap the nested render in
 * Canvas().Save and Restore, so their transform changes stay local, and both dispose the nested
 * renderer afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General;
using Encoding = System.Text.Encoding;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
    /// <summary>
    /// Draws nothing when page is null or when the document catalog from page.zvj() lacks the
    /// checked entry.
    /// </summary>
    private void DrawAppearance(PdfDictionary field, RectangleF bounds)
    {
        if (page == null)
        {
            return;
        }
        if (!page.zvj().Document.Catalog.ContainsKey2(PdfNamedAction.b("", 14)))
        {
            return;
        }

        PropertyBag2 resources = CollectDestinations();
        // value stays empty unless the entry is a PdfString or an IndirectReference; the
        // ContainsKey2 block repeats the lookup but accepts a reference only when its inner object
        // is a PdfString.
        string value = string.Empty;
        if (field.kiu(PdfNamedAction.b("", 14)) is PdfString)
        {
            value = (field.kiu(PdfNamedAction.b("", 14)) as PdfString).mqm();
        }
        if (field.kiu(PdfNamedAction.b("", 14)) is IndirectReference)
        {
            value = ((field.kiu(PdfNamedAction.b("", 14)) as IndirectReference).GetInnerObject() as PdfString).mqm();
        }
        if (field.ContainsKey2(PdfNamedAction.b("", 14)))
        {
            if (field.kiu(PdfNamedAction.b("", 14)) is PdfString)
            {
                value = (field.kiu(PdfNamedAction.b("", 14)) as PdfString).mqm();
            }
            if (field.kiu(PdfNamedAction.b("", 14)) is IndirectReference
                && (field.kiu(PdfNamedAction.b("", 14)) as IndirectReference).GetInnerObject() is PdfString)
            {
                value = ((field.kiu(PdfNamedAction.b("", 14)) as IndirectReference).GetInnerObject() as PdfString).mqm();
            }
        }

        FormFieldFTType fieldType = FormFieldFTType.None;
        string content = string.Empty;
        float offsetX = 0f;
        float offsetY = 0f;
        string appearance = (field.kiu(PdfNamedAction.b("", 14)) as PdfString).mqm();
        // fontParts[0] is the font name with its leading '/' and fontParts[1] is the size; both
        // are used again further down.
        string[] fontParts = ParseDefaultAppearance(appearance);
        float textHeight = 0f;
        // A failed parse leaves textHeight at 0, so the value is placed as if it had no height.
        float.TryParse(fontParts[1], out textHeight);
        // Vertical centring: for a field 20 units tall and a size of 12, offsetY = (20 - 12) / 2 +
        // 1 = 5.
        offsetY = (bounds.Height - textHeight) / 2f + 1f;

        // There are two layouts. When the entry is a PdfName whose aeee() equals the compared
        // name, the content gets an extra leading segment and starts at offsetX + 1. In every
        // other case the field type becomes Tx and the content starts at offsetX. Because offsetX
        // is 0, the two x offsets are 1 and 0.
        if (field.kiu(PdfNamedAction.b("", 14)) is PdfName
            && (field.kiu(PdfNamedAction.b("", 14)) as PdfName).aeee() == PdfNamedAction.b("", 14))
        {
            content = PdfNamedAction.b("", 14);
            content = string.Concat(new object[] { content, PdfNamedAction.b("", 14), bounds.Width, PdfNamedAction.b("", 14), bounds.Height, PdfNamedAction.b("", 14) });
            content = content + PdfNamedAction.b("", 14) + appearance;
            content = string.Concat(new object[] { content, PdfNamedAction.b("", 14), offsetX + 1f, PdfNamedAction.b("", 14), offsetY, PdfNamedAction.b("", 14) });
            content = content + PdfNamedAction.b("", 14) + value + PdfNamedAction.b("", 14);
        }
        else
        {
            fieldType = FormFieldFTType.Tx;
            content = string.Concat(new object[] { PdfNamedAction.b("", 14), bounds.Width, PdfNamedAction.b("", 14), bounds.Height, PdfNamedAction.b("", 14) });
            content = content + PdfNamedAction.b("", 14) + appearance;
            content = string.Concat(new object[] { content, PdfNamedAction.b("", 14), offsetX, PdfNamedAction.b("", 14), offsetY, PdfNamedAction.b("", 14) });
            content = content + PdfNamedAction.b("", 14) + value + PdfNamedAction.b("", 14);
        }

        // A non-empty font name is added to the resource bag under itself, so the nested renderer
        // can resolve it by that name.
        string fontName = fontParts[0].TrimStart('/');
        float fontSize = 0f;
        float.TryParse(fontParts[1], out fontSize);
        if (!string.IsNullOrEmpty(fontName))
        {
            resources.Add(fontName, fontName);
        }

        float x = bounds.X;
        // Alignment applies only when one of the two checked entries exists; an entry that is not
        // a PdfNumber counts as 0, which keeps x at bounds.X.
        if (field.ContainsKey2(PdfNamedAction.b("", 14)) || field.ContainsKey2(PdfNamedAction.b("", 14)))
        {
            if (field.kiu(PdfNamedAction.b("", 14)) is PdfNumber)
            {
                (field.kiu(PdfNamedAction.b("", 14)) as PdfNumber).aeds();
            }
            int alignment;
            if (field.kiu(PdfNamedAction.b("", 14)) is PdfNumber)
            {
                alignment = (field.kiu(PdfNamedAction.b("", 14)) as PdfNumber).aeds();
            }
            else
            {
                alignment = 0;
            }
            SizeF textSize = new SizeF(0f, 0f);
            // The text is measured only when the font name is set and the size is positive;
            // otherwise the width stays 0 and centring shifts x by half the field width.
            if (!string.IsNullOrEmpty(fontName) && fontSize > 0f)
            {
                Font font = new Font(fontName, fontSize);
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                // GenericTypographic drops the GDI+ layout padding, and MeasureTrailingSpaces
                // counts trailing spaces, so the width reflects the string as drawn.
                format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
                textSize = Canvas().MeasureString(value, font, PointF.Empty, format);
            }
            // Example: with a field width of 100 and a measured width of 40, alignment 1 adds 30
            // and alignment 2 adds 60; any other value leaves x unchanged.
            if (alignment == 1)
            {
                x += (bounds.Width - textSize.Width) / 2f;
            }
            else if (alignment == 2)
            {
                x += bounds.Width - textSize.Width;
            }
        }

        // The saved state is restored after the nested render, which undoes both the one-unit
        // nudge and the translation below.
        GraphicsState state = Canvas().Save();
        if (IsInverted)
        {
            Canvas().TranslateTransform(-1f, 0f);
        }
        else
        {
            Canvas().TranslateTransform(0f, -1f);
        }
        // Elements[3] is the matrix's vertical scale. When it is negative the y axis is flipped
        // and the offset uses |bounds.Y|; otherwise it uses -bounds.Y. In both cases x carries the
        // alignment shift.
        if (Canvas().Transform.Elements[3] < 0f)
        {
            Canvas().Transform = TransformHelper.nqr(new Matrix(1f, 0f, 0f, 1f, x, Math.Abs(bounds.Y)), Canvas().Transform);
        }
        else
        {
            Canvas().Transform = TransformHelper.nqr(new Matrix(1f, 0f, 0f, 1f, x, -bounds.Y), Canvas().Transform);
        }

        // The generated text is encoded with Encoding.Default and parsed into operations. A child
        // renderer that shares the graphics, page and resource bag then draws it, receiving
        // fieldType (None or Tx) before Render.
        ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(content));
        ContentStreamRenderer renderer = new ContentStreamRenderer(parser.ParseOperations(), resources, graphics, page, false, resources);
        renderer.FieldType(fieldType);
        renderer.Render();
        // The child's bounding box is cleared after rendering, and the canvas state is restored
        // before the child is disposed.
        renderer.BoundingBox(RectangleF.Empty);
        Canvas().Restore(state);
        renderer.Dispose();
    }

    /// <summary>
    /// Draws a bordered, word-wrapped field. Colour and font come from a semicolon-separated style
    /// string; the name, text, border width and border colour come from field entries.
    /// </summary>
    private void DrawMultilineText(PdfDictionary field, RectangleF bounds)
    {
        string content = string.Empty;
        string styleString = (field.kiu(PdfNamedAction.b("", 11)) as PdfString).mqm();
        Dictionary<string, string> styles = new Dictionary<string, string>();
        // Each entry is split on ':' into a name and a value. Every entry needs a ':' and names
        // must be distinct, because Dictionary.Add throws on a repeated name.
        foreach (string entry in styleString.Split(';'))
        {
            styles.Add(entry.Split(':')[0], entry.Split(':')[1]);
        }

        string name = (field.kiu(PdfNamedAction.b("", 11)) as PdfString).mqm().ToUpper();
        string text = (field.kiu(PdfNamedAction.b("", 11)) as PdfString).mqm();
        PdfNumber number = field.kiu(PdfNamedAction.b("", 11)) as PdfNumber;
        // The border width defaults to 1 and otherwise comes from the third element of the border
        // array.
        float borderWidth = 1f;
        if (field.ContainsKey2(PdfNamedAction.b("", 11)) && field.kiu(PdfNamedAction.b("", 11)) is PdfArray)
        {
            PdfArray border = field.kiu(PdfNamedAction.b("", 11)) as PdfArray;
            borderWidth = (border.apoh(2) as PdfNumber).aedt();
        }

        // first and second hold the same PdfNumber and are nested in container, which is added to
        // the resource bag below.
        PdfDictionary first = new PdfDictionary();
        PdfDictionary second = new PdfDictionary();
        PdfDictionary container = new PdfDictionary();
        first.SetValue(PdfNamedAction.b("", 11), number);
        second.SetValue(PdfNamedAction.b("", 11), number);
        container.SetValue(PdfNamedAction.b("", 11), first);
        container.SetValue(PdfNamedAction.b("", 11), second);

        string color = styles[PdfNamedAction.b("", 11)].ToString();
        string colorComponents = string.Empty;
        // Hex conversion: "#FF8000" becomes 255, 128 and 0, each followed by the separator. The
        // loop runs only while the remaining length is even and non-zero, so an odd-length value
        // such as "#FFF" gives no components; a value without '#' adds none either.
        if (color[0] == '#')
        {
            color = color.Substring(1);
            while (color.Length > 0 && color.Length % 2 == 0)
            {
                colorComponents = string.Concat(colorComponents, Convert.ToInt32(color.Substring(0, 2), 16), PdfNamedAction.b("", 11));
                color = color.Substring(2);
            }
        }

        PropertyBag2 resources = CollectDestinations();
        resources.Add(PdfNamedAction.b("", 11), container);
        // The font spec is the style value up to the searched marker. Its second and third
        // space-separated tokens are the font name and size; the first token is skipped.
        int index = styles[PdfNamedAction.b("", 11)].ToString().IndexOf(PdfNamedAction.b("", 11));
        string fontSpec = styles[PdfNamedAction.b("", 11)].ToString().Substring(0, index);
        string fontName = fontSpec.Split(' ')[1];
        float fontSize = 0f;
        float.TryParse(fontSpec.Split(' ')[2], out fontSize);
        if (!string.IsNullOrEmpty(fontName))
        {
            resources.Add(fontName, fontName);
        }

        string borderColor = string.Empty;
        PdfArray colorArray;
        if (field.kiu(PdfNamedAction.b("", 11)) is IndirectReference)
        {
            colorArray = (field.kiu(PdfNamedAction.b("", 11)) as IndirectReference).GetInnerObject() as PdfArray;
        }
        else if (field.kiu(PdfNamedAction.b("", 11)) is PdfArray)
        {
            colorArray = field.kiu(PdfNamedAction.b("", 11)) as PdfArray;
        }
        else
        {
            colorArray = new PdfArray();
        }
        // The border colour is the first three numbers of the array, read directly or through a
        // reference; an empty array gives the fixed fallback string.
        if (colorArray.apoi() != 0)
        {
            borderColor = string.Concat(new object[] { (colorArray.apoh(0) as PdfNumber).aedt(), PdfNamedAction.b("", 11), (colorArray.apoh(1) as PdfNumber).aedt(), PdfNamedAction.b("", 11), (colorArray.apoh(2) as PdfNumber).aedt() });
        }
        else
        {
            borderColor = PdfNamedAction.b("", 11);
        }

        content = string.Concat(new object[] { PdfNamedAction.b("", 11), name, PdfNamedAction.b("", 11), borderWidth, PdfNamedAction.b("", 11) });
        content = string.Concat(new object[] { content, bounds.X, PdfNamedAction.b("", 11), bounds.Y, PdfNamedAction.b("", 11), bounds.Width, PdfNamedAction.b("", 11), bounds.Height, PdfNamedAction.b("", 11) });
        content = content + PdfNamedAction.b("", 11) + borderColor + PdfNamedAction.b("", 11);
        // The inner rectangle is inset by half the border: bounds (10, 20, 100, 30) with width 2
        // give (11, 21, 98, 28). The text then starts at X + 2 and Y + Height - fontSize, for
        // example 20 + 30 - 12 = 38.
        content = string.Concat(new object[] { content, bounds.X + borderWidth / 2f, PdfNamedAction.b("", 11), bounds.Y + borderWidth / 2f, PdfNamedAction.b("", 11), bounds.Width - borderWidth, PdfNamedAction.b("", 11), bounds.Height - borderWidth, PdfNamedAction.b("", 11) });
        content = string.Concat(new object[] { content, PdfNamedAction.b("", 11), colorComponents, PdfNamedAction.b("", 11), bounds.X + 2f, PdfNamedAction.b("", 11), bounds.Y + bounds.Height - fontSize, PdfNamedAction.b("", 11) });
        content = string.Concat(new object[] { content, fontName, PdfNamedAction.b("", 11), fontSize, PdfNamedAction.b("", 11) });

        // Wrapping: each word is appended to line with a separator, and line is measured with the
        // same typographic format. When it is wider than bounds.Width, the earlier words held in
        // fittedText are emitted with -size.Height as the line step, and line restarts with the
        // word that overflowed.
        string[] words = text.Split(' ');
        string line = string.Empty;
        string fittedText = string.Empty;
        SizeF size = new SizeF(0f, 0f);
        Font font = new Font(fontName, fontSize);
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            line = line + word + PdfNamedAction.b("", 11);
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            size = Canvas().MeasureString(line, font, PointF.Empty, format);
            if (size.Width > bounds.Width)
            {
                content = string.Concat(new object[] { content, PdfNamedAction.b("", 11), fittedText, PdfNamedAction.b("", 11), -size.Height, PdfNamedAction.b("", 11) });
                line = word;
                fittedText = string.Empty;
            }
            fittedText = fittedText + word + PdfNamedAction.b("", 11);
        }
        // Whatever remains in line is emitted with its last character removed.
        content = content + PdfNamedAction.b("", 11) + line.Substring(0, line.Length - 1) + PdfNamedAction.b("", 11);

        // The same save, parse, render and restore sequence as DrawAppearance, but without calling
        // FieldType.
        GraphicsState state = Canvas().Save();
        ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(content));
        ContentStreamRenderer renderer = new ContentStreamRenderer(parser.ParseOperations(), resources, graphics, page, false, resources);
        renderer.Render();
        renderer.BoundingBox(RectangleF.Empty);
        Canvas().Restore(state);
        renderer.Dispose();
    }

    /// <summary>
    /// Keeps the text before the first occurrence of the marker, cuts it from the last '/' onward,
    /// and splits it on spaces. For example, a prefix "abc /F1 12" gives ["/F1", "12"]. With no
    /// '/', start is 0 and the whole prefix is split.
    /// </summary>
    private string[] ParseDefaultAppearance(string appearance)
    {
        string fontPart = appearance.Substring(0, appearance.IndexOf(PdfNamedAction.b("", 6)));
        int start = fontPart.LastIndexOf('/');
        if (start == -1)
        {
            start = 0;
        }
        fontPart = fontPart.Substring(start, fontPart.Length - start);
        return fontPart.Split(' ');
    }
}

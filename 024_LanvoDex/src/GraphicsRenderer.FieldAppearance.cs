/*
 * Draws form fields by writing a small content stream as text, parsing it, and rendering it with a
 * nested GraphicsRenderer that shares this renderer's graphics object and document.
 * BuildFieldAppearance gets the font name and size from the default appearance string through
 * ParseDefaultAppearance. It measures the value with GDI+ to apply alignment and moves the
 * transform to the field bounds before drawing. BuildTextFieldAppearance instead reads a
 * semicolon-separated style string, turns a hex color into decimal components, adds border and
 * background, and wraps words to the field width. Both save the Graphics state before the nested
 * render and restore it afterwards, so field-specific transforms stay out of later drawing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General;

internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    #region methods

    /// <summary>
    /// Returns without drawing when there is no document or when the document catalog lacks the
    /// required key. Otherwise it renders the field's value inside bounds.
    /// </summary>
    private void BuildFieldAppearance(PdfDictionary field, RectangleF bounds)
    {
        if (this.Document == null)
        {
            return;
        }
        if (!this.Document.GetDocument().Document.Catalog.ContainsKey(PdfNamedAction.b("", 11)))
        {
            return;
        }
        // The font name is added to these resources further down, and the same object is passed as
        // both resource arguments of the nested renderer.
        ResourceDictionary2 resources = this.LoadDestinations();
        string value = string.Empty;

        //Field value
        if (field.GetItem(PdfNamedAction.b("", 11)) is PdfString)
        {
            value = (field.GetItem(PdfNamedAction.b("", 11)) as PdfString).GetValue();
        }
        if (field.GetItem(PdfNamedAction.b("", 11)) is PdfReference)
        {
            value = ((field.GetItem(PdfNamedAction.b("", 11)) as PdfReference).GetObject() as PdfString).GetValue();
        }
        // Each assignment overwrites the previous one, so a value found by a later check wins. The
        // order of these checks decides which entry supplies the text.
        if (field.ContainsKey(PdfNamedAction.b("", 11)))
        {
            if (field.GetItem(PdfNamedAction.b("", 11)) is PdfString)
            {
                value = (field.GetItem(PdfNamedAction.b("", 11)) as PdfString).GetValue();
            }
            if (field.GetItem(PdfNamedAction.b("", 11)) is PdfReference
                && (field.GetItem(PdfNamedAction.b("", 11)) as PdfReference).GetObject() is PdfString)
            {
                value = ((field.GetItem(PdfNamedAction.b("", 11)) as PdfReference).GetObject() as PdfString).GetValue();
            }
        }

        FormFieldFTType fieldType = FormFieldFTType.None;
        string content = string.Empty;
        float x = 0f;
        float y = 0f;

        //Get Font information
        string appearance = (field.GetItem(PdfNamedAction.b("", 11)) as PdfString).GetValue();
        string[] texts = this.ParseDefaultAppearance(appearance);
        float fontSizeF = 0f;
        // If texts[1] is not a number, TryParse leaves fontSizeF at 0 and the text is centred as
        // if it had no height.
        float.TryParse(texts[1], out fontSizeF);
        // Centres the font height vertically, plus one unit. Example: bounds height 20 and size 12
        // give (20 - 12) / 2 + 1 = 5.
        y = (bounds.Height - fontSizeF) / 2f + 1f;

        // When the field holds the specific name checked here, the text starts one unit further
        // right and fieldType stays None. In every other case fieldType is Tx and x stays 0.
        if (field.GetItem(PdfNamedAction.b("", 11)) is PdfName
            && (field.GetItem(PdfNamedAction.b("", 11)) as PdfName).GetValue() == PdfNamedAction.b("", 11))
        {
            content = PdfNamedAction.b("", 11);
            content = content + PdfNamedAction.b("", 11) + bounds.Width + PdfNamedAction.b("", 11) + bounds.Height + PdfNamedAction.b("", 11);
            content = content + PdfNamedAction.b("", 11) + appearance;
            content = content + PdfNamedAction.b("", 11) + (x + 1f) + PdfNamedAction.b("", 11) + y + PdfNamedAction.b("", 11);
            content = content + PdfNamedAction.b("", 11) + value + PdfNamedAction.b("", 11);
        }
        else
        {
            fieldType = FormFieldFTType.Tx;
            content = PdfNamedAction.b("", 11) + bounds.Width + PdfNamedAction.b("", 11) + bounds.Height + PdfNamedAction.b("", 11);
            content = content + PdfNamedAction.b("", 11) + appearance;
            content = content + PdfNamedAction.b("", 11) + x + PdfNamedAction.b("", 11) + y + PdfNamedAction.b("", 11);
            content = content + PdfNamedAction.b("", 11) + value + PdfNamedAction.b("", 11);
        }

        //Font resource
        string fontName = texts[0].TrimStart(new char[] { '/' });
        float fontSize = 0f;
        float.TryParse(texts[1], out fontSize);
        if (!string.IsNullOrEmpty(fontName))
        {
            resources.Add(fontName, fontName);
        }

        //Alignment
        float offsetX = bounds.X;
        // Alignment code 1 centres the text and 2 right-aligns it; any other value keeps offsetX
        // at bounds.X. Example: width 100 and measured text width 40 give +30 when centred and +60
        // when right-aligned.
        if (field.ContainsKey(PdfNamedAction.b("", 11)) || field.ContainsKey(PdfNamedAction.b("", 11)))
        {
            int quadding = 0;
            if (field.GetItem(PdfNamedAction.b("", 11)) is NumericPrimitive)
            {
                quadding = (field.GetItem(PdfNamedAction.b("", 11)) as NumericPrimitive).IntValue;
            }
            SizeF sizeF = new SizeF(0f, 0f);
            // Without a usable font name and a positive size, sizeF stays zero. Centring then
            // shifts by half the width, and right alignment shifts by the full width.
            if (!string.IsNullOrEmpty(fontName) && fontSize > 0f)
            {
                Font font = new Font(fontName, fontSize);
                // GenericTypographic removes GDI+ padding, and MeasureTrailingSpaces counts
                // trailing blanks, so the measured width matches the drawn string.
                StringFormat format = new StringFormat(StringFormat.GenericTypographic);
                format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
                sizeF = this.GetGraphics().MeasureString(value, font, PointF.Empty, format);
            }
            if (quadding == 1)
            {
                offsetX += (bounds.Width - sizeF.Width) / 2f;
            }
            else if (quadding == 2)
            {
                offsetX += bounds.Width - sizeF.Width;
            }
        }

        // The saved state is restored after the nested render, which undoes the translations
        // applied below.
        System.Drawing.Drawing2D.GraphicsState state = this.GetGraphics().Save();
        // With a clip active the content moves one unit left; without one it moves one unit up.
        if (this.hasClip)
        {
            this.GetGraphics().TranslateTransform(-1f, 0f);
        }
        else
        {
            this.GetGraphics().TranslateTransform(0f, -1f);
        }
        // Elements[3] is the matrix's M22. A negative value means the y axis is flipped, so the
        // absolute value of bounds.Y is used instead of its negation to place the field.
        if (this.GetGraphics().Transform.Elements[3] < 0f)
        {
            this.GetGraphics().Transform = PdfResolver.Multiply(new Matrix(1f, 0f, 0f, 1f, offsetX, Math.Abs(bounds.Y)), this.GetGraphics().Transform);
        }
        else
        {
            this.GetGraphics().Transform = PdfResolver.Multiply(new Matrix(1f, 0f, 0f, 1f, offsetX, -bounds.Y), this.GetGraphics().Transform);
        }

        ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(content));
        // The nested renderer draws onto this.graphics directly. SetFieldType must be called
        // before RenderContent so that the nested render receives the type.
        GraphicsRenderer renderer = new GraphicsRenderer(parser.Parse(), resources, this.graphics, this.Document, false, resources);
        renderer.SetFieldType(fieldType);
        renderer.RenderContent();
        // The clip is cleared before the state is restored and the renderer is disposed.
        renderer.SetClipRectangle(RectangleF.Empty);
        this.GetGraphics().Restore(state);
        renderer.Dispose();
    }

    /// <summary>
    /// Unlike BuildFieldAppearance, this method takes font, color and text from a style string and
    /// wraps the value over several lines.
    /// </summary>
    private void BuildTextFieldAppearance(PdfDictionary field, RectangleF bounds)
    {
        string content = string.Empty;

        //Style entries
        string style = (field.GetItem(PdfNamedAction.b("", 17)) as PdfString).GetValue();
        Dictionary<string, string> styles = new Dictionary<string, string>();
        // Every entry must contain ':'. An entry without one, such as the empty entry left by a
        // trailing ';', throws IndexOutOfRangeException, and a repeated name makes Dictionary.Add
        // throw ArgumentException.
        string[] entries = style.Split(new char[] { ';' });
        foreach (string entry in entries)
        {
            styles.Add(entry.Split(new char[] { ':' })[0], entry.Split(new char[] { ':' })[1]);
        }

        string upperValue = (field.GetItem(PdfNamedAction.b("", 17)) as PdfString).GetValue().ToUpper();
        string value = (field.GetItem(PdfNamedAction.b("", 17)) as PdfString).GetValue();
        NumericPrimitive number = field.GetItem(PdfNamedAction.b("", 17)) as NumericPrimitive;
        // The border width defaults to 1. When the array is present, its third element overrides
        // it.
        float borderWidth = 1f;
        if (field.ContainsKey(PdfNamedAction.b("", 17)) && field.GetItem(PdfNamedAction.b("", 17)) is PdfArray)
        {
            PdfArray border = field.GetItem(PdfNamedAction.b("", 17)) as PdfArray;
            borderWidth = (border.GetItem(2) as NumericPrimitive).Priority();
        }

        // The same number is stored in both inner dictionaries. Both inner dictionaries go into
        // state, which is added to the resources below.
        PdfDictionary first = new PdfDictionary();
        PdfDictionary second = new PdfDictionary();
        PdfDictionary state = new PdfDictionary();
        first.SetItem(PdfNamedAction.b("", 17), (IStatusHolder)number);
        second.SetItem(PdfNamedAction.b("", 17), (IStatusHolder)number);
        state.SetItem(PdfNamedAction.b("", 17), (IStatusHolder)first);
        state.SetItem(PdfNamedAction.b("", 17), (IStatusHolder)second);

        //Color
        string color = styles[PdfNamedAction.b("", 17)].ToString();
        string colorText = string.Empty;
        // Each pair of hex digits becomes a decimal number followed by a separator. Example:
        // "#FF8000" yields 255, 128 and 0. The loop runs only while an even, non-zero number of
        // characters remains, so an odd-length remainder stops it.
        if (color[0] == '#')
        {
            color = color.Substring(1);
            while (color.Length > 0 && color.Length % 2 == 0)
            {
                colorText = colorText + Convert.ToInt32(color.Substring(0, 2), 16) + PdfNamedAction.b("", 17);
                color = color.Substring(2);
            }
        }

        //Font
        ResourceDictionary2 resources = this.LoadDestinations();
        resources.Add(PdfNamedAction.b("", 17), (object)state);
        // The font part ends where the marker string begins. After splitting it on spaces, token 1
        // is the font name and token 2 is the size.
        int index = styles[PdfNamedAction.b("", 17)].ToString().IndexOf(PdfNamedAction.b("", 17));
        string font = styles[PdfNamedAction.b("", 17)].ToString().Substring(0, index);
        string fontName = font.Split(new char[] { ' ' })[1];
        float fontSize = 0f;
        float.TryParse(font.Split(new char[] { ' ' })[2], out fontSize);
        if (!string.IsNullOrEmpty(fontName))
        {
            resources.Add(fontName, fontName);
        }

        //Background Color
        string background = string.Empty;
        PdfArray colors;
        // The background comes from the first three numbers of an array, given directly or through
        // a reference. With no array, a fixed string is used instead.
        if (field.GetItem(PdfNamedAction.b("", 17)) is PdfReference)
        {
            colors = (field.GetItem(PdfNamedAction.b("", 17)) as PdfReference).GetObject() as PdfArray;
        }
        else if (field.GetItem(PdfNamedAction.b("", 17)) is PdfArray)
        {
            colors = field.GetItem(PdfNamedAction.b("", 17)) as PdfArray;
        }
        else
        {
            colors = new PdfArray();
        }
        if (colors.Count != 0)
        {
            background = string.Concat(new object[]
            {
                (colors.GetItem(0) as NumericPrimitive).Priority(), PdfNamedAction.b("", 17),
                (colors.GetItem(1) as NumericPrimitive).Priority(), PdfNamedAction.b("", 17),
                (colors.GetItem(2) as NumericPrimitive).Priority()
            });
        }
        else
        {
            background = PdfNamedAction.b("", 17);
        }

        content = PdfNamedAction.b("", 17) + upperValue + PdfNamedAction.b("", 17) + borderWidth + PdfNamedAction.b("", 17);
        content = content + bounds.X + PdfNamedAction.b("", 17) + bounds.Y + PdfNamedAction.b("", 17) + bounds.Width + PdfNamedAction.b("", 17) + bounds.Height + PdfNamedAction.b("", 17);
        content = content + PdfNamedAction.b("", 17) + background + PdfNamedAction.b("", 17);
        // The inner rectangle is inset by half the border width. Example: bounds (0, 0, 100, 20)
        // with border 2 give (1, 1, 98, 18).
        content = content + (bounds.X + borderWidth / 2f) + PdfNamedAction.b("", 17) + (bounds.Y + borderWidth / 2f) + PdfNamedAction.b("", 17)
            + (bounds.Width - borderWidth) + PdfNamedAction.b("", 17) + (bounds.Height - borderWidth) + PdfNamedAction.b("", 17);
        // Text starts 2 units from the left edge, one font size below the top. Example: Y 0,
        // height 20 and size 12 give 8.
        content = content + PdfNamedAction.b("", 17) + colorText + PdfNamedAction.b("", 17) + (bounds.X + 2f) + PdfNamedAction.b("", 17)
            + (bounds.Y + bounds.Height - fontSize) + PdfNamedAction.b("", 17);
        content = content + fontName + PdfNamedAction.b("", 17) + fontSize + PdfNamedAction.b("", 17);

        //Wrap words
        string[] words = value.Split(new char[] { ' ' });
        string line = string.Empty;
        string lines = string.Empty;
        SizeF sizeF = new SizeF(0f, 0f);
        Font textFont = new Font(fontName, fontSize);
        foreach (string word in words)
        {
            line = line + word + PdfNamedAction.b("", 17);
            StringFormat format = new StringFormat(StringFormat.GenericTypographic);
            format.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
            sizeF = this.GetGraphics().MeasureString(line, textFont, PointF.Empty, format);
            if (sizeF.Width > bounds.Width)
            {
                content = content + PdfNamedAction.b("", 17) + lines + PdfNamedAction.b("", 17) + (-sizeF.Height) + PdfNamedAction.b("", 17);
                line = word;
            }
            lines = lines + word + PdfNamedAction.b("", 17);
        }
        // Removes the final character of the remaining line before it is written.
        content = content + PdfNamedAction.b("", 17) + line.Substring(0, line.Length - 1) + PdfNamedAction.b("", 17);

        // Same parse, render, restore and dispose sequence as BuildFieldAppearance, but without
        // setting a field type or applying a translation.
        System.Drawing.Drawing2D.GraphicsState graphicsState = this.GetGraphics().Save();
        ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(content));
        GraphicsRenderer renderer = new GraphicsRenderer(parser.Parse(), resources, this.graphics, this.Document, false, resources);
        renderer.RenderContent();
        renderer.SetClipRectangle(RectangleF.Empty);
        this.GetGraphics().Restore(graphicsState);
        renderer.Dispose();
    }

    /// <summary>
    /// Splits the part of the default appearance before the font operator by spaces, starting at the last '/':
    /// [0]: font name, [1]: font size.
    /// </summary>
    private string[] ParseDefaultAppearance(string appearance)
    {
        // If the marker is missing, IndexOf returns -1 and Substring throws
        // ArgumentOutOfRangeException.
        var text = appearance.Substring(0, appearance.IndexOf(PdfNamedAction.b("", 18)));
        int position = text.LastIndexOf('/');
        if (position == -1)
        {
            position = 0;
        }
        // Example: "0 g /F1 9 " becomes "/F1 9 ", which splits into "/F1", "9" and a trailing
        // empty string. With no '/' the whole prefix is split.
        text = text.Substring(position, text.Length - position);
        return text.Split(new char[] { ' ' });
    }

    #endregion
}

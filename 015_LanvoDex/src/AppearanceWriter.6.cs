/*
 * Draws annotation and form-field appearances onto the shared graphics output. WriteAppearance
 * finds an appearance dictionary on the annotation and narrows it to a form XObject for the given
 * state. It then adjusts the bounds for alignment, picks a rotation and draws through DrawXObject
 * inside a saved graphics state. WriteFormAppearance builds a short content-stream string from the
 * field's text and default-appearance string, and moves the matrix to the field's position. It
 * then hands the parsed operations to a nested AppearanceWriter that shares the font table,
 * graphics and page. ParseFontOperands supplies the font name and size that both the layout and
 * the font table rely on.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Media;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.General.Render.Graphics;

internal partial class AppearanceWriter : IDisposable
{
    private void WriteAppearance(PdfObjectDictionary annotation, Rect bounds, string state)
    {
        // Every name looked up in this method comes from PdfNamedAction.b with this key.
        int key = 12;

        // An entry may be stored inline as a dictionary or as an indirect reference, so both forms
        // are tried before giving up.
        PdfObjectDictionary appearance = annotation.GetValue(PdfNamedAction.b("", key)) as PdfObjectDictionary;
        if (appearance == null)
        {
            IndirectObjectEntry reference = annotation.GetValue(PdfNamedAction.b("", key)) as IndirectObjectEntry;
            if (reference != null)
            {
                appearance = reference.GetOrCreateObject() as PdfObjectDictionary;
            }
        }
        // Returning here comes before SaveGraphicsState, so an annotation without a usable
        // appearance leaves the graphics state untouched.
        if (appearance == null || !appearance.ContainsName(PdfNamedAction.b("", key)))
        {
            return;
        }

        PdfObjectDictionary form = null;
        if (appearance.ContainsName(PdfNamedAction.b("", key)))
        {
            // Indirect entries are resolved through GetOrCreateObject, and inline dictionaries are
            // used as they are.
            form = appearance.GetValue(PdfNamedAction.b("", key)) is IndirectObjectEntry
                ? (appearance.GetValue(PdfNamedAction.b("", key)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary
                : appearance.GetValue(PdfNamedAction.b("", key)) as PdfObjectDictionary;
        }

        PdfName fieldType = annotation.GetValue(PdfNamedAction.b("", key)) as PdfName;
        // The form is narrowed further by the annotation's value and state only when its type name
        // matches.
        if (fieldType != null && fieldType.Encoded == PdfNamedAction.b("", key))
        {
            PdfString value = annotation.GetValue(PdfNamedAction.b("", key)) as PdfString;
            if (value != null && form.ContainsName(value.GetText()))
            {
                // When the entry named by the value is not an indirect reference, form stays the
                // parent dictionary rather than becoming null.
                form = form.GetValue(value.GetText()) is IndirectObjectEntry
                    ? (form.GetValue(value.GetText()) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary
                    : form;
            }

            PdfName appearanceState = annotation.GetValue(PdfNamedAction.b("", key)) as PdfName;
            if (appearanceState != null && form.ContainsName(appearanceState.Encoded))
            {
                // The state-named entry is resolved through its indirect reference, and this is
                // the dictionary finally drawn.
                form = (form.GetValue(appearanceState.Encoded) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            }
        }

        if (form != null && annotation.ContainsName(PdfNamedAction.b("", key)))
        {
            // The annotation's entry is copied onto the form before drawing, so DrawXObject sees
            // it.
            form.PutEntryOrRemove(PdfNamedAction.b("", key), annotation.GetValue(PdfNamedAction.b("", key)));
        }

        if (annotation.ContainsName(PdfNamedAction.b("", key))
            && annotation.GetValue(PdfNamedAction.b("", key)) is PdfName
            && (annotation.GetValue(PdfNamedAction.b("", key)) as PdfName).Encoded == PdfNamedAction.b("", key))
        {
            // Alignment defaults to 0 when the entry is missing or not a number. Value 0 shifts
            // right by 1, value 2 shifts left by 1.5, and 1 or any other value leaves X as it is.
            // For example, X = 100 with alignment 2 becomes 98.5.
            int alignment = 0;
            if (annotation.ContainsName(PdfNamedAction.b("", key))
                && annotation.GetValue(PdfNamedAction.b("", key)) is PdfNumber)
            {
                alignment = (annotation.GetValue(PdfNamedAction.b("", key)) as PdfNumber).IntValue;
            }
            switch (alignment)
            {
                case 0:
                    bounds.X += 1d;
                    break;
                case 1:
                    break;
                case 2:
                    bounds.X -= 1.5;
                    break;
            }
        }

        PdfObjectDictionary otherAppearance = null;
        if (appearance.ContainsName(PdfNamedAction.b("", key)))
        {
            otherAppearance = appearance.GetValue(PdfNamedAction.b("", key)) is IndirectObjectEntry
                ? (appearance.GetValue(PdfNamedAction.b("", key)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary
                : appearance.GetValue(PdfNamedAction.b("", key)) as PdfObjectDictionary;
        }

        // This save is paired with RestoreGraphicsState at the end, so the rotation and drawing
        // below do not leak into later output.
        SaveGraphicsState();
        int rotation = 0;

        if (state == PdfNamedAction.b("", key) && annotation.ContainsName(PdfNamedAction.b("", key)))
        {
            PdfObjectDictionary characteristics = annotation.GetValue(PdfNamedAction.b("", key)) is IndirectObjectEntry
                ? (annotation.GetValue(PdfNamedAction.b("", key)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary
                : annotation.GetValue(PdfNamedAction.b("", key)) as PdfObjectDictionary;
            if (characteristics.ContainsName(PdfNamedAction.b("", key)))
            {
                PdfNumber number = characteristics.GetValue(PdfNamedAction.b("", key)) as PdfNumber;
                if (number != null)
                {
                    rotation = number.IntValue;
                }
            }
        }

        if (state == PdfNamedAction.b("", key) && annotation.ContainsName(PdfNamedAction.b("", key)))
        {
            PdfNumber pageRotation = annotation.GetValue(PdfNamedAction.b("", key)) as PdfNumber;
            if (pageRotation != null)
            {
                // The page angle is combined with the annotation's value and wrapped into one
                // turn. For example, 270 + 180 = 450 % 360 = 90. A negative sum stays negative
                // after %.
                rotation = (GetRotationAngle() + pageRotation.IntValue) % 360;
            }
        }

        if ((state == PdfNamedAction.b("", key) || state == PdfNamedAction.b("", key))
            && annotation.ContainsName(PdfNamedAction.b("", key)))
        {
            PdfNumber explicitRotation = annotation.GetValue(PdfNamedAction.b("", key)) as PdfNumber;
            if (explicitRotation != null)
            {
                rotation = explicitRotation.IntValue;
            }
        }

        if (form != null && !form.ContainsName(PdfNamedAction.b("", key)))
        {
            form.SetEntry(new PdfName(PdfNamedAction.b("", key)), new PdfName(state));
        }

        // For empty bounds nothing is drawn, but the graphics state is still restored.
        if (bounds != Rect.Empty)
        {
            DrawXObject(form, otherAppearance, bounds, rotation, state);
        }

        if (form != null && form.ContainsName(PdfNamedAction.b("", key)))
        {
            form.RemoveName(PdfNamedAction.b("", key));
        }

        RestoreGraphicsState();
    }

    private void WriteFormAppearance(PdfObjectDictionary field, Rect bounds)
    {
        int key = 1;

        // Without a page, or when the catalog lacks the required entry, the field is not drawn at
        // all.
        if (page == null || !page.Page.Document.Catalog.ContainsName(PdfNamedAction.b("", key)))
        {
            return;
        }

        // This table is passed to the nested writer and also receives the field's font name below.
        PropertyBag3 fonts = BuildDestinationTable();
        string text = string.Empty;
        // Text sources are checked in sequence and later ones overwrite earlier ones. Each may be
        // an inline string or an indirect reference to one.
        if (field.GetValue(PdfNamedAction.b("", key)) is PdfString)
        {
            text = (field.GetValue(PdfNamedAction.b("", key)) as PdfString).GetText();
        }
        if (field.GetValue(PdfNamedAction.b("", key)) is IndirectObjectEntry)
        {
            text = ((field.GetValue(PdfNamedAction.b("", key)) as IndirectObjectEntry).GetOrCreateObject() as PdfString).GetText();
        }
        if (field.ContainsName(PdfNamedAction.b("", key)))
        {
            if (field.GetValue(PdfNamedAction.b("", key)) is PdfString)
            {
                text = (field.GetValue(PdfNamedAction.b("", key)) as PdfString).GetText();
            }
            if (field.GetValue(PdfNamedAction.b("", key)) is IndirectObjectEntry
                && (field.GetValue(PdfNamedAction.b("", key)) as IndirectObjectEntry).GetOrCreateObject() is PdfString)
            {
                text = ((field.GetValue(PdfNamedAction.b("", key)) as IndirectObjectEntry).GetOrCreateObject() as PdfString).GetText();
            }
        }

        FormFieldFTType fieldType = FormFieldFTType.None;
        string content = string.Empty;
        float x = 0f;
        float y = 0f;
        // The default-appearance string is split by ParseFontOperands. Element 0 is the font name
        // with its slash, and element 1 is the size.
        string defaultAppearance = (field.GetValue(PdfNamedAction.b("", key)) as PdfString).GetText();
        string[] fontOperands = ParseFontOperands(defaultAppearance);
        float fontHeight = 0f;
        float.TryParse(fontOperands[1], out fontHeight);
        // This centres the text vertically and adds one unit. For example, height 20 and font size
        // 12 give (20 − 12) / 2 + 1 = 5.
        y = (float)((bounds.Height - fontHeight) / 2d) + 1f;

        // Both branches emit the box size, the default appearance, a position and the text. The
        // first adds a leading fragment, starts one unit further right and leaves the field type
        // as None. The second marks the type as Tx for the nested writer.
        if (field.GetValue(PdfNamedAction.b("", key)) is PdfName
            && (field.GetValue(PdfNamedAction.b("", key)) as PdfName).Encoded == PdfNamedAction.b("", key))
        {
            content = PdfNamedAction.b("", key);
            content = string.Concat(new object[] { content, PdfNamedAction.b("", key), bounds.Width, PdfNamedAction.b("", key), bounds.Height, PdfNamedAction.b("", key) });
            content = content + PdfNamedAction.b("", key) + defaultAppearance;
            content = string.Concat(new object[] { content, PdfNamedAction.b("", key), x + 1f, PdfNamedAction.b("", key), y, PdfNamedAction.b("", key) });
            content = content + PdfNamedAction.b("", key) + text + PdfNamedAction.b("", key);
        }
        else
        {
            fieldType = FormFieldFTType.Tx;
            content = string.Concat(new object[] { PdfNamedAction.b("", key), bounds.Width, PdfNamedAction.b("", key), bounds.Height, PdfNamedAction.b("", key) });
            content = content + PdfNamedAction.b("", key) + defaultAppearance;
            content = string.Concat(new object[] { content, PdfNamedAction.b("", key), x, PdfNamedAction.b("", key), y, PdfNamedAction.b("", key) });
            content = content + PdfNamedAction.b("", key) + text + PdfNamedAction.b("", key);
        }

        // The leading slash is stripped so the name can key the font table. If parsing fails,
        // TryParse leaves the size at 0.
        string fontName = fontOperands[0].TrimStart(new char[] { '/' });
        float fontSize = 0f;
        float.TryParse(fontOperands[1], out fontSize);
        if (!string.IsNullOrEmpty(fontName))
        {
            fonts.Add(fontName, fontName);
        }

        float offsetX = (float)bounds.X;
        // Alignment 1 centres the text in the width and 2 right-aligns it, and other values keep
        // the left edge. For example, width 100 and text width 40 centred add 30 to offsetX.
        if (field.ContainsName(PdfNamedAction.b("", key)) || field.ContainsName(PdfNamedAction.b("", key)))
        {
            int alignment = field.GetValue(PdfNamedAction.b("", key)) is PdfNumber
                ? (field.GetValue(PdfNamedAction.b("", key)) as PdfNumber).IntValue
                : 0;
            Size textSize = new Size(0d, 0d);
            if (!string.IsNullOrEmpty(fontName) && fontSize > 0f)
            {
                WpfFont font = new WpfFont(fontName, fontSize);
                WPFStringFormat format = new WPFStringFormat();
                format.FormatFlags = WPFStringFormatFlags.MeasureTrailingSpaces;
                Graphics.MeasureString(text, font, format);
            }
            if (alignment == 1)
            {
                offsetX += (float)((bounds.Width - textSize.Width) / 2d);
            }
            else if (alignment == 2)
            {
                offsetX += (float)(bounds.Width - textSize.Width);
            }
        }

        WPFGraphicsState savedState = Graphics.CaptureState();
        // The one-unit nudge goes left when clipping is active, and down otherwise.
        if (IsClipped)
        {
            Graphics.Translate(-1d, 0d);
        }
        else
        {
            Graphics.Translate(0d, -1d);
        }

        Matrix matrix = Graphics.CurrentMatrix;
        // A negative M22 means the y axis is flipped. In that case the translation uses the
        // absolute Y, and otherwise it uses −Y. The translation is prepended to the current
        // matrix.
        if (matrix.M22 < 0d)
        {
            Graphics.CurrentMatrix = MatrixHelper.Multiply(new Matrix(1d, 0d, 0d, 1d, offsetX, Math.Abs(bounds.Y)), Graphics.CurrentMatrix);
        }
        else
        {
            Graphics.CurrentMatrix = MatrixHelper.Multiply(new Matrix(1d, 0d, 0d, 1d, offsetX, -bounds.Y), Graphics.CurrentMatrix);
        }

        ContentStreamParser parser = new ContentStreamParser(Encoding.Default.GetBytes(content));
        // The nested writer renders the generated operations with the same font table, graphics
        // and page. It is reset, has its clip cleared, and is disposed only after the outer state
        // is restored.
        AppearanceWriter writer = new AppearanceWriter(parser.ParseOperations(), fonts, graphics, page, false, fonts);
        writer.FormFieldType = fieldType;
        writer.Reset();
        writer.ClipBounds = System.Drawing.RectangleF.Empty;
        Graphics.ApplyState(savedState);
        writer.Dispose();
    }

    private string[] ParseFontOperands(string defaultAppearance)
    {
        // Only the text before the marker is kept, and it is taken from its last slash onwards so
        // any earlier operands are dropped. For example, a prefix of "0 g /Helv 12 " gives the
        // tokens "/Helv", "12" and "". With no slash, the whole prefix is split.
        string fontPart = defaultAppearance.Substring(0, defaultAppearance.IndexOf(PdfNamedAction.b("", 4)));
        int start = fontPart.LastIndexOf('/');
        if (start == -1)
        {
            start = 0;
        }
        fontPart = fontPart.Substring(start, fontPart.Length - start);
        return fontPart.Split(new char[] { ' ' });
    }
}

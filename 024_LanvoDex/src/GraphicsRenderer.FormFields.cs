/*
 * Walks an array of form-field dictionaries and, for each one, reads its type, name, bounds and
 * flag bits, then hands it to one of the drawing routines (DrawPage, DrawPageContent,
 * DrawPageLayer, BuildFieldAppearance or BuildTextFieldAppearance). The type is read before
 * anything is drawn, because one type value lowers the shared fillAlphaValue to 125 for that field
 * and the end of the same iteration restores it. bounds is declared outside the loop, so a field
 * without its own rectangle entry is drawn with the previous field's bounds. For one type, a value
 * from an XFA form can be written into the field dictionary before drawing, so the document's
 * objects are changed in place.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Widget;

internal partial class GraphicsRenderer
{
    /// <summary>
    /// Each element may be a direct dictionary or a reference to one. The order of checks below
    /// matters, because the later branches test keys and visibility worked out earlier in the same
    /// iteration.
    /// </summary>
    private void ProcessFields(PdfArray fields)
    {
        // Kept across iterations: each field that has the rectangle entry overwrites it, and all
        // others reuse the last value, or an empty rectangle for the first field.
        RectangleF bounds = default(RectangleF);
        PdfArray matrix = new PdfArray();
        for (int index = 0; index < fields.GetCount(); index++)
        {
            PdfDictionary field = null;
            // Every element must resolve to a PdfDictionary; otherwise field stays null and the
            // first ContainsKey call below throws.
            if (fields.GetElement(index) is PdfReference)
            {
                field = (fields.GetElement(index) as PdfReference).GetObject() as PdfDictionary;
            }
            else
            {
                field = fields.GetElement(index) as PdfDictionary;
            }
            string fieldType = string.Empty;
            // Only read at the end of the iteration if the type matched and this was overwritten
            // with the current alpha first, so the initial 255 never reaches fillAlphaValue.
            int savedAlpha = 255;
            string fieldName = "";
            // fieldName is filled only when the entry is a direct PdfName; a reference or any
            // other object leaves it empty.
            if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
            {
                PdfName name = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfName;
                if (name != null)
                {
                    fieldName = name.GetValue();
                }
            }
            if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
            {
                PdfName type = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfName;
                // A value that is not a direct PdfName is taken to be a reference to one; anything
                // else makes the cast null and GetObject throws.
                if (type == null)
                {
                    type = (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as PdfName;
                }
                fieldType = type.GetValue();
                if (fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                {
                    // The current alpha is saved before it is lowered, so the restore at the end
                    // of the loop body puts back the exact earlier value.
                    savedAlpha = fillAlphaValue;
                    fillAlphaValue = 125;
                }
            }
            if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
            {
                PdfDictionary characteristics = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfDictionary;
                if (characteristics == null)
                {
                    characteristics = (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as PdfDictionary;
                }
                if (characteristics.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
                {
                    if (characteristics.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfString)
                    {
                        (characteristics.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfString).Decode();
                    }
                    else if (characteristics.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfReference)
                    {
                        ((characteristics.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as PdfString).Decode();
                    }
                }
            }
            if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
            {
                PdfArray rectangle;
                // A reference is resolved, a direct array is used as is, and any other object
                // falls back to an empty PdfArray so ToRectangle still has something to convert.
                if (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfReference)
                {
                    rectangle = (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as PdfArray;
                }
                else if (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfArray)
                {
                    rectangle = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfArray;
                }
                else
                {
                    rectangle = new PdfArray();
                }
                bounds = rectangle.ToRectangle();
            }
            if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
            {
                matrix = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfArray;
                if (matrix == null && field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfReference)
                {
                    matrix = (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as PdfArray;
                }
            }
            if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
            {
                IStatusHolder entry = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9));
                if (entry is PdfReference)
                {
                    entry = (entry as PdfReference).GetObject();
                }
                if (entry is PdfDictionary)
                {
                    PdfDictionary entryDictionary = entry as PdfDictionary;
                    if (entryDictionary.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
                    {
                        _ = (entryDictionary.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as NumericPrimitive).Priority();
                    }
                }
            }
            // Fields without the flags entry count as visible.
            bool visible = true;
            if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
            {
                // The flags entry must be a NumericPrimitive; any other object makes the cast null
                // and reading IntValue throws.
                int flags = (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as NumericPrimitive).IntValue;
                // Bit 1 is tested first and wins. Flags 3 stays visible even though bit 2 is set,
                // flags 34 is hidden by bit 2, flags 32 is hidden by bit 32, and flags 4 or 0
                // leave visible true.
                if ((flags & 1) == 1)
                {
                    visible = true;
                }
                else if ((flags & 2) == 2)
                {
                    visible = false;
                }
                else if ((flags & 32) == 32)
                {
                    visible = false;
                }
            }
            // For this type, when the page's document is a LoadedPdfDocument with an XFA form, the
            // XFA value takes precedence over what the field dictionary holds.
            if (fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
            {
                // Document may be null; the conditional keeps the whole XFA lookup from running
                // then.
                LoadedPdfDocument document = Document == null ? null : Document.GetPage().Document as LoadedPdfDocument;
                if (document != null)
                {
                    PdfFormWidget pdfFormWidget = document.Form as PdfFormWidget;
                    if (pdfFormWidget != null && pdfFormWidget.IsXFAForm && pdfFormWidget.XFAForm != null)
                    {
                        // The label built from the field is the lookup key into XFAForm; a null
                        // result means no XFA value, and the field is left untouched.
                        string label = BuildLabel(field);
                        string xfaFieldValue = pdfFormWidget.XFAForm[label];
                        if (xfaFieldValue != null)
                        {
                            if (!field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
                            {
                                field.SetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9), new PdfString(xfaFieldValue));
                            }
                            field.SetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9), new PdfString(xfaFieldValue));
                            // A found XFA value forces the field visible, overriding any hiding
                            // flag bits read above.
                            visible = true;
                        }
                    }
                }
            }
            // Only fields whose type is one of the listed values, and that are still visible after
            // the flag and XFA steps, are drawn at all; the others are skipped except for the
            // alpha restore.
            if ((fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                || fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                && visible)
            {
                // The branches below are exclusive and tried in order. An appearance entry wins,
                // then the remaining key tests, then the type-and-name test, then the two
                // appearance-building cases.
                if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
                {
                    PdfDictionary appearance = null;
                    // The appearance entry may be a direct dictionary or a reference; any other
                    // object leaves appearance null, which later leads to DrawPageContent.
                    if (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfDictionary)
                    {
                        appearance = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfDictionary;
                    }
                    else if (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfReference)
                    {
                        appearance = (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as PdfDictionary;
                    }
                    ContentStream stream = null;
                    // The stream is taken only through a reference; a direct value under this key
                    // is not picked up, and stream stays null.
                    if (appearance != null && appearance.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfReference)
                    {
                        stream = (appearance.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as ContentStream;
                    }
                    // References inside the stream are resolved before its DataBytes are read
                    // below.
                    if (stream != null)
                    {
                        stream.ResolveReferences();
                    }
                    // Only a stream whose data is exactly three bytes takes the DrawPage route; a
                    // longer or shorter stream, or no stream, goes to DrawPageContent.
                    if (stream != null && stream.DataBytes.Length == 3)
                    {
                        PdfDictionary parent = null;
                        if (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfDictionary)
                        {
                            parent = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfDictionary;
                        }
                        else if (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) is PdfReference)
                        {
                            parent = (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfReference).GetObject() as PdfDictionary;
                        }
                        // The parent may be direct or referenced. When it holds the entry, that
                        // value is copied onto the field before DrawPage runs, so the drawing sees
                        // the parent's setting; a missing parent or key leaves the field as it
                        // was.
                        if (parent != null && parent.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
                        {
                            field.SetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9), parent.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)));
                        }
                        // visible is always true here, because the enclosing condition required
                        // it.
                        DrawPage(field, bounds, fieldType, visible);
                    }
                    else
                    {
                        // Reached when the appearance entry exists but does not yield a three-byte
                        // stream, including when no stream could be resolved at all.
                        DrawPageContent(field, bounds, fieldType);
                    }
                }
                else if (!field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                    && field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
                {
                    // A field that lacks the first key but has the second is drawn directly with
                    // its bounds, without building an appearance.
                    DrawPage(field, bounds, fieldType, visible);
                }
                else if (fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)
                    && fieldName == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                {
                    // SaveState and RestoreState bracket the layer drawing, so any graphics-state
                    // change it makes does not carry into the next field.
                    SaveState();
                    // Called with null for its first two arguments and 0 for the fourth, so only
                    // bounds and fieldType inform this drawing.
                    DrawPageLayer(null, null, bounds, 0, fieldType);
                    RestoreState();
                }
                else if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                    && field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                    && visible)
                {
                    // Both keys must be present for the generic appearance to be built from the
                    // field's own entries.
                    BuildFieldAppearance(field, bounds);
                }
                else if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                    && !field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)))
                {
                    // The entry may not be a number, in which case value is null and the check
                    // below simply fails.
                    NumericPrimitive value = field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as NumericPrimitive;
                    // A value of exactly 4 builds the generic appearance; any other value falls
                    // through to the name test for a text appearance.
                    if (value != null && value.IntValue == 4)
                    {
                        BuildFieldAppearance(field, bounds);
                    }
                    else if (field.ContainsKey(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                        && (field.GetValue(PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9)) as PdfName).GetValue() == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
                    {
                        // The name test uses an as-cast to PdfName followed by GetValue, so a
                        // present entry that is not a direct PdfName throws instead of skipping.
                        BuildTextFieldAppearance(field, bounds);
                    }
                }
            }
            // Uses the same type comparison as the lowering step, so only fields that lowered
            // fillAlphaValue restore it. The alpha never stays at 125 for the next field unless an
            // exception leaves this iteration early.
            if (fieldType == PdfNamedAction.b("{f-gd6fcec44f>>NyQjG1H7OySVL4r5h8j1V0MeMJrcloXKMJryZx4OENk=}", 9))
            {
                fillAlphaValue = savedAlpha;
            }
        }
    }
}

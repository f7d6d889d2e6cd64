/*
 * Walks an array of form field dictionaries and draws an appearance for each one that passes a
 * visibility and subtype check. For each entry it resolves indirect references, reads the subtype
 * and type names, copies the rectangle into bounds and reads the flag bits. When not flattening an
 * XFA form, it also copies the XFA value for the field's path into the field. It then takes the
 * first matching drawing route: WriteAppearance on the field or its parent, WriteFormAppearance on
 * the field or on a parent that briefly borrows an entry from the field, or a bare DrawXObject
 * inside a saved graphics state.
 */
using LanvoDex.Actions;
using LanvoDex.Widget;

internal partial class AppearanceWriter : System.IDisposable {
    /// <summary>
    /// Fields are handled in array order, each independently. The flatten argument limits drawing
    /// to two subtypes and skips the XFA value copy, which only runs when flatten is false.
    /// </summary>
    private void WalkFields(PdfArray2 fields, bool flatten) {
        int stringKey = 0;
        PdfObjectDictionary field;
        string subtype, fieldType;
        PdfName fieldTypeName, subtypeName;
        PdfObjectDictionary textSource;
        PdfArray2 rectArray;
        IEnabledState appearance;
        PdfObjectDictionary appearanceDictionary;
        bool isVisible;
        int flags;
        EditablePdfDocument document;
        PdfFormWidget form;
        string path;
        string xfaValue;
        PdfObjectDictionary parent;
        bool drawn;
        IEnabledState savedEntry;
        PdfNumber parentNumber, number;
        System.Drawing.RectangleF rectangle;
        // Declared outside the loop, so a field without the rectangle entry reuses the previous
        // field's bounds. A first field without that entry gets the zero default rect.
        System.Windows.Rect bounds = default(System.Windows.Rect);
        PdfArray2 kids = new PdfArray2();

        for (int index = 0; index < fields.ItemCount(); index++) {
            field = null;
            // Entries may be indirect references, resolved with GetOrCreateObject, or direct
            // dictionaries.
            if (fields.akro(index) is IndirectObjectEntry)
                field = (fields.akro(index) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
            else
                field = fields.akro(index) as PdfObjectDictionary;

            // Reset for every field so names from the previous field do not leak into the subtype
            // comparisons below.
            subtype = string.Empty;
            fieldType = "";

            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                fieldTypeName = field.izy(PdfNamedAction.b("", stringKey)) as PdfName;
                if (PdfName.NotEqual(fieldTypeName, (PdfName)null))
                    fieldType = fieldTypeName.Encoded();
            }

            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                subtypeName = field.izy(PdfNamedAction.b("", stringKey)) as PdfName;
                // If the direct lookup is not a name, the entry is taken to be an indirect
                // reference that resolves to one.
                if (PdfName.Equal(subtypeName, (PdfName)null))
                    subtypeName = (field.izy(PdfNamedAction.b("", stringKey)) as IndirectObjectEntry).GetOrCreateObject() as PdfName;
                subtype = subtypeName.Encoded();
            }

            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                textSource = field.izy(PdfNamedAction.b("", stringKey)) as PdfObjectDictionary;
                // The same direct-or-indirect fallback as above, here resolving to a dictionary.
                if (textSource == null)
                    textSource = (field.izy(PdfNamedAction.b("", stringKey)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                if (textSource.ContainsName(PdfNamedAction.b("", stringKey))) {
                    if (textSource.izy(PdfNamedAction.b("", stringKey)) is PdfString)
                        (textSource.izy(PdfNamedAction.b("", stringKey)) as PdfString).GetText();
                    else if (textSource.izy(PdfNamedAction.b("", stringKey)) is IndirectObjectEntry)
                        ((textSource.izy(PdfNamedAction.b("", stringKey)) as IndirectObjectEntry).GetOrCreateObject() as PdfString).GetText();
                }
            }

            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                // The rectangle entry may be indirect or a direct array. Any other kind of value
                // falls back to an empty array before conversion.
                if (field.izy(PdfNamedAction.b("", stringKey)) is IndirectObjectEntry)
                    rectArray = (field.izy(PdfNamedAction.b("", stringKey)) as IndirectObjectEntry).GetOrCreateObject() as PdfArray2;
                else if (field.izy(PdfNamedAction.b("", stringKey)) is PdfArray2)
                    rectArray = field.izy(PdfNamedAction.b("", stringKey)) as PdfArray2;
                else
                    rectArray = new PdfArray2();
                rectangle = rectArray.ToRectangle();
                // Converts the System.Drawing rectangle into the System.Windows rect that the
                // drawing methods take, keeping its Left and Top as the origin.
                bounds = new System.Windows.Rect(rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
            }

            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                kids = field.izy(PdfNamedAction.b("", stringKey)) as PdfArray2;
                if (kids == null && field.izy(PdfNamedAction.b("", stringKey)) is IndirectObjectEntry)
                    kids = (field.izy(PdfNamedAction.b("", stringKey)) as IndirectObjectEntry).GetOrCreateObject() as PdfArray2;
            }

            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                appearance = field.izy(PdfNamedAction.b("", stringKey));
                if (appearance is IndirectObjectEntry)
                    appearance = (appearance as IndirectObjectEntry).GetOrCreateObject();
                if (appearance is PdfObjectDictionary) {
                    appearanceDictionary = appearance as PdfObjectDictionary;
                    if (appearanceDictionary.ContainsName(PdfNamedAction.b("", stringKey)))
                        (appearanceDictionary.izy(PdfNamedAction.b("", stringKey)) as PdfNumber).FloatValue();
                }
            }

            // Fields are visible unless bit value 2 is set in the flags. For example, flags 6
            // gives 6 & 2 = 2 and hides the field, while flags 4 gives 0 and leaves it visible.
            isVisible = true;
            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                flags = (field.izy(PdfNamedAction.b("", stringKey)) as PdfNumber).IntValue();
                if ((flags & 2) > 0)
                    isVisible = false;
            }

            if (!flatten && subtype == PdfNamedAction.b("", stringKey)) {
                // Without a page there is no document, so the XFA lookup is skipped.
                document = page != null ? page.Page.Document as EditablePdfDocument : null;
                if (document != null) {
                    form = document.Form as PdfFormWidget;
                    if (form != null && form.IsXFAForm && form.XFAForm != null) {
                        // BuildPathName gives the key used with the XFA form's indexer. A null
                        // result leaves the field untouched.
                        path = BuildPathName(field);
                        xfaValue = form.XFAForm[path];
                        if (xfaValue != null) {
                            if (!field.ContainsName(PdfNamedAction.b("", stringKey)))
                                field.izx(PdfNamedAction.b("", stringKey), (IEnabledState)new PdfString(xfaValue));
                            field.izx(PdfNamedAction.b("", stringKey), (IEnabledState)new PdfString(xfaValue));
                            // A field that has an XFA value is drawn even if its flags hid it.
                            if (!isVisible)
                                isVisible = true;
                        }
                    }
                }
            }

            // The seven subtype names drawn when not flattening.
            bool isStandardSubtype = subtype == PdfNamedAction.b("", stringKey)
                || subtype == PdfNamedAction.b("", stringKey)
                || subtype == PdfNamedAction.b("", stringKey)
                || subtype == PdfNamedAction.b("", stringKey)
                || subtype == PdfNamedAction.b("", stringKey)
                || subtype == PdfNamedAction.b("", stringKey)
                || subtype == PdfNamedAction.b("", stringKey);
            // When flattening, only two subtype names qualify; otherwise any of the standard seven
            // does.
            bool shouldDraw = flatten
                ? (subtype == PdfNamedAction.b("", stringKey) || subtype == PdfNamedAction.b("", stringKey))
                : isStandardSubtype;

            // Hidden or non-qualifying fields produce no output, and the loop moves on to the next
            // entry.
            if (!shouldDraw || !isVisible)
                continue;

            // The first route: the field's own entry is enough to draw it with its own bounds and
            // subtype.
            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                WriteAppearance(field, bounds, subtype);
            }
            else if (!field.ContainsName(PdfNamedAction.b("", stringKey)) && field.ContainsName(PdfNamedAction.b("", stringKey))) {
                // Only an indirect parent reference is followed. A direct value on this route
                // draws nothing.
                if (field.izy(PdfNamedAction.b("", stringKey)) is IndirectObjectEntry) {
                    parent = (field.izy(PdfNamedAction.b("", stringKey)) as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;
                    if (parent != null) {
                        drawn = false;
                        if (parent.ContainsName(PdfNamedAction.b("", stringKey))) {
                            WriteAppearance(parent, bounds, subtype);
                            drawn = true;
                        }
                        // The parent is drawn with the field's bounds. If the field has its own
                        // copy of one entry, that copy replaces the parent's during
                        // WriteFormAppearance, so the parent's content is rendered with the
                        // field's value.
                        if (parent.ContainsName(PdfNamedAction.b("", stringKey)) && parent.ContainsName(PdfNamedAction.b("", stringKey)) && !IsTextClipping()) {
                            savedEntry = null;
                            if (field.ContainsName(PdfNamedAction.b("", stringKey))) {
                                savedEntry = parent.izy(PdfNamedAction.b("", stringKey));
                                parent.izx(PdfNamedAction.b("", stringKey), field.izy(PdfNamedAction.b("", stringKey)));
                            }
                            WriteFormAppearance(parent, bounds);
                            // The parent's earlier value is put back only when it had one.
                            if (savedEntry != null)
                                parent.izx(PdfNamedAction.b("", stringKey), savedEntry);
                            drawn = true;
                        }
                        // If the parent drew nothing, the field itself is tried with the same two
                        // conditions used by the last two routes below.
                        if (!drawn) {
                            if (field.ContainsName(PdfNamedAction.b("", stringKey)) && field.ContainsName(PdfNamedAction.b("", stringKey))) {
                                WriteFormAppearance(field, bounds);
                            }
                            else if (field.ContainsName(PdfNamedAction.b("", stringKey)) && !field.ContainsName(PdfNamedAction.b("", stringKey))) {
                                parentNumber = field.izy(PdfNamedAction.b("", stringKey)) as PdfNumber;
                                // Drawing on this route happens only when the number equals 4.
                                if (parentNumber != null && parentNumber.IntValue() == 4)
                                    WriteFormAppearance(field, bounds);
                            }
                        }
                    }
                }
            }
            else if (subtype == PdfNamedAction.b("", stringKey) && fieldType == PdfNamedAction.b("", stringKey)) {
                // Bracketing DrawXObject in a save and restore keeps its graphics state changes
                // from carrying into later fields.
                SaveGraphicsState();
                DrawXObject(null, null, bounds, 0, subtype);
                RestoreGraphicsState();
            }
            else if (field.ContainsName(PdfNamedAction.b("", stringKey)) && field.ContainsName(PdfNamedAction.b("", stringKey))) {
                // The field holds both entries, so it is drawn directly with its own bounds.
                WriteFormAppearance(field, bounds);
            }
            else if (field.ContainsName(PdfNamedAction.b("", stringKey)) && !field.ContainsName(PdfNamedAction.b("", stringKey))) {
                number = field.izy(PdfNamedAction.b("", stringKey)) as PdfNumber;
                // The same equals-4 gate as in the parent fallback.
                if (number != null && number.IntValue() == 4)
                    WriteFormAppearance(field, bounds);
            }
        }
    }
}

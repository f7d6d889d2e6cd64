internal partial class PageContentRenderer : System.IDisposable, IRenderTarget
{
    /// <summary>
    /// Walks the annotation array in index order and, for each entry, first gathers its type names,
    /// bounds, border and visibility. It then filters the entry on subtype and the printing flag.
    /// Finally it picks one drawing route: DrawAppearance, drawing through a parent dictionary,
    /// DrawWidget, or DrawAnnotation. Every entry ends either drawn through one of these routes or
    /// skipped with continue.
    /// </summary>
    private void ProcessFields(PdfArray annotations, bool printing)
    {
        // These locals are declared once and reused for every entry, and most are assigned only
        // when their key is present. So bounds and border can keep the values from an earlier
        // entry when the current entry lacks those keys.
        PdfDictionary annotation = default;
        string subtype = default, fieldType = default;
        PdfName fieldTypeName = default, subtypeName = default;
        PdfDictionary characteristics = default;
        PdfArray rect = default;
        PdfObject entry = default;
        PdfDictionary entryDictionary = default;
        bool visible = default;
        int flags = default;
        PdfFileDocument document = default;
        LanvoDex.Widget.PdfFormWidget form = default;
        string xfaValue = default;
        PdfDictionary parent = default;
        bool handled = default;
        PdfObject savedEntry = default;
        PdfNumber number = default, fieldNumber = default;
        System.Drawing.RectangleF bounds;
        PdfArray border;
        int index;
        string fieldName;

        // The first entry that has no bounds or border key therefore sees an empty rectangle and
        // an empty array.
        bounds = default(System.Drawing.RectangleF);
        border = new PdfArray();
        for (index = 0; index < annotations.Count(); index++)
        {
            annotation = null;
            // An item may be an indirect reference or an inline dictionary, and both forms are
            // brought to a dictionary before any key lookups.
            if (annotations.GetItem(index) is PdfReference)
            {
                annotation = (annotations.GetItem(index) as PdfReference).Resolve() as PdfDictionary;
            }
            else
            {
                annotation = annotations.GetItem(index) as PdfDictionary;
            }
            // The two type strings are reset for each entry, so the subtype and field-type
            // comparisons below never see the previous entry's values.
            subtype = string.Empty;
            fieldType = "";

            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                fieldTypeName = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfName;
                // The field type is taken only from a direct name; a reference there is not
                // resolved, so fieldType stays empty.
                if (PdfName.AreNotEqual(fieldTypeName, null))
                {
                    fieldType = fieldTypeName.GetValue();
                }
            }

            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                subtypeName = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfName;
                // Unlike the field type, the subtype falls back to resolving a reference when the
                // entry is not a direct name.
                if (PdfName.AreEqual(subtypeName, null))
                {
                    subtypeName = (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference).Resolve() as PdfName;
                }
                subtype = subtypeName.GetValue();
            }

            // The characteristics dictionary may be inline or referenced, and its string entry is
            // read in either form.
            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                characteristics = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfDictionary;
                if (characteristics == null)
                {
                    characteristics = (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference).Resolve() as PdfDictionary;
                }
                if (characteristics.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    if (characteristics.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfString)
                    {
                        (characteristics.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfString).GetValue();
                    }
                    else if (characteristics.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfReference)
                    {
                        ((characteristics.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference).Resolve() as PdfString).GetValue();
                    }
                }
            }

            // The rectangle entry may be a reference, a direct array, or anything else, which
            // becomes an empty array. GetBounds then turns the result into the RectangleF passed
            // to every drawing call below.
            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                if (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfReference)
                {
                    rect = (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference).Resolve() as PdfArray;
                }
                else if (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfArray)
                {
                    rect = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfArray;
                }
                else
                {
                    rect = new PdfArray();
                }
                bounds = rect.GetBounds();
            }

            // Border accepts a direct array or a reference that resolves to one; any other form
            // leaves border null for this entry.
            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                border = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfArray;
                if (border == null && annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfReference)
                {
                    border = (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference).Resolve() as PdfArray;
                }
            }

            // The entry is followed through at most one reference, and its numeric value is read
            // only when the result is a dictionary.
            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                entry = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1));
                if (entry is PdfReference)
                {
                    entry = (entry as PdfReference).Resolve();
                }
                if (entry is PdfDictionary)
                {
                    entryDictionary = entry as PdfDictionary;
                    if (entryDictionary.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                    {
                        (entryDictionary.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfNumber).FloatValue();
                    }
                }
            }

            // Entries start visible, and the integer flags clear visibility when the bit with
            // value 2 is set. For example, flags 6 gives 6 & 2 = 2, so the entry is hidden, while
            // flags 4 gives 4 & 2 = 0, so it stays visible.
            visible = true;
            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                flags = (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfNumber).IntValue();
                if ((flags & 2) > 0)
                {
                    visible = false;
                }
            }

            // Only on screen, and only for one subtype, the field value is taken from the XFA data
            // of the owning document's form. When Page is null, document is null and this step is
            // skipped.
            if (!printing && subtype == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                if (Page != null)
                {
                    document = Page.GetOwner().Document as PdfFileDocument;
                }
                else
                {
                    document = null;
                }

                if (document != null)
                {
                    form = document.Form as LanvoDex.Widget.PdfFormWidget;
                    if (form != null && form.IsXFAForm && form.XFAForm != null)
                    {
                        // ResolveText supplies the field name used as the key into the XFA data.
                        fieldName = ResolveText(annotation);
                        xfaValue = form.XFAForm[fieldName];
                        // A null value means the XFA data holds nothing for this name, and the
                        // annotation is left unchanged. Otherwise the value is written into the
                        // annotation as a PdfString, and the entry is forced visible even if its
                        // flags hid it.
                        if (xfaValue != null)
                        {
                            if (!annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                            {
                                annotation.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(xfaValue));
                            }
                            annotation.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1), new PdfString(xfaValue));
                            if (!visible)
                            {
                                visible = true;
                            }
                        }
                    }
                }
            }

            // When not printing, only the six subtypes listed here get past this filter. When
            // printing, the outer test is always true, so only the two subtypes in the inner test
            // pass. For example, a printed entry of one of the six subtypes is skipped unless it
            // is also one of the two.
            if (printing
                || !(subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)
                    || subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)
                    || subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)
                    || subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)
                    || subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)
                    || subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                if (!printing
                    || !(subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)
                        || subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    continue;
                }
            }

            // Visibility is checked after the filter, so an entry made visible by the XFA step
            // above is still drawn.
            if (!visible)
            {
                continue;
            }

            // An entry holding this key is drawn only through DrawAppearance with its bounds and
            // subtype.
            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                DrawAppearance(annotation, bounds, subtype);
                continue;
            }

            // This branch covers entries that lack one key but carry another; that entry must be a
            // reference resolving to a parent dictionary, or the entry is skipped.
            if (!annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1))
                && annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                if (!(annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) is PdfReference))
                {
                    continue;
                }
                parent = (annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfReference).Resolve() as PdfDictionary;
                if (parent == null)
                {
                    continue;
                }

                // handled records whether the parent produced any output. The parent can go
                // through both DrawAppearance and DrawWidget in the same pass.
                handled = false;
                if (parent.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    DrawAppearance(parent, bounds, subtype);
                    handled = true;
                }

                // The parent is drawn as a widget only when it holds both keys and IsCancelled
                // reports no cancellation.
                if (parent.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1))
                    && parent.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1))
                    && !IsCancelled())
                {
                    // When the annotation has this key, its value is copied onto the parent for
                    // the DrawWidget call. The parent's earlier value is then written back, but
                    // only when that value was non-null.
                    savedEntry = null;
                    if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                    {
                        savedEntry = parent.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1));
                        parent.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1), annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)));
                    }
                    DrawWidget(parent, bounds);
                    if (savedEntry != null)
                    {
                        parent.SetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1), savedEntry);
                    }
                    handled = true;
                }

                if (handled)
                {
                    continue;
                }

                // If the parent produced nothing, the annotation itself is drawn as a widget when
                // it holds both keys.
                if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1))
                    && annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    DrawWidget(annotation, bounds);
                    continue;
                }

                // The last fallback needs one key present and another absent, plus a PdfNumber
                // entry equal to 4. A non-number or any other value skips the entry.
                if (!annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1))
                    || annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
                {
                    continue;
                }
                number = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfNumber;
                if (number == null)
                {
                    continue;
                }
                if (number.IntValue() != 4)
                {
                    continue;
                }
                DrawWidget(annotation, bounds);
                continue;
            }

            // This subtype and field-type pair is drawn by DrawAnnotation with no dictionaries.
            // SaveState and RestoreState bracket the call so its graphics-state changes do not
            // carry into later entries.
            if (subtype == LanvoDex.Actions.PdfNamedAction.b("", 1)
                && fieldType == LanvoDex.Actions.PdfNamedAction.b("", 1))
            {
                SaveState();
                DrawAnnotation(null, null, bounds, 0, subtype);
                RestoreState();
                continue;
            }

            // Entries that took none of the earlier routes get the same widget fallbacks as the
            // parent branch, first the two-key check.
            if (annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1))
                && annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                DrawWidget(annotation, bounds);
                continue;
            }

            // Then comes the numeric test: one key present, another absent, and a PdfNumber equal
            // to 4.
            if (!annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1))
                || annotation.ContainsName(LanvoDex.Actions.PdfNamedAction.b("", 1)))
            {
                continue;
            }
            fieldNumber = annotation.GetEntry(LanvoDex.Actions.PdfNamedAction.b("", 1)) as PdfNumber;
            if (fieldNumber == null)
            {
                continue;
            }
            if (fieldNumber.IntValue() != 4)
            {
                continue;
            }
            DrawWidget(annotation, bounds);
        }
    }
}

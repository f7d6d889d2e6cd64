/*
 * Walks an array of form field entries, resolves each element to a dictionary, reads its entries
 * into local type, subtype, bounds and visibility state, and then picks how to render it.
 * Rendering goes to ProcessPageNode, DrawLayer, WriteFieldAppearance or WrapTextLines, depending
 * on which entries the field has. The method shares the fillAlpha field with those calls. For one
 * field type it lowers fillAlpha to 125 before drawing and restores the saved value afterwards, so
 * that field's drawing uses the reduced alpha. Every lookup key and compared name comes from
 * PdfNamedAction.b.
 */
using System;
using System.Drawing;
using LanvoDex.Widget;

internal partial class Type3GlyphRenderer : IDisposable, IDrawState
{
    /// <summary>
    /// Each element of fields must resolve to a PdfDictionary, either directly or through a
    /// PdfReference. Any other element leaves field null, and the first HasKey call then throws.
    /// </summary>
    private void WalkFieldTree(PdfArray fields)
    {
        // Every key passed to HasKey, kjc and kjb below, and every name compared against fieldType
        // or subtype, is produced by PdfNamedAction.b from an empty string and this index.
        int keyIndex = 6;
        // Declared outside the loop, so a field without the bounds entry is drawn with the
        // previous field's bounds. The first field starts with an empty rectangle.
        RectangleF bounds = default(RectangleF);
        PdfArray kids = new PdfArray();
        for (int index = 0; index < fields.GetCount(); index++)
        {
            PdfDictionary field = null;
            if (fields.apov(index) is PdfReference)
            {
                field = (fields.apov(index) as PdfReference).amal() as PdfDictionary;
            }
            else
            {
                field = fields.apov(index) as PdfDictionary;
            }

            string fieldType = string.Empty;
            // Defaults to 255, but it is only written back into fillAlpha under the same fieldType
            // comparison that saved it.
            int savedAlpha = 255;
            string subtype = "";

            if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
            {
                PdfName2 subtypeName = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfName2;
                if (subtypeName != null)
                {
                    subtype = subtypeName.aeem();
                }
            }

            // This entry must be a name or a reference to one. Any other object makes the
            // reference cast null, and amal then throws.
            if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
            {
                PdfName2 typeName = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfName2;
                if (typeName == null)
                {
                    typeName = (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfName2;
                }
                fieldType = typeName.aeem();
                // The alpha change applies to the current field only: the old value is saved here
                // and restored at the end of the loop body, after every draw call for this field.
                if (fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                {
                    savedAlpha = fillAlpha;
                    fillAlpha = 125;
                }
            }

            if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
            {
                PdfDictionary state = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfDictionary;
                if (state == null)
                {
                    state = (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfDictionary;
                }
                if (state.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                {
                    if (state.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfString)
                    {
                        (state.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfString).mqn();
                    }
                    else if (state.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfReference)
                    {
                        ((state.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfString).mqn();
                    }
                }
            }

            // The entry may be a direct array or a reference to one. Any other object falls back
            // to an empty PdfArray before conversion with ToRectangle.
            if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
            {
                PdfArray rect;
                if (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfReference)
                {
                    rect = (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfArray;
                }
                else if (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfArray)
                {
                    rect = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfArray;
                }
                else
                {
                    rect = new PdfArray();
                }
                bounds = rect.ToRectangle();
            }

            if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
            {
                kids = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfArray;
                if (kids == null && field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfReference)
                {
                    kids = (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfArray;
                }
            }

            if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
            {
                PdfObject2 entry = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex));
                if (entry is PdfReference)
                {
                    entry = (entry as PdfReference).amal();
                }
                if (entry is PdfDictionary)
                {
                    PdfDictionary entryDict = entry as PdfDictionary;
                    if (entryDict.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                    {
                        (entryDict.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).aeeb();
                    }
                }
            }

            // Visibility starts as drawable, so a field with no flags entry is always considered
            // for drawing.
            bool draw = true;
            if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
            {
                // The flags entry is cast straight to PdfNumber, so an entry held as a reference
                // yields null, and aeea then throws.
                int flags = (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber).aeea();
                // Bit 1 takes precedence over the hiding bits. For example, flags 3 keeps draw
                // true even though bit 2 is set, while flags 34 (bits 2 and 32) sets it false, and
                // flags 0 leaves it true.
                if ((flags & 1) == 1)
                {
                    draw = true;
                }
                else if ((flags & 2) == 2)
                {
                    draw = false;
                }
                else if ((flags & 32) == 32)
                {
                    draw = false;
                }
            }

            // For this field type an XFA form value, when present, replaces the field's stored
            // value and forces draw to true, overriding the flag bits read above. The document is
            // reached through Page, and the branch does nothing when Page, the document or the XFA
            // form is missing.
            if (fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
            {
                PdfDocumentFile document = Page != null ? Page.zvm().Document as PdfDocumentFile : null;
                if (document != null)
                {
                    PdfFormWidget form = document.Form as PdfFormWidget;
                    if (form != null && form.IsXFAForm && form.XFAForm != null)
                    {
                        // xva(field) gives the name used as the key into the XFA form. A null
                        // result from the indexer leaves the field unchanged.
                        string fieldName = xva(field);
                        string value = form.XFAForm[fieldName];
                        if (value != null)
                        {
                            if (!field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                            {
                                field.kjb(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), (PdfObject2)new PdfString(value));
                            }
                            field.kjb(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), (PdfObject2)new PdfString(value));
                            draw = true;
                        }
                    }
                }
            }

            // Only fields whose type matches one of these nine names are rendered. Any other type,
            // including an empty fieldType from a field with no type entry, is skipped.
            if (fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                || fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
            {
                if (draw)
                {
                    // The branches form a priority chain: an appearance entry wins, then the entry
                    // pair tested next, then the type and subtype match, and then the two
                    // fallbacks that write or wrap text.
                    if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                    {
                        PdfDictionary appearance = null;
                        if (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfDictionary)
                        {
                            appearance = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfDictionary;
                        }
                        else if (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfReference)
                        {
                            appearance = (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfDictionary;
                        }

                        PdfStream stream = null;
                        // A stream is picked up only when the appearance entry is a reference. A
                        // stream stored directly in the dictionary leaves stream null, and the
                        // field goes to the three-argument ProcessPageNode.
                        if (appearance != null && appearance.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfReference)
                        {
                            stream = (appearance.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfStream;
                        }
                        if (stream != null)
                        {
                            stream.WriteObjectTree();
                        }

                        // A resolved stream whose bytes are exactly 3 long takes this path. Before
                        // ProcessPageNode is called with draw, one entry from the field's parent
                        // dictionary, if present there, is copied onto the field.
                        if (stream != null && stream.GetBytes().Length == 3)
                        {
                            PdfDictionary parent = null;
                            if (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfDictionary)
                            {
                                parent = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfDictionary;
                            }
                            else if (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) is PdfReference)
                            {
                                parent = (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfReference).amal() as PdfDictionary;
                            }
                            if (parent != null && parent.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                            {
                                field.kjb(LanvoDex.Actions.PdfNamedAction.b("", keyIndex), parent.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)));
                            }
                            ProcessPageNode(field, bounds, fieldType, draw);
                        }
                        else
                        {
                            ProcessPageNode(field, bounds, fieldType);
                        }
                    }
                    else if (!field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        && field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                    {
                        ProcessPageNode(field, bounds, fieldType, draw);
                    }
                    else if (fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex)
                        && subtype == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                    {
                        xvb();
                        DrawLayer((PdfDictionary)null, (PdfDictionary)null, bounds, 0, fieldType);
                        xva();
                    }
                    else if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        && field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        && draw)
                    {
                        WriteFieldAppearance(field, bounds);
                    }
                    else if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        && !field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)))
                    {
                        // A numeric entry equal to 4 selects WriteFieldAppearance. Otherwise the
                        // name entry is compared, and that cast assumes a PdfName2: any other
                        // object makes aeem throw.
                        PdfNumber number = field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfNumber;
                        if (number != null && number.aeea() == 4)
                        {
                            WriteFieldAppearance(field, bounds);
                        }
                        else if (field.HasKey(LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                            && (field.kjc(LanvoDex.Actions.PdfNamedAction.b("", keyIndex)) as PdfName2).aeem() == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
                        {
                            WrapTextLines(field, bounds);
                        }
                    }
                }
            }

            // This restore is guarded by the same comparison as the save, so fillAlpha returns to
            // its prior value before the next field is read.
            if (fieldType == LanvoDex.Actions.PdfNamedAction.b("", keyIndex))
            {
                fillAlpha = savedAlpha;
            }
        }
    }
}

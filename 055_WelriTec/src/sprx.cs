/*
 * Writes paragraph and character formatting, including revision marks, through nzz: most methods
 * call nzz.ᜃ, write values with nzz.ᜀ or the three-argument nzz.ᜁ, and end with a parameterless
 * nzz.ᜁ(). Every name passed comes from ColumnCollection.b, paired with the odc entry found under
 * that same name. The revision helpers write an id taken from the shared counter oco via ofa, an
 * author and usually a date, and leave their element for the caller to end. ᜅ(ParagraphFormat) and
 * ᜃ(CharacterFormat) then write the earlier format inside it before ending the nesting.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Tables;
using WelriTec.Formatting;

internal partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Acts only when the format holds value 1145; the inner write is skipped when MirrorIndents is
    /// true, so the element is still started and ended but without that value.
    /// </summary>
    private void ᜇ(ParagraphFormat format)
    {
        if (format.HasValue(1145))
        {
            nzz.ᜃ(ColumnCollection.b("", 17), odc[ColumnCollection.b("", 17)]);
            if (!format.MirrorIndents)
            {
                nzz.ᜀ(ColumnCollection.b("", 17), ColumnCollection.b("", 17), odc[ColumnCollection.b("", 17)], ColumnCollection.b("", 17));
            }
            nzz.ᜁ();
        }
    }

    /// <summary>
    /// Same shape as ᜇ, keyed on value 1410, with the inner write skipped when SuppressAutoHyphens
    /// is true.
    /// </summary>
    private void ᜆ(ParagraphFormat format)
    {
        if (format.HasValue(1410))
        {
            nzz.ᜃ(ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)]);
            if (!format.SuppressAutoHyphens)
            {
                nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
            }
            nzz.ᜁ();
        }
    }

    /// <summary>
    /// Post-increment returns the counter's current value and advances it, so if oco is 5 the call
    /// returns "5" and leaves 6; successive revision headers therefore get consecutive ids.
    /// </summary>
    internal String ofa()
    {
        int id = oco++;
        return id.ToString();
    }

    /// <summary>
    /// Returns true when the item carries an insert or delete revision, after writing a revision
    /// header for it; the header is not ended here.
    /// </summary>
    private Boolean ᜁ(ParagraphBase paragraphItem)
    {
        if (paragraphItem.IsInsertRevision)
        {
            ᜀ(ColumnCollection.b("", 1), paragraphItem);
            return true;
        }
        else if (paragraphItem.IsDeleteRevision)
        {
            ᜀ(ColumnCollection.b("", 1), paragraphItem);
            return true;
        }
        return false;
    }

    /// <summary>
    /// The author falls back in order: the revision's own author if non-empty, then the document's
    /// built-in Author, then empty, and an empty result means no author value is written.
    /// </summary>
    private void ᜀ(String elementName, ParagraphBase paragraphItem)
    {
        nzz.ᜃ(elementName, odc[ColumnCollection.b("", 16)]);
        nzz.ᜁ(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], this.ofa());
        // Whether the insert or the delete revision supplies author and date depends on the
        // character format, so a null item counts as not an insert.
        Boolean isInsert = paragraphItem != null && paragraphItem.CharacterFormat.IsInsertRevision;
        String author = null;
        if (paragraphItem != null)
        {
            String revisionAuthor = isInsert
                ? paragraphItem.CharacterFormat.InsertRevision.ᜊ()
                : paragraphItem.CharacterFormat.DeleteRevision.ᜊ();
            if (!string.IsNullOrEmpty(revisionAuthor))
            {
                author = revisionAuthor;
            }
        }
        if (author == null)
        {
            if (nzy.BuiltinDocumentProperties != null)
            {
                author = nzy.BuiltinDocumentProperties.Author;
            }
            else
            {
                author = String.Empty;
            }
        }
        if (!string.IsNullOrEmpty(author))
        {
            nzz.ᜁ(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], author);
        }
        // With a null item, as from ᜅ(String), no date is written, so the header holds only an id
        // and possibly the document author.
        if (paragraphItem != null)
        {
            DateTime date = isInsert
                ? paragraphItem.CharacterFormat.InsertRevision.ᜋ()
                : paragraphItem.CharacterFormat.DeleteRevision.ᜋ();
            nzz.ᜁ(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)], yd.ᜄ(date));
        }
    }

    /// <summary>
    /// Writes a revision header that uses only the document-level author, with no date.
    /// </summary>
    private void ᜅ(String elementName)
    {
        ᜀ(elementName, default(ParagraphBase));
    }

    /// <summary>
    /// Unlike the ParagraphBase overload, the author from revision.ᜊ() is written even when null or
    /// empty, and the date is always written.
    /// </summary>
    private void ᜀ(String elementName, sprḡ revision)
    {
        nzz.ᜃ(elementName, odc[ColumnCollection.b("", 13)]);
        nzz.ᜁ(ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)], this.ofa());
        nzz.ᜁ(ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)], revision.ᜊ());
        DateTime date = (revision.ᜋ());
        nzz.ᜁ(ColumnCollection.b("", 13), odc[ColumnCollection.b("", 13)], yd.ᜄ(date));
    }

    /// <summary>
    /// Two levels are started here, the revision header and a nested element, and the two closing
    /// calls end them innermost first.
    /// </summary>
    private void ᜅ(ParagraphFormat format)
    {
        ᜀ(ColumnCollection.b("", 16), format.FormatRevision);
        nzz.ᜃ(ColumnCollection.b("", 16), odc[ColumnCollection.b("", 16)]);
        // The earlier paragraph format is recovered from FormatRevision.ᜀ() with an as-cast, so
        // any other type arrives as null.
        this.ᜀ(format.FormatRevision.ᜀ() as ParagraphFormat, default(Paragraph), true);
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// The header from ᜀ is the only level here, so one closing call suffices after the earlier
    /// character format is written by ᜊ.
    /// </summary>
    private void ᜃ(CharacterFormat format)
    {
        ᜀ(ColumnCollection.b("", 14), format.FormatRevision);
        ᜊ(format.FormatRevision.ᜀ() as CharacterFormat);
        nzz.ᜁ();
    }

    /// <summary>
    /// Starts a header with no date plus one nested element, writes formatting inside only when
    /// value 380 or 390 is present, then ends both.
    /// </summary>
    private void ᜂ(CharacterFormat format)
    {
        ᜅ(ColumnCollection.b("", 2));
        nzz.ᜃ(ColumnCollection.b("", 2), odc[ColumnCollection.b("", 2)]);
        if (format.HasValue(380) || format.HasValue(390))
        {
            ᜁ(format);
        }
        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// When kjh() holds, each element node in XmlProps is copied to the XmlWriter from nzz.ᜂ();
    /// text, whitespace and comment nodes are skipped.
    /// </summary>
    private void ᜀ(FormatBase format)
    {
        if (format.kjh())
        {
            // The count is read once before the loop, so the list must not change while nodes are
            // written.
            Int32 count = format.XmlProps.Count;
            Int32 i;
            for (i = 0; i < count; i++)
            {
                XmlNode node = format.XmlProps[i];
                if (node.NodeType == XmlNodeType.Element)
                {
                    node.WriteTo(nzz.ᜂ());
                }
            }
        }
    }

    /// <summary>
    /// Runs only when key 1020 is present; the switch has one branch per listed alignment and a
    /// default branch for any other value.
    /// </summary>
    private void ᜀ(ParagraphFormat format, IParagraphStyle style)
    {
        if (format.HasKey(1020))
        {
            nzz.ᜃ(ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)]);
            HorizontalAlignment alignment = (format.HorizontalAlignment);
            switch (alignment)
            {
                case HorizontalAlignment.Center:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
                case HorizontalAlignment.Right:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
                case HorizontalAlignment.Justify:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
                case HorizontalAlignment.Distribute:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
                case HorizontalAlignment.HightKashida:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
                case HorizontalAlignment.LowKashida:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
                case HorizontalAlignment.MediumKashida:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
                default:
                    {
                        nzz.ᜀ(ColumnCollection.b("", 11), ColumnCollection.b("", 11), odc[ColumnCollection.b("", 11)], ColumnCollection.b("", 11));
                    }
                    break;
            }
            nzz.ᜁ();
        }
    }

    /// <summary>
    /// The wrapper element is written when any of the six indent keys is present, and inside it
    /// each value is written only if its own key is set.
    /// </summary>
    private void ᜄ(ParagraphFormat format)
    {
        if (format.HasKey(1160) || format.HasKey(1150) || format.HasKey(1170)
            || format.HasKey(1165) || format.HasKey(1155) || format.HasKey(1175))
        {
            nzz.ᜃ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)]);
            if (format.HasKey(1165))
            {
                // Character-based indents are scaled by 100 and the others by 20, so
                // LeftIndentChars 1.5 gives 150 and LeftIndent 36 gives 720.
                nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(format.LeftIndentChars * 100f));
            }
            if (format.HasKey(1160))
            {
                nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(format.LeftIndent * 20f));
            }
            if (format.HasKey(1155))
            {
                nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(format.RightIndentChars * 100f));
            }
            if (format.HasKey(1150))
            {
                nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(format.RightIndent * 20f));
            }
            if (format.HasKey(1175))
            {
                // A negative first-line value is negated before scaling, so -2 chars gives 200 and
                // -18 gives 360; the written number is never negative.
                if (format.FirstLineIndentChars < 0f)
                {
                    nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(-1f * format.FirstLineIndentChars * 100f));
                }
                else
                {
                    nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(format.FirstLineIndentChars * 100f));
                }
            }
            if (format.HasKey(1170))
            {
                if (format.FirstLineIndent < 0f)
                {
                    nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(-1f * format.FirstLineIndent * 20f));
                }
                else
                {
                    nzz.ᜁ(ColumnCollection.b("", 7), odc[ColumnCollection.b("", 7)], ᜁ(format.FirstLineIndent * 20f));
                }
            }
            nzz.ᜁ();
        }
    }
}

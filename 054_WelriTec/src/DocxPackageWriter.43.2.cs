/*
 * Emits document-protection, variable, note-position, web-settings and nested shape markup through
 * the shared this.writer field, looks up namespaces in this.namespaceMap, and adds finished
 * streams to this.archive. WriteSettings is the one method here that replaces both shared fields.
 * It loads namespaceMap, points writer at a fresh MemoryStream, writes its body, calls
 * WriteSectionProperties for each shape, and then hands that stream to the archive. The other
 * methods write into whichever stream writer holds when they run. WriteEmbeddedParts instead
 * copies a stream from the source package into the archive without going through writer.
 */
using System;
using System.IO;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Maps the protection type to a value string. Any type other than the four listed leaves value
    /// empty, and then nothing is written at all, not even the enforce flag or the hash data.
    /// </summary>
    private void WriteDocumentProtection(ProtectionType protectionType, bool enforce)
    {
        string value = string.Empty;
        switch (protectionType)
        {
            case ProtectionType.AllowOnlyComments:
                value = BookmarkStart.b("䔅奇圉䄋娍", 19);
                break;
            case ProtectionType.AllowOnlyFormFields:
                value = BookmarkStart.b("䔅奇圉䄋娍丏", 19);
                break;
            case ProtectionType.AllowOnlyRevisions:
                value = BookmarkStart.b("䔅奇圉䄋娍丑亓夕䝇", 19);
                break;
            case ProtectionType.AllowOnlyReading:
                value = BookmarkStart.b("僑呓䕕丗乙", 19);
                break;
        }
        if (value != string.Empty)
        {
            // The aexr calls that follow sit between this aexu and the aexs at the end, so they
            // all belong to one element. The enforce flag only picks between two literal strings.
            this.writer.aexu(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)]);
            this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], value);
            this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], enforce ? BookmarkStart.b("丗乛", 19) : BookmarkStart.b("僑呓", 19));
            // Hash data is added only when LegacyHash is nonzero, so a zero LegacyHash gives
            // protection output with no salt or hash. The literals 4 and 100000 are written as the
            // decimal text "4" and "100000".
            if (this.document.LegacyHash != 0U)
            {
                HashGenerator hashGenerator = new HashGenerator();
                this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], BookmarkStart.b("䨇䰉", 19));
                this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], BookmarkStart.b("丗乛", 19));
                this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], BookmarkStart.b("丗乛", 19));
                this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], 4.ToString());
                this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], 100000.ToString());
                // The hash is computed from this salt, so the written hash and salt must come from
                // this same pair of calls, or they would not match each other. Both are stored as
                // Base64, so the 16 salt bytes become a 24-character string.
                byte[] salt = hashGenerator.cns(16);
                byte[] hash = hashGenerator.cns(salt, this.document.LegacyHash);
                this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], Convert.ToBase64String(hash));
                this.writer.aexr(BookmarkStart.b("丗乛", 19), this.namespaceMap[BookmarkStart.b("丗乛", 19)], Convert.ToBase64String(salt));
            }
            this.writer.aexs();
        }
    }

    /// <summary>
    /// Writes one outer element and, inside it, one child per key holding the key and its value. An
    /// empty collection still produces the outer element with no children.
    /// </summary>
    private void WriteVariables(VariableCollection variables)
    {
        this.writer.aexu(BookmarkStart.b("丕", 18), this.namespaceMap[BookmarkStart.b("丕", 18)]);
        string value = string.Empty;
        foreach (string text in variables.Items.Keys)
        {
            if (variables.Items.ContainsKey(text))
            {
                value = variables.Items[text];
            }
            // Every inner aexu is closed by the aexs at the end of the same iteration, which keeps
            // each key and value pair in its own child.
            this.writer.aexu(BookmarkStart.b("丕", 18), this.namespaceMap[BookmarkStart.b("丕", 18)]);
            this.writer.aexr(BookmarkStart.b("丕", 18), this.namespaceMap[BookmarkStart.b("丕", 18)], text);
            this.writer.aexr(BookmarkStart.b("丕", 18), this.namespaceMap[BookmarkStart.b("丕", 18)], value);
            this.writer.aexs();
        }
        this.writer.aexs();
    }

    /// <summary>
    /// Delegates to WriteNoteOptions with no section and false, so this uses whatever path that
    /// method takes for a null section.
    /// </summary>
    private void WriteDefaultSection()
    {
        this.WriteNoteOptions((Section)null, false);
    }

    /// <summary>
    /// Writes only when EndnoteOptions.Position is the enum's zero value. Any other position
    /// returns before anything is written.
    /// </summary>
    private void WriteEndnoteProperties()
    {
        if (this.document.EndnoteOptions.Position != 0)
        {
            return;
        }
        this.writer.aexu(BookmarkStart.b("丗丙", 19), this.namespaceMap[BookmarkStart.b("丗丙", 19)]);
        this.writer.aexr(BookmarkStart.b("丗丙", 19), this.namespaceMap[BookmarkStart.b("丗丙", 19)], BookmarkStart.b("丗丙", 19));
        this.writer.aexs();
    }

    /// <summary>
    /// Only PrintImmediatelyBeneathText writes its own element. For other positions this method
    /// writes nothing itself, except that a zero-valued footnote position falls through to
    /// WriteEndnoteProperties, whose output still depends on the endnote position.
    /// </summary>
    private void WriteFootnoteProperties()
    {
        if (this.document.FootnoteOptions.Position != FootnotePosition.PrintImmediatelyBeneathText)
        {
            if (this.document.FootnoteOptions.Position == 0)
            {
                this.WriteEndnoteProperties();
            }
            return;
        }
        this.writer.aexu(BookmarkStart.b("丗丙", 11), this.namespaceMap[BookmarkStart.b("丗丙", 11)]);
        this.writer.aexr(BookmarkStart.b("丗丙", 11), this.namespaceMap[BookmarkStart.b("丗丙", 11)], BookmarkStart.b("丗丙", 11));
        this.writer.aexs();
    }

    /// <summary>
    /// enabled only chooses the element name. The namespace key and the written value are the same
    /// either way, and value is written as plain decimal text, so 12 becomes "12".
    /// </summary>
    private void WriteToggleSetting(bool enabled, int value)
    {
        string a = !enabled ? BookmarkStart.b("丗丙丘", 9) : BookmarkStart.b("丗丙", 9);
        this.writer.aexu(a, this.namespaceMap[BookmarkStart.b("丗丙", 9)]);
        this.writer.aexr(BookmarkStart.b("丗丙", 9), this.namespaceMap[BookmarkStart.b("丗丙", 9)], value.ToString());
        this.writer.aexs();
    }

    private void WriteSettings()
    {
        // writer and namespaceMap are overwritten here, so a writer set up earlier is no longer
        // reachable through the field after this call. WriteSectionProperties relies on both being
        // set first.
        this.namespaceMap = this.document.DocxNameSpace.xij()[BookmarkStart.b("丗丙", 10)];
        MemoryStream memoryStream = new MemoryStream();
        this.writer = this.CreateWriter(memoryStream);
        this.writer.aext(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
        this.writer.aexs(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), null, this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
        this.writer.aexs(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), null, this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
        this.writer.aexs(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), null, this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
        this.writer.aexs(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), null, this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
        this.writer.aexs(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), null, this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
        this.writer.aexs(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), null, BookmarkStart.b("丗丙", 10));
        // Each block below is written only when its condition holds, so a document where every
        // check fails adds nothing beyond the fixed elements written above.
        if (this.document.WebSettings.ndh().Count > 0)
        {
            this.writer.aext(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            foreach (FloatingShape2 shape in this.document.WebSettings.ndh())
            {
                this.WriteSectionProperties(shape);
            }
            this.writer.aexs();
        }
        if (this.document.WebSettings.ndk())
        {
            this.writer.aext(BookmarkStart.b("丗丙", 10), BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            // This guard means GetModeName never receives None from here.
            if (this.document.WebSettings.ndj() != AlignmentKind.None)
            {
                this.writer.aexr(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)], this.GetModeName(this.document.WebSettings.ndj()));
            }
            this.writer.aexs();
        }
        if (this.document.WebSettings.ndl())
        {
            this.writer.aexu(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            this.writer.aexs();
        }
        if (this.document.WebSettings.ndn())
        {
            this.writer.aexu(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            this.writer.aexs();
        }
        if (this.document.WebSettings.ndo())
        {
            this.writer.aexu(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            this.writer.aexs();
        }
        if (this.document.WebSettings.ndp())
        {
            this.writer.aexu(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            this.writer.aexs();
        }
        if (this.document.WebSettings.ndm())
        {
            this.writer.aexu(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            this.writer.aexs();
        }
        // The value is written only when it differs from 96, so 96 produces no element, while 120
        // is written as "120".
        if (this.document.WebSettings.ndr() != 96)
        {
            this.writer.aexu(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            MarkupWriter markupWriter = this.writer;
            string name = BookmarkStart.b("丗丙", 10);
            int num = this.document.WebSettings.ndr();
            markupWriter.aext(name, num.ToString());
            this.writer.aexs();
        }
        // This is skipped for MeasureUnit.Default. Otherwise the unit passes through
        // WebSettings.ndj to get its text.
        if (this.document.WebSettings.ndq() != MeasureUnit.Default)
        {
            this.writer.aexu(BookmarkStart.b("丗丙", 10), this.namespaceMap[BookmarkStart.b("丗丙", 10)]);
            this.writer.aext(BookmarkStart.b("丗丙", 10), this.document.WebSettings.ndj(this.document.WebSettings.ndq()));
            this.writer.aexs();
        }
        // aexs and aexw run before the stream is handed to AddEntry. Calling AddEntry earlier
        // would give the archive the stream before these last writes.
        this.writer.aexs();
        this.writer.aexw();
        this.archive.AddEntry(BookmarkStart.b("丗丙", 10), memoryStream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Writes one shape, then recurses into its nef() children. The children are wrapped in an
    /// extra element only when there is at least one, so a leaf shape emits no empty wrapper.
    /// </summary>
    private void WriteSectionProperties(FloatingShape2 shape)
    {
        this.writer.aext(BookmarkStart.b("丗", 1), BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)]);
        this.writer.aexr(BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)], shape.nec().ToString());
        this.writer.aext(BookmarkStart.b("丗", 1), BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)]);
        // Each edge of nea() is multiplied by 20 before RoundToIntegerText. For example, a Left of
        // 7.5 gives 150 and a Top of 12.25 gives 245.
        this.writer.aexr(BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)], this.RoundToIntegerText(shape.nea().Left * 20f));
        this.writer.aexs();
        this.writer.aext(BookmarkStart.b("丗", 1), BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)]);
        this.writer.aexr(BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)], this.RoundToIntegerText(shape.nea().Right * 20f));
        this.writer.aexs();
        this.writer.aext(BookmarkStart.b("丗", 1), BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)]);
        this.writer.aexr(BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)], this.RoundToIntegerText(shape.nea().Top * 20f));
        this.writer.aexs();
        this.writer.aext(BookmarkStart.b("丗", 1), BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)]);
        this.writer.aexr(BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)], this.RoundToIntegerText(shape.nea().Bottom * 20f));
        this.writer.aexs();
        // Borders go out in Top, Left, Bottom, Right order with the same name and 8 for each,
        // unlike the Left, Right, Top, Bottom order used for the edges above.
        this.writer.aext(BookmarkStart.b("丗", 1), BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)]);
        this.WriteBorder(shape.neb().Top, BookmarkStart.b("丗", 1), 8);
        this.WriteBorder(shape.neb().Left, BookmarkStart.b("丗", 1), 8);
        this.WriteBorder(shape.neb().Bottom, BookmarkStart.b("丗", 1), 8);
        this.WriteBorder(shape.neb().Right, BookmarkStart.b("丗", 1), 8);
        this.writer.aexs();
        if (shape.nef().Count > 0)
        {
            this.writer.aext(BookmarkStart.b("丗", 1), BookmarkStart.b("丗", 1), this.namespaceMap[BookmarkStart.b("丗", 1)]);
            foreach (FloatingShape2 child in shape.nef())
            {
                this.WriteSectionProperties(child);
            }
            this.writer.aexs();
        }
        this.writer.aexs();
    }

    /// <summary>
    /// Does nothing when DocxPackage is null or the folder has no link under the key. Otherwise the
    /// linked stream's BaseStream() is added to the archive as is, without passing through writer.
    /// </summary>
    private void WriteEmbeddedParts()
    {
        if (this.document.DocxPackage != null)
        {
            VirtualFolder folder = this.document.DocxPackage.agzv(BookmarkStart.b("丗亙", 15));
            if (folder.Links().ContainsKey(BookmarkStart.b("丗亙", 15)))
            {
                LabeledStream labeledStream = folder.Links()[BookmarkStart.b("丗亙", 15)];
                this.archive.AddEntry(BookmarkStart.b("丗亙", 15), labeledStream.BaseStream(), false, FileAttributes.Archive);
            }
        }
    }

    /// <summary>
    /// Left, Center, Right and Justify each return their own string. Every other kind, None
    /// included, returns an empty string.
    /// </summary>
    private string GetModeName(AlignmentKind mode)
    {
        AlignmentKind kind = mode;
        if (kind != AlignmentKind.Left)
        {
            if (kind == AlignmentKind.Center)
            {
                return BookmarkStart.b("丗亗", 18);
            }
            if (kind == AlignmentKind.Right)
            {
                return BookmarkStart.b("丗亗", 18);
            }
            if (kind != AlignmentKind.Justify)
            {
                return string.Empty;
            }
            return BookmarkStart.b("丗亗", 18);
        }
        else
        {
            return BookmarkStart.b("丗亗", 18);
        }
    }
}

/*
 * Writes character formatting from a CharacterFormat through the writer field, taking element
 * names from BookmarkStart.b and namespaces from namespaceMap. Both character methods open with
 * aexu and close with a parameterless aexs, with value writes placed between. A two-argument
 * WriteParagraphFormat overload forwards to the three-argument one.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
    private void WriteCharacterFeatures(CharacterFormat A_0)
    {
        int num = 8;
        // Nothing is written at all unless the format holds key 54.
        bool flag = A_0.HasKey(54);
        if (flag)
        {
            this.writer.aexu(BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)]);
            bool allowContextualAlternates = A_0.AllowContextualAlternates;
            // The extra four-argument aexs call is made only when contextual alternates are
            // disallowed.
            if (!allowContextualAlternates)
            {
                this.writer.aexs(BookmarkStart.b("", num), BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)], BookmarkStart.b("", num));
            }
            this.writer.aexs();
        }
    }

    private void WriteCharacterColors(CharacterFormat A_0)
    {
        int num = 6;
        this.writer.aexu(BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)]);
        // The texture value is written every time, before either color.
        this.writer.aexs(BookmarkStart.b("", num), BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)], this.GetTextureValue(A_0.TextureStyle));
        // A set ForeColor is written as hex; otherwise a fixed value is written, but only if key 6
        // is present.
        bool hasForeColor = A_0.ForeColor != Color.Empty;
        if (hasForeColor)
        {
            this.writer.aexr(BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)], this.ColorToHex(A_0.ForeColor));
        }
        else
        {
            bool flag3 = A_0.HasKey(6);
            if (flag3)
            {
                this.writer.aexr(BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)], BookmarkStart.b("", num));
            }
        }
        // The background color follows the same pattern, falling back on key 9.
        bool hasTextBackgroundColor = A_0.TextBackgroundColor != Color.Empty;
        if (hasTextBackgroundColor)
        {
            this.writer.aexr(BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)], this.ColorToHex(A_0.TextBackgroundColor));
        }
        else
        {
            bool flag4 = A_0.HasKey(9);
            if (flag4)
            {
                this.writer.aexr(BookmarkStart.b("", num), this.namespaceMap[BookmarkStart.b("", num)], BookmarkStart.b("", num));
            }
        }
        this.writer.aexs();
    }

    private void WriteParagraphFormat(ParagraphFormat A_0, Paragraph A_1)
    {
        // Passes false as the third argument.
        this.WriteParagraphFormat(A_0, A_1, false);
    }
}

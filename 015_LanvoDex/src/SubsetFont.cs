/*
 * Tracks which character codes up to 256 a text uses and writes a simple font whose width list
 * spans only the lowest to highest used code. CollectCharacters must run on all text before
 * writing, because it sets the usedChars, firstChar and lastChar that FontName reads. WriteTo
 * writes the font dictionary first, since that step creates widthsElement from FontName, then the
 * widths object and the font descriptor. Initialize builds the font alias from the base name and
 * style.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text;

internal partial class SubsetFont : FontResource
{
    internal SubsetFont(RenderContext A_0, string A_1, FontStyle A_2)
        : base(A_0, A_1, A_2, false)
    {
        // One flag per code from 0 through 256. firstChar starts at 256 (Ā), the top of that
        // range, so the first collected character lowers it.
        usedChars = new bool[257];
        this.firstChar = 'Ā';
        this.fontDescriptor = new BrushPatternWriter(A_0, this);
    }

    /// <summary>
    /// Each character must be at most U+0100 to index usedChars; IsLatin1Text tests exactly that
    /// bound. firstChar only falls and lastChar only rises across calls.
    /// </summary>
    internal void CollectCharacters(string A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            char c = A_0[i];
            this.usedChars[(int)c] = true;
            if (c < this.firstChar)
            {
                this.firstChar = c;
            }
            if (c > this.lastChar)
            {
                this.lastChar = c;
            }
        }
    }

    public override void WriteTo(XrefWriter A_0)
    {
        this.WriteFontDictionary(A_0);
        this.widthsElement.WriteTo(A_0);
        this.fontDescriptor.WriteTo(A_0);
    }

    private void WriteFontDictionary(XrefWriter A_0)
    {
        A_0.RecordObject(this);
        A_0.WriteStartObject();
        A_0.WriteNamedValue("", "");
        A_0.WriteNamedValue("", "");
        A_0.WriteNamedValue("", string.Format("", this.FontAlias));
        A_0.WriteNamedInt("", (int)this.firstChar);
        A_0.WriteNamedInt("", (int)this.lastChar);
        // widthsElement is created here, so WriteTo must write the dictionary before writing
        // widthsElement.
        this.widthsElement = new NamedElement2(context, this.FontName());
        A_0.WriteNamedValue("", this.widthsElement.Key());
        A_0.WriteNamedValue("", this.fontDescriptor.Key());
        A_0.WriteNamedValue("", "");
        A_0.WriteEndObject();
        A_0.WriteEnd();
    }

    protected override void Initialize()
    {
        StringBuilder stringBuilder = new StringBuilder(this.GetBaseFontName());
        // The combined bold-and-italic test comes first; otherwise the bold-only branch would also
        // match that case.
        if ((this.FontStyle & (FontStyle.Bold | FontStyle.Italic)) == (FontStyle.Bold | FontStyle.Italic))
        {
            stringBuilder.Append("");
        }
        else if ((this.FontStyle & FontStyle.Bold) == FontStyle.Bold)
        {
            stringBuilder.Append("");
        }
        else if ((this.FontStyle & FontStyle.Italic) == FontStyle.Italic)
        {
            stringBuilder.Append("");
        }
        this.FontAlias = stringBuilder.ToString();
    }

    /// <summary>
    /// Emits one entry per code from firstChar to lastChar, with separators only between entries.
    /// </summary>
    internal override string FontName()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append("");
        for (char c = this.firstChar; c <= this.lastChar; c++)
        {
            if (this.usedChars[(int)c])
            {
                Spacing2 spacing = Handle.FontTable().uhf((int)c);
                stringBuilder.Append(this.ToGlyphSpace(spacing.Right()));
            }
            else
            {
                // Unused codes get a placeholder so every later width stays at its position; with
                // 'A' and 'C' used there are three entries, the middle one a placeholder.
                stringBuilder.Append("");
            }
            if (c < this.lastChar)
            {
                stringBuilder.Append("");
            }
        }
        stringBuilder.Append("");
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Falls back to the full name with a replacement applied when there is no PostScript name.
    /// </summary>
    private string GetBaseFontName()
    {
        string result = this.Handle.PostScriptName();
        if (result == null)
        {
            result = this.Handle.FullName().Replace("", "");
        }
        return result;
    }

    internal override bool IsSubsetDisabled()
    {
        return false;
    }

    /// <summary>
    /// True when no character exceeds U+0100, matching the range usedChars accepts; an empty string
    /// gives true.
    /// </summary>
    internal static bool IsLatin1Text(string A_0)
    {
        for (int i = 0; i < A_0.Length; i++)
        {
            if (A_0[i] > 'Ā')
            {
                return false;
            }
        }
        return true;
    }
}

/*
 * Helper members of an RTF reader that turn control-word tokens and stored tables into document
 * values: they parse numbers from tokens, turn shading values into texture styles, look up font
 * names and style keys, and derive column width from the current page layout.
 * NormalizeSpecialSpaces turns certain tokens into text for ProcessText, guided by the skip, font,
 * field-code and first-run flags, fieldIndex and the decoders. StartNewParagraph saves the current
 * paragraph and character state into clonedParagraph and activeState, then replaces both with
 * fresh objects.
 */
using System;
using System.Collections.Generic;
using System.Text;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfReader : IDisposable
{
    private string bookmarkName;
    private IParagraph currentParagraph;
    private Document document;
    private CharacterFormat2 paragraphState;
    /// <summary>
    /// Receives one marker string each time StartNewParagraph runs.
    /// </summary>
    private Stack<string> pendingNames;
    private ParagraphFormat paragraphFormat;
    private bool isSkipping;
    private PageLayout currentColumns;
    private Dictionary<int, string> fontNames;
    private Stack<bool> boolStack;
    private bool inListItem;
    private bool isListActive;
    private bool isFirstRun;
    private bool hasPendingBreak;
    private bool isFontPending;
    private bool hasFieldCode;
    private Paragraph clonedParagraph;
    private CharacterFormat2 activeState;
    private ParagraphFormat newParagraphFormat;
    private CharacterFormat characterFormat;
    /// <summary>
    /// Counter that TryDecrementDepth lowers by one per call while it is positive.
    /// </summary>
    private int fieldIndex;
    /// <summary>
    /// NormalizeSpecialSpaces replaces this on a first run, with fallbackDecoder when that is set
    /// and otherwise with the decoder of Encoding.Default.
    /// </summary>
    private System.Text.Decoder decoder;
    private System.Text.Decoder fallbackDecoder;

    /// <summary>
    /// True only when the parsed number is above 15, e.g. prefix "x" with token "x20" gives 20 and
    /// so true. A token that fails to parse gives 0 and so false.
    /// </summary>
    private bool ExceedsThreshold(string prefix, string token)
    {
        int value = this.ParseAfterPrefix(prefix, token);
        if (value > 15)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the prefix and parses what remains, e.g. prefix "ab" with token "ab12" gives 12.
    /// Null or empty input returns -1.
    /// </summary>
    private int ParseAfterPrefix(string prefix, string token)
    {
        if (string.IsNullOrEmpty(prefix))
        {
            return -1;
        }
        if (string.IsNullOrEmpty(token))
        {
            return -1;
        }
        int value = -1;
        // Replace removes every occurrence of the prefix, not only a leading one. When parsing
        // fails, TryParse sets value to 0, so the result is 0 rather than -1.
        int.TryParse(token.Replace(prefix, string.Empty), out value);
        return value;
    }

    /// <summary>
    /// Returns the first key, in dictionary enumeration order, whose digits read as one number
    /// equal level. All digits in the key are joined, so "heading 2" reads as 2 and "h1x0" reads as
    /// 10. Returns an empty string for a null dictionary, a negative level or no match.
    /// </summary>
    private string FindStyleByLevel(int level, Dictionary<string, Style> styles)
    {
        if (styles == null)
        {
            return string.Empty;
        }
        if (level < 0)
        {
            return string.Empty;
        }
        string key = null;
        using (Dictionary<string, Style>.KeyCollection.Enumerator enumerator = styles.Keys.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                key = enumerator.Current;
                System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
                string text = key;
                for (int i = 0; i < text.Length; i++)
                {
                    char c = text[i];
                    if (char.IsNumber(c))
                    {
                        stringBuilder.Append(c);
                    }
                }
                if (stringBuilder.Length > 0)
                {
                    int number = -1;
                    // If the joined digits fail to parse, for example because they are too long
                    // for an int, number becomes 0, so such a key matches level 0.
                    int.TryParse(stringBuilder.ToString(), out number);
                    if (level == number)
                    {
                        return key;
                    }
                }
            }
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns an empty string, never null, when the table is missing, empty or has no entry for
    /// the index.
    /// </summary>
    private string GetNameByIndex(int index)
    {
        if (this.fontNames == null)
        {
            return string.Empty;
        }
        if (this.fontNames.Count == 0)
        {
            return string.Empty;
        }
        if (!this.fontNames.ContainsKey(index))
        {
            return string.Empty;
        }
        return this.fontNames[index];
    }

    /// <summary>
    /// Splits the usable page width evenly, allowing 36 for each gap between columns. Example:
    /// width 612, margins 72 and 72, no gutter, two columns gives 612 - 144 - 0 - 36 = 432, so each
    /// column is 216.
    /// </summary>
    private float CalculateColumnWidth(int columnCount)
    {
        // A margin or gutter that is not set counts as 0.
        float left = ((this.currentColumns.GetLeftMargin() != null) ? this.currentColumns.GetLeftMargin().Value : 0f);
        float right = ((this.currentColumns.GetRightMargin() != null) ? this.currentColumns.GetRightMargin().Value : 0f);
        float gutter = ((this.currentColumns.GetGutter() != null) ? this.currentColumns.GetGutter().Value : 0f);
        float available = this.currentColumns.PageSize.Width - (left + right) - gutter - 36 * (columnCount - 1);
        return available / (float)columnCount;
    }

    private void NormalizeSpecialSpaces(string token)
    {
        string text = null;
        // When skipping, tokens are dropped unless a font is pending, a field code is present,
        // this is the first run, or boolStack holds entries.
        if (this.isSkipping && !this.isFontPending && !this.hasFieldCode && !this.isFirstRun
            && (this.boolStack == null || this.boolStack.Count <= 0))
        {
            return;
        }
        // TryDecrementDepth runs only when the prefix matches, because && short-circuits, and it
        // lowers fieldIndex as a side effect. While fieldIndex is positive, this branch is passed
        // over and the token falls through to the next tests.
        if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)) && !this.TryDecrementDepth())
        {
            // On a first run, the decoder is switched before DecodeCharacter uses it.
            if (this.isFirstRun)
            {
                if (this.fallbackDecoder != null)
                {
                    this.decoder = this.fallbackDecoder;
                }
                else
                {
                    this.decoder = Encoding.Default.GetDecoder();
                }
            }
            this.hasPendingBreak = true;
            text = this.DecodeCharacter(token);
        }
        else if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)) && token.Length > 3)
        {
            // Keeps everything after the first three characters.
            text = token.Substring(3, token.Length - 3);
        }
        else if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)) && token.Length > 3)
        {
            text = this.DecodeCharacter(token);
        }
        else if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)))
        {
            // The matched prefix becomes the control character U+001E.
            text = token.Replace(WelriTec.BookmarkStart.b("", 8), '\u001E'.ToString());
        }
        else if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)))
        {
            // The matched prefix becomes a no-break space, U+00A0.
            text = token.Replace(WelriTec.BookmarkStart.b("", 8), '\u00a0'.ToString());
        }
        else if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)))
        {
            text = token;
        }
        else if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)))
        {
            text = token;
        }
        else if (token.StartsWith(WelriTec.BookmarkStart.b("", 8)))
        {
            // When SplitFontFields yields exactly two parts and the second is non-empty, that
            // second part's characters become the delimiters for splitting the whole token. The
            // second piece of that split becomes the text.
            string[] array = this.SplitFontFields(token);
            if (array.Length == 2 && array[1] != string.Empty)
            {
                array = token.Split(array[1].ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                if (array.Length > 1)
                {
                    text = array[1];
                }
            }
        }
        // A token that matches no branch, or whose split yields too few pieces, produces no text
        // and reaches ProcessText not at all.
        if (text != null)
        {
            this.ProcessText(text);
        }
    }

    /// <summary>
    /// Returns false and leaves fieldIndex unchanged when it is 0 or below. Otherwise it lowers it
    /// by one and returns true, e.g. 2 becomes 1 and the call returns true.
    /// </summary>
    private bool TryDecrementDepth()
    {
        if (this.fieldIndex <= 0)
        {
            return false;
        }
        int previous = this.fieldIndex;
        this.fieldIndex = previous - 1;
        if (previous < 0)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Maps shading values in steps of 250 to textures, so 1250 gives 12.5 percent and 9750 gives
    /// 97.5 percent. Any other value, including 0, 10000 and values between steps, gives
    /// TextureNone.
    /// </summary>
    private TextureStyle MapToTextureStyle(int value)
    {
        int percent = value;
        switch (percent)
        {
            case 250:
                return TextureStyle.Texture2Pt5Percent;
            case 500:
                return TextureStyle.Texture5Percent;
            case 750:
                return TextureStyle.Texture7Pt5Percent;
            case 1000:
                return TextureStyle.Texture10Percent;
            case 1250:
                return TextureStyle.Texture12Pt5Percent;
            case 1500:
                return TextureStyle.Texture15Percent;
            case 1750:
                return TextureStyle.Texture17Pt5Percent;
            case 2000:
                return TextureStyle.Texture20Percent;
            case 2250:
                return TextureStyle.Texture22Pt5Percent;
            case 2500:
                return TextureStyle.Texture25Percent;
            case 2750:
                return TextureStyle.Texture27Pt5Percent;
            case 3000:
                return TextureStyle.Texture30Percent;
            case 3250:
                return TextureStyle.Texture32Pt5Percent;
            case 3500:
                return TextureStyle.Texture35Percent;
            case 3750:
                return TextureStyle.Texture37Pt5Percent;
            case 4000:
                return TextureStyle.Texture40Percent;
            case 4250:
                return TextureStyle.Texture42Pt5Percent;
            case 4500:
                return TextureStyle.Texture45Percent;
            case 4750:
                return TextureStyle.Texture47Pt5Percent;
            case 5000:
                return TextureStyle.Texture50Percent;
            case 5250:
                return TextureStyle.Texture52Pt5Percent;
            case 5500:
                return TextureStyle.Texture55Percent;
            case 5750:
                return TextureStyle.Texture57Pt5Percent;
            case 6000:
                return TextureStyle.Texture60Percent;
            case 6250:
                return TextureStyle.Texture62Pt5Percent;
            case 6500:
                return TextureStyle.Texture65Percent;
            case 6750:
                return TextureStyle.Texture67Pt5Percent;
            case 7000:
                return TextureStyle.Texture70Percent;
            case 7250:
                return TextureStyle.Texture72Pt5Percent;
            case 7500:
                return TextureStyle.Texture75Percent;
            case 7750:
                return TextureStyle.Texture77Pt5Percent;
            case 8000:
                return TextureStyle.Texture80Percent;
            case 8250:
                return TextureStyle.Texture82Pt5Percent;
            case 8500:
                return TextureStyle.Texture85Percent;
            case 8750:
                return TextureStyle.Texture87Pt5Percent;
            case 9000:
                return TextureStyle.Texture90Percent;
            case 9250:
                return TextureStyle.Texture92Pt5Percent;
            case 9500:
                return TextureStyle.Texture95Percent;
            case 9750:
                return TextureStyle.Texture97Pt5Percent;
        }
        return TextureStyle.TextureNone;
    }

    /// <summary>
    /// Pushes a marker onto pendingNames. When a list is active and bookmarkName equals that
    /// marker, numbering is continued and paragraphFormat is copied into the paragraph's format
    /// first.
    /// </summary>
    private void StartNewParagraph()
    {
        this.pendingNames.Push(WelriTec.BookmarkStart.b("", 8));
        if (this.isListActive && this.bookmarkName == WelriTec.BookmarkStart.b("", 8))
        {
            this.GetOrCreateParagraph().ListFormat.ContinueListNumbering();
            this.CopyParagraphFormat(this.paragraphFormat, this.GetOrCreateParagraph().Format);
        }
        // The clone and the state snapshot are taken before currentParagraph and paragraphState
        // are replaced, so they capture the paragraph that is ending rather than the empty new
        // one.
        this.clonedParagraph = this.GetOrCreateParagraph().Clone() as Paragraph;
        this.activeState = this.paragraphState.Clone2();
        this.paragraphState = new CharacterFormat2();
        this.currentParagraph = new Paragraph(this.document);
        // Resets the format of the paragraph returned after the new Paragraph is assigned.
        this.ResetParagraphFormat(this.GetOrCreateParagraph().Format);
        this.characterFormat = new CharacterFormat(this.document);
        this.newParagraphFormat = new ParagraphFormat(this.document);
        // Marks that a list item is in progress for the paragraph just started.
        this.inListItem = true;
    }
}

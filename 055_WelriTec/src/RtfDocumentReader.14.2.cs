/*
 * Helpers for a document reader that turn control entries into document settings. Each applier
 * takes a key and a parameter string, matches the key against fixed keys, parses the parameter and
 * writes it into the page setup reached through ᜨ(), into columnSettings or into the current text
 * buffer. ApplyLineNumbering and ApplyColumns ignore keys they don't match, while
 * ApplyPageNumbering falls back to Arabic page numbers. HandleTextControl and SelectCodePage both
 * go through SetCodePage, so the encoding and its decoder are shared reader state.
 * HandleTextControl also keeps currentFont, previousTextBuffer and isSyncing between calls, so the
 * order of the calls matters.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Converters;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Text;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Overwrites the properties of A_1 named below with the values from A_0. Any property not
    /// listed keeps its old value on A_1. Each value is a plain property assignment, so
    /// reference-typed values end up shared between the two levels.
    /// </summary>
    private void CopyListLevel(ListLevel A_0, ListLevel A_1)
    {
        A_1.BulletCharacter = A_0.BulletCharacter;
        A_1.FollowCharacter = A_0.FollowCharacter;
        A_1.IsEmptyPicture = A_0.IsEmptyPicture;
        A_1.IsLegalStyleNumbering = A_0.IsLegalStyleNumbering;
        A_1.LegacyIndent = A_0.LegacyIndent;
        A_1.LegacySpace = A_0.LegacySpace;
        A_1.LevelText = A_0.LevelText;
        A_1.NoLevelText = A_0.NoLevelText;
        A_1.NoPlaceholder = A_0.NoPlaceholder;
        A_1.NoRestartByHigher = A_0.NoRestartByHigher;
        A_1.NumberAlignment = A_0.NumberAlignment;
        A_1.NumberPosition = A_0.NumberPosition;
        A_1.NumberPrefix = A_0.NumberPrefix;
        A_1.NumberSufix = A_0.NumberSufix;
        A_1.ParaStyleName = A_0.ParaStyleName;
        A_1.PatternType = A_0.PatternType;
        A_1.PicBulletId = A_0.PicBulletId;
        A_1.StartAt = A_0.StartAt;
        A_1.TabSpaceAfter = A_0.TabSpaceAfter;
        A_1.TextPosition = A_0.TextPosition;
        A_1.UsePrevLevelPattern = A_0.UsePrevLevelPattern;
        A_1.Word6Legacy = A_0.Word6Legacy;
    }

    private void ApplyPageNumbering(string A_0, string A_1, string A_2)
    {
        // A_0 is not read, and A_2 is read only when the starting-number key matches.
        string a = A_1;
        int num;
        if (a != null)
        {
            // The key-to-case table is static and built on the first call only, so every later
            // call and every reader instance uses the same dictionary.
            if (StyleTables.jfp == null)
            {
                Dictionary<string, int> d = new Dictionary<string, int>(7);
                d.Add(BookmarkStart.b("\u231a\u231e\u231e\u231a\u2315\u231c\u2315", 7), 0);
                d.Add(BookmarkStart.b("\u231e\u231c\u2318\u231c\u231a\u231e\u231a\u2315", 7), 1);
                d.Add(BookmarkStart.b("\u2318\u231c\u231e\u2319\u231e\u2315\u231a\u2315", 7), 2);
                d.Add(BookmarkStart.b("\u231b\u231e\u231b\u2315\u231c\u2315", 7), 3);
                d.Add(BookmarkStart.b("\u2318\u231a\u2318\u231a\u2319\u231e\u231a\u2315\u231d\u231a\u2315", 7), 4);
                d.Add(BookmarkStart.b("\u231a\u231b\u2314\u231a\u2316\u2316\u2318", 7), 5);
                d.Add(BookmarkStart.b("\u231b\u231b\u231c\u2319\u231e\u231a\u2315\u2318", 7), 6);
                StyleTables.jfp = d;
            }
            if (StyleTables.jfp.TryGetValue(a, out num))
            {
                switch (num)
                {
                case 0:
                    // Convert.ToInt32 returns 0 for a null string and throws FormatException for
                    // text that is not a number.
                    ᜨ().PageSetup.PageStartingNumber = Convert.ToInt32(A_2);
                    return;
                case 1:
                    ᜨ().PageSetup.RestartPageNumbering = true;
                    // A restart always begins at 1 and overwrites any starting number set by an
                    // earlier call.
                    ᜨ().PageSetup.PageStartingNumber = 1;
                    return;
                case 2:
                    ᜨ().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
                    return;
                case 3:
                    ᜨ().PageSetup.PageNumberStyle = PageNumberStyle.RomanUpper;
                    return;
                case 4:
                    ᜨ().PageSetup.PageNumberStyle = PageNumberStyle.RomanLower;
                    return;
                case 5:
                    ᜨ().PageSetup.PageNumberStyle = PageNumberStyle.LetterUpper;
                    return;
                case 6:
                    ᜨ().PageSetup.PageNumberStyle = PageNumberStyle.LetterLower;
                    return;
                }
            }
        }
        // Reached only when A_1 is null or not in the table, because every matched case returns
        // first. An unknown key therefore resets the style to Arabic and does not leave the
        // current style in place.
        ᜨ().PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
    }

    private void ApplyLineNumbering(string A_0, string A_1, string A_2)
    {
        string a = A_1;
        if (a != null)
        {
            // Each branch handles one key and returns. A key that matches none of them changes
            // nothing.
            if (a == BookmarkStart.b("\u2316\u2316\u2318\u2317\u2318\u2316\u2318\u2317\u2319\u2318\u2318\u2317\u231a\u2317\u231a\u2316\u2317", 16))
            {
                ᜨ().PageSetup.LineNumberingStartValue = Convert.ToInt32(A_2);
                return;
            }
            if (a == BookmarkStart.b("\u2316\u2316\u231a\u2318\u2316\u2318\u2317\u2318\u2317\u2319\u2318\u2318\u2317\u231a\u2317\u231a\u2316\u2317", 16))
            {
                ᜨ().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
                return;
            }
            if (a == BookmarkStart.b("\u2316\u2316\u231a\u2318\u2317\u2317\u2318\u2317\u2319\u2318\u2318\u2317\u231a\u2317\u231a\u2316\u2317", 16))
            {
                ᜨ().PageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
                return;
            }
            if (a == BookmarkStart.b("\u2319\u2318\u2318\u2317\u2318\u2316\u2318\u2317\u2319\u2318\u2319", 16))
            {
                // This key is handled through ᜬ() by adding a line break, not by changing the page
                // setup.
                ᜬ().AppendBreak(BreakType.LineBreak);
                return;
            }
            if (a == BookmarkStart.b("\u2317\u2318\u231a\u2318\u231c\u2316\u2318\u2316\u2318\u2317", 16))
            {
                ᜨ().PageSetup.LineNumberingDistanceFromText = Convert.ToSingle(A_2);
                return;
            }
        }
    }

    private void HandleTextControl(string A_0, string A_1, string A_2)
    {
        // Either of these keys starts a new buffer in currentFont, fed with A_0 and the parsed
        // A_2. The new buffer is also kept as previousTextBuffer only when ᜁ() returns a value
        // equal to ansiCodePage.
        if (A_1 == BookmarkStart.b("\u231c", 6) || A_1 == BookmarkStart.b("\u231b\u2317\u231a", 6))
        {
            currentFont = new TextBuffer();
            currentFont.ᜁ(A_0);
            currentFont.ᜁ(Convert.ToInt32(A_2));
            if (ansiCodePage == currentFont.ᜁ())
            {
                previousTextBuffer = currentFont;
            }
            return;
        }
        if (A_1 == BookmarkStart.b("\u231a", 6))
        {
            if (currentFont != null)
            {
                // RtfSpec.GetCodePage maps the number in A_2 before it is stored. SetCodePage then
                // receives the buffer's ᜂ() value, so the shared decoder follows this buffer.
                currentFont.ᜀ(RtfSpec.GetCodePage(Convert.ToInt32(A_2)));
                SetCodePage(currentFont.ᜂ());
            }
            return;
        }
        // The checks on A_0 run only when neither A_1 key matched. Once isSyncing is set, text is
        // no longer added to the buffer, and nothing in this method clears the flag.
        if (A_0.StartsWith(BookmarkStart.b("\u231e", 6)) && !isSyncing)
        {
            TextBuffer textBuffer = currentFont;
            textBuffer.ᜀ(textBuffer.ᜃ() + UnescapeText(A_0));
            return;
        }
        if (A_0.StartsWith(BookmarkStart.b("\u231b\u2318\u231e\u2318", 6)))
        {
            isSyncing = true;
        }
    }

    /// <summary>
    /// The encoding is rebuilt only when there is none yet or the requested page differs. For
    /// example, with encoding 1252 active, a request for 850 calls Encoding.GetEncoding(850),
    /// clears the decoder and then makes a new one.
    /// </summary>
    private void SetCodePage(int A_0)
    {
        if (this.codePageEncoding == null || A_0 != this.codePageEncoding.CodePage)
        {
            // A request for 42 or 1252 uses RtfSpec.AnsiEncoding. If that encoding reports page
            // 1252, a later request for 42 still differs from it, so the same encoding is assigned
            // again and the decoder is reset.
            if (A_0 == 42 || A_0 == 1252)
            {
                this.codePageEncoding = RtfSpec.AnsiEncoding;
            }
            else if (A_0 > 0 || this.codePageEncoding == null)
            {
                // When the page is not positive and an encoding already exists, the encoding is
                // kept but the decoder is still cleared. Encoding.GetEncoding throws for a page
                // number it does not support.
                this.codePageEncoding = Encoding.GetEncoding(A_0);
            }
            this.decoder = null;
        }
        // Rebuilding the decoder here gives it fresh state, so partial byte sequences from the old
        // encoding are not carried over.
        if (this.decoder == null && this.codePageEncoding != null)
        {
            this.decoder = this.codePageEncoding.GetDecoder();
        }
    }

    private void ApplyColumns(string A_0, string A_1, string A_2)
    {
        string a = A_1;
        if (a != null)
        {
            if (a == BookmarkStart.b("\u2317\u2316\u2318\u2317\u2318\u2316\u2318\u2317\u2316\u2318\u2318\u2317", 0))
            {
                // Each key sends the parsed A_2 to a different setter on columnSettings. A key
                // that matches none of them is ignored.
                columnSettings.ᜀ(Convert.ToInt32(A_2));
                return;
            }
            if (a == BookmarkStart.b("\u2316\u2316\u231a\u2318\u2316\u2318\u2317\u2318\u2316\u2318\u2318\u2317", 0))
            {
                columnSettings.ᜁ(Convert.ToInt32(A_2));
                return;
            }
            if (a == BookmarkStart.b("\u2316\u2316\u231a\u2318\u2317\u2317\u2318\u2317\u2316\u2318\u2318\u2317", 0))
            {
                columnSettings.ᜂ(Convert.ToInt32(A_2));
            }
        }
    }

    private void SelectCodePage(string A_0, string A_1)
    {
        string a = A_0;
        if (a != null)
        {
            // The first four keys each pick a fixed page number (437, 850, 1252 or 10000). The
            // last branch reads the number from A_1 instead.
            if (a == BookmarkStart.b("\u231a\u231a\u2318\u230b\u2319\u231b\u231e", 13))
            {
                SetCodePage(437);
                return;
            }
            if (a == BookmarkStart.b("\u231a\u231a\u2318\u230b\u2319\u231a\u231e\u231a", 13))
            {
                SetCodePage(850);
                return;
            }
            if (a == BookmarkStart.b("\u231a\u231a\u2318\u230b\u2319\u2316\u231c", 13))
            {
                SetCodePage(1252);
                return;
            }
            if (a == BookmarkStart.b("\u231a\u231a\u2318\u230b\u2319\u2316\u2315", 13))
            {
                SetCodePage(10000);
                return;
            }
            if (a == BookmarkStart.b("", 13))
            {
                SetCodePage(Convert.ToInt32(A_1));
            }
        }
    }
}

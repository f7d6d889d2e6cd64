/*
 * Supports text layout with several helpers: one splits text into words that keep their spaces,
 * one sizes a tab run inside a line, a filter flags link-, mail- and time-like text, and Measure
 * decides the measurement result. adjustWithInCell is the main tab path. It may shift the bounds
 * start through the justification branches or AlignDecimalTab. It then works out the tab width
 * from tab stops, section columns, indents and table cells. It writes that width to the padding,
 * to the tab and to emc, and uses HasFollowingTabText to decide whether the padding stays.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;
using System;
using System.Text.RegularExpressions;

namespace WelriTec
{
    internal partial class sprᷯ : sprℾ
    {
        #region Util Method

        /// <summary>
        /// Splits a text to words.
        /// </summary>
        /// <param name="text">The text to split to words.</param>
        /// <returns>The text words.</returns>
        private string[] SplitTextToWords( string text)
        {
            // Null or empty text gives null, not an empty array, so callers must check for null.
            if (string.IsNullOrEmpty(text))
                return null;

            // Splitting on a single space leaves an empty entry for each extra space, and the loop
            // turns those back into spaces.
            string[] words = text.Split(' ');
            List<string> resultWords = new List<string>();
            string tempWord = string.Empty;

            int tempWordIndex = 0, wordCount = words.Length;
            while (tempWordIndex < wordCount)
            {
                string tempStr = words[tempWordIndex];
                // An empty entry stands for one space. It is added to the last word, or kept in
                // tempWord until the first word appears, so leading spaces prefix that word. Text
                // made only of spaces therefore gives an empty array.
                if (string.IsNullOrEmpty(tempStr))
                {
                    if (resultWords.Count > 0)
                        resultWords[resultWords.Count - 1] += ' ';
                    else
                        tempWord += ' ';
                }
                else if (resultWords.Count > 0)
                {
                    // Puts back the separator space on the previous word. For "a  b ", the split
                    // is ["a","","b",""] and the result is ["a  ","b "], whose concatenation
                    // equals the input.
                    resultWords[resultWords.Count - 1] += ' ';
                    resultWords.Add(tempStr);
                }
                else
                {
                    resultWords.Add(tempWord + tempStr);
                }
                ++tempWordIndex;
            }

            Array.Clear(words, 0, words.Length);
            words = null;

            return resultWords.ToArray();
        }

        /// <summary>
        /// Returns true for any punctuation character except the straight and right single quotes,
        /// which are excluded.
        /// </summary>
        private bool isLeadingChar(char ch)
        {
            switch (ch)
            {
                default:
                    if (Char.IsPunctuation(ch))
                        return true;

                    break;
                case '’':
                case '\'':
                    return false;
            }
            return false;
        }

        #endregion


        #region Private Members

        /// <summary>
        /// Both arguments are in-out: bounds may be shifted right and handed to base.ᜃ, and
        /// padding.Width receives the computed tab width.
        /// </summary>
        private void adjustWithInCell(ref RectangleF bounds, ref  SizeF padding)
        {
            float innerBoundsX = bounds.X;
            float tabOffset = bounds.X - ((emc as bp).ᜋ().ᜂ() - (emc as bp).ᜇ());

            // Centered: the start moves to ᜋ().ᜂ() plus half the offset, capped at bounds.Right,
            // and the width shrinks by the same amount so the right edge stays put. For example,
            // with X=50, Width=100, ᜂ()=60 and ᜇ()=20, tabOffset is 10, X becomes 65 and Width 85.
            if ((emc as bp).ᜋ().ᜁ() == TabJustification.Centered && tabOffset / 2f < (emc as bp).ᜇ())
            {
                innerBoundsX = (emc as bp).ᜋ().ᜂ() + tabOffset / 2f;
                if (bounds.Right < (emc as bp).ᜋ().ᜂ() + tabOffset / 2f)
                    innerBoundsX = bounds.Right;
                bounds.Width -= (innerBoundsX - bounds.X);
                bounds.X = innerBoundsX;
                base.ᜃ(bounds);
            }
            else if ((emc as bp).ᜋ().ᜁ() == TabJustification.Right && bounds.X < (emc as bp).ᜋ().ᜂ())
            {
                // Right: the start only moves forward to ᜋ().ᜂ(), never back, because the branch
                // needs bounds.X to be left of it.
                innerBoundsX = (emc as bp).ᜋ().ᜂ();
                bounds.Width -= (innerBoundsX - bounds.X);
                bounds.X = innerBoundsX;
                base.ᜃ(bounds);
            }
            else if ((emc as bp).ᜋ().ᜁ() == TabJustification.Decimal)
            {
                // AlignDecimalTab may change innerBoundsX through its ref argument, and that value
                // feeds the width calculation below.
                AlignDecimalTab(ref bounds, ref innerBoundsX, tabOffset);
            }

            h owner = ᜆ();
            sprᦠ tab = ((e)owner).ᜀ() as sprᦠ;
            bool inCell = ᜇ();

            TextRange textRange;
            // The owner is a TextRange either directly or as the Source of a spr᭘, and parentPara
            // is read from it without a null check.
            if (owner is spr᭘)
                textRange = (owner as spr᭘).Source as TextRange;
            else
                textRange = owner as TextRange;
            Paragraph parentPara = textRange.OwnerParagraph;

            if (inCell && owner is TextRange)
            {
                TableCell cell = parentPara.Owner as TableCell;
                tab.ᜀ((double)(cell.ᜀ as spr᷎).uy());
            }

            Section ownerSection = ᜁ(textRange);

            // In a section with several columns and a column index above zero, each tab stop is
            // moved by the widths and spaces of all earlier columns. For example, one earlier
            // column of 200 plus 20 adds 220.
            if (ownerSection != null && ownerSection.Columns.Count > 1 && emm() is bp && (emm() as bp).ᜂ() > 0)
            {
                int columnIndex = (emm() as bp).ᜂ();
                float increment = 0f;
                for (int i = 0; i < columnIndex; ++i)
                {
                    increment += ownerSection.Columns[i].Width + ownerSection.Columns[i].Space;
                }

                for (int i = 0, icount = tab.bqw.Count; i < icount; ++i)
                {
                    // Stops are shifted only while ᜃ() and ᜇ() have equal counts, so indexing both
                    // with i keeps them paired.
                    if (tab.ᜃ().Count != tab.ᜇ().Count)
                        continue;

                    sprᦠ.ax tabStop = tab.ᜇ()[i];
                    float position;
                    // A zero Position falls back to DeletePosition divided by 20.
                    if (tab.ᜃ()[i].Position != 0)
                        position = tab.ᜃ()[i].Position;
                    else
                        position = tab.ᜃ()[i].DeletePosition / 20.0f;
                    tabStop.ᜀ(position + (float)tab.ᜀ() + increment);
                }
            }

            float indent;
            // A positive first-line indent makes zero the reference. Otherwise the left indent is
            // used.
            if (parentPara.Format.FirstLineIndent > 0f)
                indent = 0f;
            else
                indent = parentPara.Format.LeftIndent;

            float width = (float)tab.ᜀ((double)innerBoundsX, parentPara);

            // When the tab crosses indent + tab.ᜀ() and there is a first-line indent, the width is
            // trimmed to end exactly at that point.
            if (innerBoundsX < indent + tab.ᜀ() && width + innerBoundsX > indent + tab.ᜀ()
                && parentPara.Format.FirstLineIndent != 0f)
            {
                width = indent - (innerBoundsX - (float)tab.ᜀ());
            }

            // With the DOP flag off, no tab stops and a nonzero indent, a tab that would stop
            // short of indent + tab.ᜀ() is stretched to reach it.
            if (!textRange.Document.DOP.ᜁ().ᜉ() && tab.bqw.Count == 0 && indent != 0f
                && innerBoundsX + width < indent + tab.ᜀ())
            {
                width = indent - (innerBoundsX - (float)tab.ᜀ());
            }

            if (innerBoundsX > indent + tab.ᜀ() && textRange.CharacterFormat.CharacterSpacing != 0f)
            {
                width += textRange.CharacterFormat.CharacterSpacing;
            }

            // In a cell, the width is capped at emb.ᜆ().Width when bqz carries a nonzero value.
            if (inCell && width > emb.ᜆ().Width && (tab.bqz.ᜁ() != 0 || tab.bqz.ᜂ() != 0f))
            {
                width = emb.ᜆ().Width;
            }

            padding.Width = width;

            // Centered, right and decimal tabs with no later tab text take no padding, but the
            // full width is still stored below.
            if ((tab.ᜆ() == TabJustification.Centered || tab.ᜆ() == TabJustification.Right
                || tab.ᜆ() == TabJustification.Decimal) && !HasFollowingTabText())
            {
                padding.Width = 0f;
            }

            (emc as bp).ᜀ(width);
            tab.ᜀ(width);
            (emc as bp).ᜀ(tab.bqz);
        }

        private bool setSpanLocationFilter(string text)
        {
            string s1 = @"http://[\w\.]";
            Regex reurl = new Regex(s1);
            if (reurl.IsMatch(text))
            {
                return true;
            }

            string smail = @"[\w\.]@[\w\.]";
            Regex remail = new Regex(smail);
            string stime = @"^[1-9]\d?[:](\d{2}|59)$";
            Regex retime = new Regex(stime);
            if (remail.IsMatch(text))
            {
                return true;
            }
            return retime.IsMatch(text);
        }

        /// <summary>
        /// Finds the nearest earlier TextRange whose ᜀ() is a sprᦠ, or 0 if there is none, and
        /// measures the text from there up to this item. If that width is under ᜇ(), beginX moves
        /// left by it. For example, beginX 10 and width 4 give a start of ᜋ().ᜂ() + 6.
        /// </summary>
        private void AlignDecimalTab(ref RectangleF bounds, ref float size, float beginX)
        {
            TextRange textRange = (this.ᜆ() as TextRange);
            Paragraph parentPara = textRange.OwnerParagraph;
            int textPos = parentPara.ChildObjects.IndexOf(this.ᜆ() as TextRange);
            int paraItemStartPos = 0;
            int tabSearchPos = textPos - 1;

            while (tabSearchPos >= 0)
            {
                if (parentPara.ChildObjects[tabSearchPos] is TextRange
                    && ((e)(parentPara.ChildObjects[tabSearchPos] as h)).ᜀ() is sprᦠ)
                {
                    paraItemStartPos = tabSearchPos;
                    break;
                }
                --tabSearchPos;
            }

            float width = this.emh().ᜀ(parentPara, paraItemStartPos, textPos);

            if (width < (emc as bp).ᜇ())
            {
                beginX -= width;
                size = (emc as bp).ᜋ().ᜂ() + beginX;
                bounds.Width -= (size - bounds.X);
                bounds.X = size;
                base.ᜃ(bounds);
            }
        }

        /// <summary>
        /// The flag marks that this item's TextRange has been passed. After that, the first
        /// TextRange found decides the answer: true only if its ᜀ() is a sprᦠ. Other item kinds are
        /// skipped.
        /// </summary>
        private bool HasFollowingTabText()
        {
            bool startBookmark = false;
            Paragraph objParagraph = null;
            TextRange objTextRange = null;

            if (this.ᜆ() is TextRange)
            {
                objParagraph = (this.ᜆ() as TextRange).OwnerParagraph;
                objTextRange = this.ᜆ() as TextRange;
            }
            else if (this.ᜆ() is spr᭘)
            {
                if ((this.ᜆ() as spr᭘).Source is TextRange)
                {
                    objParagraph = ((this.ᜆ() as spr᭘).Source as TextRange).OwnerParagraph;
                    objTextRange = (this.ᜆ() as spr᭘).Source as TextRange;
                }
            }

            if (objParagraph != null && objTextRange != null)
            {
                // The loop bound stops before the paragraph's last item.
                for (int i = 0; i < objParagraph.Items.Count - 1; i++)
                {
                    ParagraphBase item = objParagraph.Items[i];
                    if (startBookmark)
                    {
                        TextRange text = objParagraph.Items[i] as TextRange;
                        if (text != null)
                        {
                            return ((e)text).ᜀ() as sprᦠ != null;
                        }
                        continue;
                    }
                    if (item == objTextRange)
                    {
                        startBookmark = true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// A TextRange counts as a link when its text contains "http" or "mailto". A spr᭘ counts
        /// when its text contains "mailto" or "GOTOBUTTON", and null text gives false.
        /// </summary>
        private bool IsLinkText()
        {
            if (this.ᜆ() is TextRange)
            {
                if ((this.ᜆ() as TextRange).Text.Contains("http"))
                    return true;
                if ((this.ᜆ() as TextRange).Text.Contains("mailto"))
                    return true;
            }

            if (!(this.ᜆ() is spr᭘))
            {
                return false;
            }

            if ((this.ᜆ() as spr᭘).GetText() == null)
            {
                return false;
            }

            if ((this.ᜆ() as spr᭘).GetText().Contains("mailto"))
                return true;

            return (this.ᜆ() as spr᭘).GetText().Contains("GOTOBUTTON");
        }

        #endregion

        internal bool Measure(SizeF size)
        {
            bool result = false;
            // ᜄ(size) runs before the link check, so its effects happen even when link text
            // returns true early.
            bool measured = ᜄ(size);

            if (IsLinkText())
            {
                return true;
            }

            if (ᜀ(size.Width))
            {
                return false;
            }

            bool remeasured;
            if (this.ᜆ() is DocPicture || this.ᜆ() is DocOleObject)
            {
                remeasured = ᜃ(size);
            }
            else
            {
                remeasured = emb.ᜀ(size);
            }

            // Returns false if either measurement reported true. Otherwise text items return the
            // negation of ᜁ(size), and every other item returns true.
            if (remeasured || measured)
            {
                return false;
            }

            if (this.ᜆ() is TextRange || this.ᜆ() is spr᭘)
            {
                result = !ᜁ(size);
            }
            else
            {
                result = true;
            }

            return result;
        }
    }
}

/*
 * Emits parts of a paragraph's formatting through the shared nzz and odc members: spacing and line
 * spacing, tab stops, shading, borders and list links. Each writer method that emits anything
 * first calls this.nzz.ᜃ with a name s and its odc entry, then makes its value calls, and ends
 * with the parameterless this.nzz.ᜁ(), so those calls come in matched pairs. A method that returns
 * early makes neither call. BeforeSpacing, AfterSpacing, LineSpacing and tab Position are
 * multiplied by 20 before use, and the character-based spacings by 100. List handling either
 * passes a list index and level on directly or records the list on the paragraph's built-in style.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprᬶ : IDisposable
{
    void ᜃ(ParagraphFormat A_0)
    {
        string s = ColumnCollection.b("", 18);
        LineSpacingRule lineSpacingRule;
        // With none of the seven keys present, nothing is emitted, not even the opening ᜃ call.
        if (!A_0.HasKey(1200) && !A_0.HasKey(1210) && !A_0.HasKey(1220) && !A_0.HasKey(1230)
            && !A_0.HasKey(1225) && !A_0.HasKey(1205) && !A_0.HasKey(1650))
        {
            return;
        }
        this.nzz.ᜃ(s, this.odc[s]);
        if (A_0.HasKey(1200))
        {
            // Scaled by 20 before conversion, so a BeforeSpacing of 12 becomes 240.
            this.nzz.ᜁ(s, this.odc[s], this.ᜁ(A_0.BeforeSpacing * 20f));
        }
        if (A_0.HasKey(1210))
        {
            if (A_0.IsSpacingBeforeAuto)
            {
                this.nzz.ᜁ(s, this.odc[s], s);
            }
            else
            {
                this.nzz.ᜁ(s, this.odc[s], s);
            }
        }
        if (A_0.HasKey(1220))
        {
            this.nzz.ᜁ(s, this.odc[s], this.ᜁ(A_0.AfterSpacing * 20f));
        }
        if (A_0.HasKey(1230))
        {
            if (A_0.IsSpacingAfterAuto)
            {
                this.nzz.ᜁ(s, this.odc[s], s);
            }
            else
            {
                this.nzz.ᜁ(s, this.odc[s], s);
            }
        }
        if (A_0.HasKey(1225))
        {
            // Character spacing is scaled by 100, so 0.5 becomes 50.
            float afterChar = A_0.SpacingAfterChar * 100f;
            this.nzz.ᜁ(s, this.odc[s], this.ᜁ(afterChar));
        }
        if (A_0.HasKey(1205))
        {
            float beforeChar = A_0.SpacingBeforeChar * 100f;
            this.nzz.ᜁ(s, this.odc[s], this.ᜁ(beforeChar));
        }
        if (A_0.HasKey(1650))
        {
            // The sign is dropped before scaling, so a LineSpacing of -12 and one of 12 both give
            // 240; the rule is then emitted separately.
            this.nzz.ᜁ(s, this.odc[s], this.ᜁ((float)Math.Abs(A_0.LineSpacing) * 20f));
            lineSpacingRule = A_0.LineSpacingRule;
            switch (lineSpacingRule)
            {
                case LineSpacingRule.AtLeast:
                    {
                        this.nzz.ᜁ(s, this.odc[s], s);
                        break;
                    }
                case LineSpacingRule.Exactly:
                    {
                        this.nzz.ᜁ(s, this.odc[s], s);
                        break;
                    }
                // Any rule other than AtLeast and Exactly takes this branch.
                default:
                    {
                        this.nzz.ᜁ(s, this.odc[s], s);
                        break;
                    }
            }
        }
        this.nzz.ᜁ();
    }

    void ᜂ(ParagraphFormat A_0)
    {
        string s = ColumnCollection.b("", 16);
        // An empty tab collection emits nothing.
        if (A_0.Tabs.Count <= 0)
        {
            return;
        }
        this.nzz.ᜃ(s, this.odc[s]);
        IEnumerator enumerator = A_0.Tabs.GetEnumerator();
        // The finally block disposes the enumerator even if writing a tab throws.
        try
        {
            while (enumerator.MoveNext())
            {
                Tab current = (Tab)enumerator.Current;
                this.ᜀ(current);
            }
        }
        finally
        {
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        this.nzz.ᜁ();
    }

    void ᜀ(Tab A_0)
    {
        string s = ColumnCollection.b("", 8);
        int roundPos = 0;
        this.nzz.ᜃ(s, this.odc[s]);
        // The Position branch is taken whenever Position is non-zero, and also when both values
        // are zero, which writes "0". Otherwise the tab is written from DeletePosition.
        if (A_0.Position != 0f || A_0.DeletePosition == 0f)
        {
            // Rounded after scaling, so a Position of 1.26 gives 25.2 and is written as "25".
            roundPos = (int)Math.Round(A_0.Position * 20f);
            this.nzz.ᜁ(s, this.odc[s], roundPos.ToString());
            this.nzz.ᜀ(s, s, this.odc[s], this.ᜀ(A_0.Justification));
        }
        else
        {
            // DeletePosition is only rounded, not scaled, so 36 is written as "36".
            roundPos = (int)Math.Round(A_0.DeletePosition);
            this.nzz.ᜁ(s, this.odc[s], roundPos.ToString());
            this.nzz.ᜀ(s, s, this.odc[s], s);
        }
        // A leader is emitted only when one is set.
        if (A_0.TabLeader != TabLeader.NoLeader)
        {
            this.nzz.ᜁ(s, this.odc[s], this.ᜀ(A_0.TabLeader));
        }
        this.nzz.ᜁ();
    }

    void ᜁ(ParagraphFormat A_0)
    {
        string s = ColumnCollection.b("", 15);
        // Returns unless A_0.ᝀ() is true, in which case no shading output is produced.
        if (!A_0.ᝀ())
        {
            return;
        }
        this.nzz.ᜃ(s, this.odc[s]);
        // An explicit color wins; the fallback call is made only when the color is Empty but key
        // 21 is present. The same pattern follows for ForeColor with key 32.
        if (A_0.BackColor != System.Drawing.Color.Empty)
        {
            this.nzz.ᜁ(s, this.odc[s], this.ᜀ(A_0.BackColor));
        }
        else if (A_0.HasKey(21))
        {
            this.nzz.ᜁ(s, this.odc[s], s);
        }
        if (A_0.ForeColor != System.Drawing.Color.Empty)
        {
            this.nzz.ᜁ(s, this.odc[s], this.ᜀ(A_0.ForeColor));
        }
        else if (A_0.HasKey(32))
        {
            this.nzz.ᜁ(s, this.odc[s], s);
        }
        // The texture is emitted every time the method gets past its early return, even with no
        // colors.
        string tempTextureFill = this.ᜀ(A_0.TextureStyle);
        this.nzz.ᜀ(s, s, this.odc[s], tempTextureFill);
        this.nzz.ᜁ();
    }

    void ᜀ(ParagraphFormat A_0, int A_1)
    {
        string s = ColumnCollection.b("", 1);
        Borders borders = A_0.Borders;
        if (borders.IsDefault)
        {
            return;
        }
        this.nzz.ᜃ(s, this.odc[s]);
        // A side is written when it is non-default, or when either of its two keys holds a value
        // and the side is changed or has a border type other than None.
        if (!borders.Top.IsDefault
            || ((A_0.HasValue(1350) || A_0.HasValue(63))
                && (borders.Top.IsChanged || borders.Top.BorderType != BorderStyle.None)))
        {
            this.ᜀ(borders.Top, s, A_1);
        }
        if (!borders.Left.IsDefault
            || ((A_0.HasValue(1360) || A_0.HasValue(61))
                && (borders.Left.IsChanged || borders.Left.BorderType != BorderStyle.None)))
        {
            this.ᜀ(borders.Left, s, A_1);
        }
        if (!borders.Bottom.IsDefault
            || ((A_0.HasValue(1370) || A_0.HasValue(64))
                && (borders.Bottom.IsChanged || borders.Bottom.BorderType != BorderStyle.None)))
        {
            this.ᜀ(borders.Bottom, s, A_1);
        }
        // Unlike the other three sides, Right is written whenever its type is not None, without
        // needing a key. The keys only matter together with IsChanged.
        if (!borders.Right.IsDefault
            || borders.Right.BorderType != BorderStyle.None
            || ((A_0.HasValue(1380) || A_0.HasValue(62)) && borders.Right.IsChanged))
        {
            this.ᜀ(borders.Right, s, A_1);
        }
        // Horizontal and Vertical borders are written only when non-default. A_1 is passed through
        // unchanged to every side.
        if (!borders.Horizontal.IsDefault)
        {
            this.ᜀ(borders.Horizontal, s, A_1);
        }
        if (!borders.Vertical.IsDefault)
        {
            this.ᜀ(borders.Vertical, s, A_1);
        }
        this.nzz.ᜁ();
    }

    private void ᜀ(ParagraphFormat A_0)
    {
        this.ᜀ(A_0, false);
    }

    private void ᜀ(Paragraph A_0)
    {
        if (A_0 == null)
        {
            return;
        }
        // An active list is written only when its format carries key 1. Otherwise, an empty list
        // is written as index 0 and level 0, and any other case emits nothing.
        if (A_0.ListFormat.ListType != ListType.NoList && A_0.ListFormat.HasKey(1))
        {
            this.ᜀ(A_0.ListFormat);
            return;
        }
        if (A_0.ListFormat.IsEmptyList)
        {
            this.ᜀ(0, 0);
        }
    }

    private void ᜀ(ListFormat A_0)
    {
        string s = null;
        // A style name is taken only for a built-in list style with an owner paragraph.
        if (A_0.CurrentListStyle.IsBuiltInStyle && A_0.OwnerParagraph != null)
        {
            s = A_0.OwnerParagraph.StyleName;
        }
        // The index is computed before the branch, so both paths use the same value.
        int listIndex = this.ᜁ(A_0);
        // The null check comes first, so OwnerParagraph is never read when no style name was
        // taken.
        if (s == null || A_0.OwnerParagraph.Format.HasListReference)
        {
            this.ᜀ(listIndex, A_0.ListLevelNumber);
            return;
        }
        Document document = A_0.OwnerParagraph.Document;
        ParagraphStyle paragraphStyle = document.Styles.FindByName(s, StyleType.ParagraphStyle) as ParagraphStyle;
        // A paragraph style that already has a list index is left unchanged.
        if (paragraphStyle.ListIndex != -1)
        {
            return;
        }
        ListStyle listStyle = document.ListStyles.FindByName(A_0.CustomStyleName);
        // In this path, nothing is passed to ᜀ(int, int). The list is linked through the paragraph
        // style instead, and ListIndex is set before document.Styles.ᜀ is called with that style.
        paragraphStyle.ListIndex = listIndex;
        document.Styles.ᜀ(paragraphStyle);
        // The level is stored on the style only when the list style has more than one level.
        if (listStyle.Levels.Count > 1)
        {
            paragraphStyle.ListLevel = A_0.ListLevelNumber;
        }
        s = s.Replace(ColumnCollection.b("", 0), "");
        listStyle.Levels[A_0.ListLevelNumber].ParaStyleName = s;
    }
}

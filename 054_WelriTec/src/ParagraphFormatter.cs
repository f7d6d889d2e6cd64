/*
 * Moves paragraph and row attribute values to new keys, choosing the target key and mirroring Left
 * and Right alignment by the bidi flag. ApplyParagraphStyles passes each paragraph style's format
 * to ApplyParagraphDefaults, which moves three keys and then resolves alignment. ApplyRowAlignment
 * handles a row format on its own.
 */
using System.Collections.Generic;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Collections;

class ParagraphFormatter
{
    private readonly ParagraphFormat format;

    private bool bidiLoaded;

    private bool bidi;

    private ParagraphFormatter(ParagraphFormat format)
    {
        this.format = format;
    }

    static internal void ApplyParagraphStyles(StyleCollection styles, bool flag)
    {
        foreach (Style style in styles)
            if (style.StyleType == StyleType.ParagraphStyle)
            {
                ParagraphFormatter.ApplyParagraphDefaults(style.ParaPr);
            }
    }

    static internal void ApplyParagraphDefaults(ParagraphFormat paragraphFormat)
    {
        ParagraphFormatter formatter = new ParagraphFormatter(paragraphFormat);

        // Non-bidi formats move 1620 to 1160 and 1630 to 1150, bidi formats get the reverse, and
        // 1640 always lands on 1170.
        formatter.MoveAttribute(1620, 1160, 1150);
        formatter.MoveAttribute(1630, 1150, 1160);
        formatter.MoveAttribute(1640, 1170, 1170);

        formatter.ApplyAlignment();
    }

    /// <summary>
    /// If the source key has no value, nothing changes. Otherwise the value is copied and the
    /// source is removed, so a second call finds nothing to move.
    /// </summary>
    private void MoveAttribute(int sourceKey, int key, int bidiKey)
    {
        int targetKey;
        object value = format.dbs(sourceKey);
        if (value != null)
        {
            targetKey = this.IsBidi ? bidiKey : key;

            format.SetAttr(targetKey, value);
            format.Remove(sourceKey);
        }
    }

    private void ApplyAlignment()
    {
        object value = format.HasKey(1610) ? format.dbs(1610) : null;
        if (value == null)
            return;

        // An existing Left or Right value under 1020 wins: the method returns and 1610 stays in
        // the format.
        if (format.HasKey(1020))
        {
            if (format.HorizontalAlignment == HorizontalAlignment.Left)
                return;
            if (format.HorizontalAlignment == HorizontalAlignment.Right)
                return;
        }

        // Example: a bidi format with Left under 1610 and no 1020 ends with Right under 1020.
        // Values other than Left and Right pass through unchanged.
        if (this.IsBidi)
        {
            switch ((HorizontalAlignment)value)
            {
                case HorizontalAlignment.Left:
                    value = HorizontalAlignment.Right;
                    break;
                case HorizontalAlignment.Right:
                    value = HorizontalAlignment.Left;
                    break;
            }
        }

        format.SetAttr(1020, value);
        format.Remove(1610);
    }

    static internal void ApplyRowAlignment(RowFormat rowFormat)
    {
        object value = rowFormat.dbs(5101);
        if (value == null)
            return;

        // The row value is copied to 4010 only when 4010 is empty, but 5101 is removed either way.
        if (rowFormat.dbs(4010) == null)
        {
            if (rowFormat.Bidi)
            {
                switch ((RowAlignment)value)
                {
                    case RowAlignment.Left:
                        value = RowAlignment.Right;
                        break;
                    case RowAlignment.Right:
                        value = RowAlignment.Left;
                        break;
                }
            }

            rowFormat.SetAttr(4010, value);
        }
        rowFormat.Remove(5101);
    }

    private bool IsBidi
    {
        get
        {
            // The flag is read once per formatter and cached for the later moves and the alignment
            // step.
            if (!bidiLoaded)
            {
                bidi = (bool)format.dbt(1560);
                bidiLoaded = true;
            }

            return bidi;
        }
    }
}

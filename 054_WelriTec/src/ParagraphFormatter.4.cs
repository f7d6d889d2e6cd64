/*
 * Normalises paragraph and row formatting by moving attribute values from one key to another, and
 * chooses or mirrors the target by the bidi flag. ApplyParagraphStyles runs ApplyDefaults on the
 * ParaPr of each paragraph style. ApplyDefaults wraps one ParagraphFormat, does three key moves
 * and then an alignment conversion, and these share a bidi flag that is read once.
 * MirrorRowAlignment does the same kind of conversion for a RowFormat on its own.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class ParagraphFormatter
{
    private readonly ParagraphFormat format;

    /// <summary>
    /// This is set once IsBidi has read key 1560, so later calls reuse isBidi.
    /// </summary>
    private bool bidiLoaded;

    private bool isBidi;

    private ParagraphFormatter(ParagraphFormat paragraphFormat)
    {
        format = paragraphFormat;
    }

    internal static void ApplyParagraphStyles(StyleCollection styles, bool option)
    {
        IEnumerator enumerator = styles.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                Style style = (Style)enumerator.Current;
                if (style.StyleType == StyleType.ParagraphStyle)
                {
                    ApplyDefaults(style.ParaPr);
                }
            }
        }
        finally
        {
            System.IDisposable disposable;
            if ((disposable = enumerator as System.IDisposable) != null)
            {
                disposable.Dispose();
            }
        }
    }

    internal static void ApplyDefaults(ParagraphFormat paragraphFormat)
    {
        ParagraphFormatter formatter = new ParagraphFormatter(paragraphFormat);
        // Keys 1620 and 1630 swap targets by direction: when not bidi, 1620 goes to 1160 and 1630
        // to 1150, and bidi reverses this; 1640 always goes to 1170.
        formatter.MoveAttribute(1620, 1160, 1150);
        formatter.MoveAttribute(1630, 1150, 1160);
        formatter.MoveAttribute(1640, 1170, 1170);
        formatter.ConvertHorizontalAlignment();
    }

    private void MoveAttribute(int sourceKey, int leftToRightKey, int rightToLeftKey)
    {
        object value = format.ᜐ(sourceKey);
        if (value == null)
        {
            return;
        }
        int targetKey = IsBidi() ? rightToLeftKey : leftToRightKey;
        format.SetAttr(targetKey, value);
        // The source is removed only after a non-null value was copied, so a missing source leaves
        // the format unchanged.
        format.Remove(sourceKey);
    }

    [SpecialName]
    private bool IsBidi()
    {
        if (!bidiLoaded)
        {
            isBidi = (bool)format.boo(1560);
            bidiLoaded = true;
        }
        return isBidi;
    }

    private void ConvertHorizontalAlignment()
    {
        object value = format.HasKey(1610) ? format.ᜐ(1610) : null;
        if (value == null)
        {
            return;
        }
        // An explicit Left or Right already under 1020 wins: the method returns and key 1610 stays
        // in place.
        if (format.HasKey(1020))
        {
            if (format.HorizontalAlignment == HorizontalAlignment.Left)
            {
                return;
            }
            if (format.HorizontalAlignment == HorizontalAlignment.Right)
            {
                return;
            }
        }
        // For example, bidi with 1610 = Left and no 1020 stores Right under 1020; values other
        // than Left and Right pass unchanged.
        if (IsBidi())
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

    internal static void MirrorRowAlignment(RowFormat rowFormat)
    {
        object value = rowFormat.ᜐ(5101);
        if (value == null)
        {
            return;
        }
        // An existing 4010 value is kept, yet 5101 is still removed.
        if (rowFormat.ᜐ(4010) == null)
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
}

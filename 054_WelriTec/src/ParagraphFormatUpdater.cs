/*
 * Rewrites paragraph formats by moving values from some property keys to others, with the target
 * key picked by the paragraph's bidi flag, and by turning key 1610 into the alignment key 1020.
 * ApplyToParagraphStyles runs ApplyLayoutDefaults on each paragraph style. ApplyLayoutDefaults
 * makes a short-lived updater for one format, and that updater caches the bidi flag after its
 * first read. ApplyRowAlignment does the same alignment conversion for row formats, swapping left
 * and right under the row's own bidi flag.
 */
using System;
using System.Collections;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

// ReSharper disable CheckNamespace

internal class ParagraphFormatUpdater
{
    private readonly ParagraphFormat paragraphFormat;
    /// <summary>
    /// isBidi holds a real value only after isBidiResolved has been set by the Bidi getter.
    /// </summary>
    private bool isBidiResolved;
    private bool isBidi;

    private ParagraphFormatUpdater(ParagraphFormat format)
    {
        paragraphFormat = format;
    }

    internal static void ApplyToParagraphStyles(StyleCollection styles, bool option)
    {
        Style style;
        IEnumerator enumerator = styles.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                style = (Style)enumerator.Current;
                // Other style types are skipped, and each paragraph style's ParaPr is changed in
                // place.
                if (style.StyleType != StyleType.ParagraphStyle) continue;
                ApplyLayoutDefaults(style.ParaPr);
            }
        }
        finally
        {
            // Disposes the enumerator only if it implements IDisposable, as a foreach loop would.
            var disposable = enumerator as IDisposable;
            disposable?.Dispose();
        }
    }

    internal static void ApplyLayoutDefaults(ParagraphFormat format)
    {
        var updater = new ParagraphFormatUpdater(format);
        // The targets of the first two moves swap under bidi: 1620 goes to 1160, or to 1150 when
        // bidi, and 1630 goes the other way round. 1640 always goes to 1170.
        updater.MoveAttribute(1620, 1160, 1150);
        updater.MoveAttribute(1630, 1150, 1160);
        updater.MoveAttribute(1640, 1170, 1170);
        updater.UpdateHorizontalAlignment();
    }

    private void MoveAttribute(int sourceKey, int targetKey, int bidiTargetKey)
    {
        object value = paragraphFormat.GetPropertyValue(sourceKey);
        int key;
        // A null value means nothing is moved, and the source key is left as it is.
        if (value != null)
        {
            if (!Bidi) key = targetKey;
            else key = bidiTargetKey;
            paragraphFormat.SetAttr(key, value);
            paragraphFormat.Remove(sourceKey);
        }
    }

    private void UpdateHorizontalAlignment()
    {
        object value;
        HorizontalAlignment alignment;
        if (paragraphFormat.HasKey(1610))
        {
            value = paragraphFormat.GetPropertyValue(1610);
        }
        else
        {
            value = null;
        }

        if (value == null)
        {
            return;
        }

        // An explicit Left or Right already set on 1020 wins, and 1610 is then kept rather than
        // removed.
        if (paragraphFormat.HasKey(1020))
        {
            if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Left)
            {
                return;
            }

            if (paragraphFormat.HorizontalAlignment == HorizontalAlignment.Right)
            {
                return;
            }
        }

        // Under bidi, Left becomes Right and Right becomes Left, so 1610 = Left is stored as 1020
        // = Right. Other alignments pass through unchanged.
        if (Bidi)
        {
            alignment = (HorizontalAlignment)value;
            switch (alignment)
            {
                case HorizontalAlignment.Left:
                    value = HorizontalAlignment.Right;
                    break;

                case HorizontalAlignment.Right:
                    value = HorizontalAlignment.Left;
                    break;

                default:
                    value = (HorizontalAlignment)value;
                    break;
            }
        }

        paragraphFormat.SetAttr(1020, value);
        paragraphFormat.Remove(1610);
    }

    internal static void ApplyRowAlignment(RowFormat format)
    {
        object value = format.GetPropertyValue(5101);
        if (value == null)
        {
            return;
        }

        // 4010 is written only if it has no direct value, but 5101 is removed in either case.
        if (format.GetDirectValue(4010) == null)
        {
            if (format.Bidi)
            {
                switch ((RowAlignment)value)
                {
                    case RowAlignment.Left:
                        value = RowAlignment.Right;
                        break;

                    case RowAlignment.Right:
                        value = RowAlignment.Left;
                        break;

                    default:
                        value = (RowAlignment)value;
                        break;
                }
            }

            format.SetAttr(4010, value);
        }

        format.Remove(5101);
    }

    private bool Bidi
    {
        get
        {
            if (isBidiResolved) return isBidi;
            // Reads key 1560 once per updater and unboxes it, so the value must be a non-null
            // bool.
            isBidi = (bool)paragraphFormat.GetPropertyValue(1560);
            isBidiResolved = true;
            return isBidi;
        }
    }
}

/*
 * Writes a paragraph's frame and drop-cap settings as a single framePr XML element through the
 * shared xmlWriter. Each attribute is read from the ParagraphFormat and, except wrap, is written
 * only when HasValue reports that its key is set. Values that match special codes become lowercase
 * enum names, and other numbers go through FloatToRoundedString.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// The element is always opened and closed, so it is emitted even when no attribute qualifies;
    /// a caller must already have an open parent element for it.
    /// </summary>
    private void WriteFrameProperties(ParagraphFormat format, bool isStyleFormat)
    {
        xmlWriter.WriteStartElement("framePr", "");

        if (format.HasValue(1440))
        {
            // A zero position writes no dropCap attribute. Normal maps to "drop", and every other
            // nonzero position maps to "margin".
            if ((int)format.DropCapPosition != 0)
            {
                string dropCap;
                if (format.DropCapPosition == DropCapPosition.Normal)
                {
                    dropCap = "drop";
                }
                else
                {
                    dropCap = "margin";
                }
                xmlWriter.WriteAttributeString("", "dropCap", "", dropCap);
            }
        }


        if (format.HasValue(1450))
        {
            // A count of one or less is skipped.
            if (format.DropCapLinesToDrop > 1)
            {
                xmlWriter.WriteAttributeString("", "lines", "", format.DropCapLinesToDrop.ToString());
            }
        }


        // Both anchors share one key, so vAnchor and hAnchor are written together. A horizontal
        // position of 0 falls back to "text" instead of an enum name.
        if (format.HasValue(72))
        {
            FrameVertAnchor vAnchor = (FrameVertAnchor)format.FrameVerticalPos;
            xmlWriter.WriteAttributeString("", "vAnchor", "", vAnchor.ToString().ToLower());

            string hAnchor;
            if (format.FrameHorizontalPos != 0)
            {
                FrameHorzAnchor anchor = (FrameHorzAnchor)format.FrameHorizontalPos;
                hAnchor = anchor.ToString().ToLower();
            }
            else
            {
                hAnchor = "text";
            }
            xmlWriter.WriteAttributeString("", "hAnchor", "", hAnchor);
        }


        if (format.HasValue(73))
        {
            // Only these five values are read as PageNumberAlignment codes and written as their
            // lowercase names; any other number, for example 1440, is written as a rounded number.
            if (format.FrameX == 0 || format.FrameX == -4 || format.FrameX == -8
                || format.FrameX == -12 || format.FrameX == -16)
            {
                PageNumberAlignment x = (PageNumberAlignment)format.FrameX;
                xmlWriter.WriteAttributeString("", "x", "", x.ToString().ToLower());
            }
            else
            {
                xmlWriter.WriteAttributeString("", "x", "", FloatToRoundedString((float)format.FrameX));
            }
        }


        if (format.HasValue(74))
        {
            // This is the same scheme as x, with -20 as a sixth code, mapped through
            // FrameVerticalAlign.
            if (format.FrameY == 0 || format.FrameY == -4 || format.FrameY == -8
                || format.FrameY == -12 || format.FrameY == -16 || format.FrameY == -20)
            {
                FrameVerticalAlign y = (FrameVerticalAlign)format.FrameY;
                xmlWriter.WriteAttributeString("", "y", "", y.ToString().ToLower());
            }
            else
            {
                xmlWriter.WriteAttributeString("", "y", "", FloatToRoundedString((float)format.FrameY));
            }
        }


        if (format.HasValue(76))
        {
            if (format.FrameWidth != 0)
            {
                xmlWriter.WriteAttributeString("", "w", "", FloatToRoundedString((float)format.FrameWidth));
            }
        }


        if (format.HasValue(77))
        {
            if (format.FrameHeight != 0)
            {
                // The ushort cast keeps only the low 16 bits. Bit 15 is a flag and bits 0 to 14
                // hold the height. For example, 0x8000 | 720 gives h=720 with no hRule, while
                // plain 720 gives h=720 and hRule="exact".
                ushort height = (ushort)format.FrameHeight;
                bool hRuleAtLeast = (height & 0x8000) != 0;
                float heightValue = height & 0x7fff;
                xmlWriter.WriteAttributeString("", "h", "", FloatToRoundedString(heightValue));

                if (!hRuleAtLeast)
                {
                    xmlWriter.WriteAttributeString("", "hRule", "", "exact");
                }
            }
        }


        // Wrap does not check HasValue. An unlisted value hits default and leaves the string
        // empty, so no attribute is written.
        string wrap = string.Empty;

        switch (format.FrameWrapType)
        {
            case FrameTextWrap.Auto:
                wrap = "Auto";
                break;

            case FrameTextWrap.NotBeside:
                wrap = "NotBesid";
                break;

            case FrameTextWrap.Around:
                wrap = "Around";
                break;

            case FrameTextWrap.None:
                wrap = "None";
                break;

            case FrameTextWrap.Tight:
                wrap = "Tight";
                break;

            case FrameTextWrap.Through:
                wrap = "Through";
                break;

            default:
                break;
        }

        // Auto is also left out, so only the non-Auto wrap types produce an attribute.
        if (!string.IsNullOrEmpty(wrap) && wrap != "Auto")
        {
            xmlWriter.WriteAttributeString("wrap", "", wrap);
        }


        if (format.HasValue(83))
        {
            xmlWriter.WriteAttributeString("", "hSpace", "", FloatToRoundedString((float)format.FrameHorizontalDistanceFromText));
        }


        if (format.HasValue(84))
        {
            xmlWriter.WriteAttributeString("", "vSpace", "", FloatToRoundedString((float)format.FrameVerticalDistanceFromText));
        }


        if (format.HasValue(91))
        {
            string anchorLock;
            // The boolean is written as "1" or "0".
            if (format.FrameAnchorLock)
            {
                anchorLock = "1";
            }
            else
            {
                anchorLock = "0";
            }
            xmlWriter.WriteAttributeString("", "anchorLock", "", anchorLock);
        }
        // This closes the framePr element opened at the start of the method.
        xmlWriter.WriteEndElement();
    }
}

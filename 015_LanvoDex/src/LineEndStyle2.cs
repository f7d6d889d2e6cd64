/*
 * Holds head and tail line-end settings and translates them into a GDI+ LineCap or a PostScript
 * LineEndStyle. The two static tables are filled once from alternating Dml/PostScript pairs and
 * drive the PostScript translation, while ToLineCap uses a switch. Subclasses supply ApplyTo and
 * Clone, and CopyTo lets a clone take over all three settings.
 */
using System;
using System.Collections;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;
internal abstract class LineEndStyle2
{
    private static readonly Hashtable typeMap;

    private static readonly Hashtable sizeMap;

    private DmlLineEndSize headSize;

    private DmlLineEndType headType;

    private DmlLineEndSize tailSize;

    public abstract void ApplyTo(PenSettings pen);

    public abstract LineEndStyle2 Clone();

    public DmlLineEndSize HeadSize
    {
        get
        {
            return headSize;
        }
        set
        {
            headSize = value;
        }
    }

    public DmlLineEndSize TailSize
    {
        get
        {
            return tailSize;
        }
        set
        {
            tailSize = value;
        }
    }

    public DmlLineEndType HeadType
    {
        get
        {
            return headType;
        }
        set
        {
            headType = value;
        }
    }

    static LineEndStyle2()
    {
        typeMap = new Hashtable();
        sizeMap = new Hashtable();
        DictionaryHelper.PopulateDictionaries(new object[]
        {
            DmlLineEndType.ArrowHead, PsLineEndType.Open,
            DmlLineEndType.Diamond, PsLineEndType.Diamond,
            DmlLineEndType.None, PsLineEndType.None,
            DmlLineEndType.Oval, PsLineEndType.Oval,
            DmlLineEndType.StealthArrow, PsLineEndType.Stealth,
            DmlLineEndType.TriangleArrowHead, PsLineEndType.Arrow
        }, typeMap, null);
        DictionaryHelper.PopulateDictionaries(new object[]
        {
            DmlLineEndSize.Large, PsLineEndSize.Large,
            DmlLineEndSize.Medium, PsLineEndSize.Medium,
            DmlLineEndSize.Small, PsLineEndSize.Small
        }, sizeMap, null);
    }

    /// <summary>
    /// Copies all three settings, so a subclass's Clone starts from the same values.
    /// </summary>
    protected void CopyTo(LineEndStyle2 target)
    {
        target.HeadSize = HeadSize;
        target.TailSize = TailSize;
        target.HeadType = HeadType;
    }

    /// <summary>
    /// Only HeadType matters here. ArrowHead, StealthArrow and TriangleArrowHead all collapse to
    /// ArrowAnchor, and any value outside the six listed cases throws.
    /// </summary>
    protected LineCap ToLineCap()
    {
        switch (HeadType)
        {
            case DmlLineEndType.None:
                return LineCap.Flat;
            case DmlLineEndType.ArrowHead:
            case DmlLineEndType.StealthArrow:
            case DmlLineEndType.TriangleArrowHead:
                return LineCap.ArrowAnchor;
            case DmlLineEndType.Diamond:
                return LineCap.DiamondAnchor;
            case DmlLineEndType.Oval:
                return LineCap.RoundAnchor;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// HeadType gives the end type, HeadSize the start size and TailSize the end size. For example,
    /// Oval with a Small head and a Large tail yields Oval, Small, Large. Unlike in ToLineCap,
    /// ArrowHead and TriangleArrowHead stay distinct here, as Open and Arrow.
    /// </summary>
    protected LineEndStyle ToPostScriptStyle()
    {
        LineEndStyle obj = new LineEndStyle();
        obj.LineEndType = (PsLineEndType)DictionaryHelper.GetValue(typeMap, HeadType);
        obj.LineStartSize = (PsLineEndSize)DictionaryHelper.GetValue(sizeMap, HeadSize);
        obj.LineEndSize = (PsLineEndSize)DictionaryHelper.GetValue(sizeMap, TailSize);
        return obj;
    }
}

/*
 * Reads one drawing element into an ActionResult. Parse returns null for any other element name,
 * binds the reader through SetWriter, and then ReadContent reads size and flag attributes, a fill
 * mode, and each child as one path command. Each command reader consumes its own children through
 * writer.ReadChild and hands any unexpected element to ClosePartAndFlush. The result field is
 * shared state, so Parse must create it before ReadContent runs, and each Parse call replaces it.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class DrawingElementParser : ChartPartBase, IDrawingParser
{
    /// <summary>
    /// Holds the result being built by the current Parse call; ReadContent adds every command to
    /// it.
    /// </summary>
    private ActionResult result;

    public DrawingElementParser(ParserContext context) : base(context)
    {
    }

    public ActionResult Parse(ActionContext3 context)
    {
        if (context.LocalName() != "private string bgColor;")
        {
            return null;
        }
        SetWriter(context);
        result = new ActionResult();
        ReadContent();
        return result;
    }

    private void ReadContent()
    {
        // Width and height default to -1.0 when the attribute is absent, and the flag defaults to
        // true.
        result.SetWidth(writer.GetAttribute("attribute1", -1.0));
        result.SetHeight(writer.GetAttribute("attribute2", -1.0));
        result.SetFlag(writer.GetAttribute("attribute3", true));
        result.SetFillMode(ReadFillMode());
        // Commands are added in the order their children appear, and unrecognised children add
        // nothing.
        while (writer.ReadChild("element1"))
        {
            switch (writer.LocalName())
            {
                case "command0":
                    result.Add(ReadEmptyCommand());
                    break;
                case "command1":
                    result.Add(ReadStyledPoint());
                    break;
                case "command2":
                    result.Add(ReadTransformPoint());
                    break;
                case "command3":
                    result.Add(ReadValueList());
                    break;
                case "command4":
                    result.Add(ReadPointTriple());
                    break;
                case "command5":
                    result.Add(ReadPointPair());
                    break;
                default:
                    ClosePartAndFlush();
                    break;
            }
        }
    }

    private DmlPathFillMode ReadFillMode()
    {
        // A missing attribute gives an empty string, which reaches the default case and yields
        // Norm, the same result as mode4.
        string text = writer.GetAttribute("attribute4", string.Empty);
        switch (text)
        {
            case "mode0":
                return DmlPathFillMode.Darken;
            case "mode1":
                return DmlPathFillMode.DarkenLess;
            case "mode2":
                return DmlPathFillMode.Lighten;
            case "mode3":
                return DmlPathFillMode.LightenLess;
            case "mode4":
                return DmlPathFillMode.Norm;
            case "mode5":
                return DmlPathFillMode.None;
            default:
                return DmlPathFillMode.Norm;
        }
    }

    private PointTransformBase ReadPointPair()
    {
        // There is room for exactly two points. A third matching child fails the count check and
        // goes to ClosePartAndFlush. With only one child, the second slot stays null, so the
        // ArrayValue can hold nulls.
        PointValue[] points = new PointValue[2];
        int count = 0;
        while (writer.ReadChild("element2"))
        {
            string text = writer.LocalName();
            if (text == "private string textLineBgColor;" && count < points.Length)
            {
                points[count] = ReadPoint();
                count++;
            }
            else
            {
                ClosePartAndFlush();
            }
        }
        return new ArrayValue(points);
    }

    private PointTransformBase ReadPointTriple()
    {
        // This uses the same scheme as ReadPointPair with three slots. For example, two matching
        // children fill slots 0 and 1 and leave slot 2 null.
        PointValue[] points = new PointValue[3];
        int count = 0;
        while (writer.ReadChild("element3"))
        {
            string text = writer.LocalName();
            if (text == "private string tab_lastTabAlign;" && count < points.Length)
            {
                points[count] = ReadPoint();
                count++;
            }
            else
            {
                ClosePartAndFlush();
            }
        }
        return new DictionaryValue(points);
    }

    private PointTransformBase ReadValueList()
    {
        // Built only from this element's attributes; its children are not read here, and a missing
        // attribute becomes an empty string passed to the value constructor.
        ValueList list = new ValueList();
        list.SetRadiusX(new ExpressionValue(writer.GetAttribute("attribute5", string.Empty)));
        list.SetRadiusY(new ExpressionValue(writer.GetAttribute("attribute6", string.Empty)));
        list.SetSweepAngle(new LengthValue2(writer.GetAttribute("attribute7", string.Empty)));
        list.SetStartAngle(new LengthValue2(writer.GetAttribute("attribute8", string.Empty)));
        return list;
    }

    private PointTransformBase ReadEmptyCommand()
    {
        return new EmptyValue();
    }

    private PointTransformBase ReadStyledPoint()
    {
        StyleRenderer renderer = new StyleRenderer();
        while (writer.ReadChild("element4"))
        {
            string text = writer.LocalName();
            if (text == "private blur blurShape1;")
            {
                renderer.Style(ReadPoint());
            }
            else
            {
                ClosePartAndFlush();
            }
        }
        return renderer;
    }

    private PointValue ReadPoint()
    {
        // Precondition: the reader must be on the point element, and any other name throws instead
        // of returning a default point.
        if (writer.LocalName() != "protected BlurRadius? _blurRadiusValue;")
        {
            throw new InvalidOperationException("protected BlurRadius? _blurRadiusValue;");
        }
        string p = writer.GetAttribute("protected BlurRadius? _blurRadiusValue;", string.Empty);
        string p2 = writer.GetAttribute("protected BlurRadius? _blurRadiusValue;", string.Empty);
        return new PointValue(p, p2);
    }

    private PointTransformBase ReadTransformPoint()
    {
        PointTransform result = new PointTransform();
        // Returns as soon as the first matching child is read, so this loop never visits later
        // children. A non-matching child before it goes to ClosePartAndFlush.
        while (writer.ReadChild("element5"))
        {
            string text = writer.LocalName();
            if (text == "private double width;")
            {
                result.Transform(ReadPoint());
                return result;
            }
            ClosePartAndFlush();
        }
        return result;
    }
}

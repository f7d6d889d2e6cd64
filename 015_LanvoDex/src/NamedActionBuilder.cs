/// <summary>
/// Builds a RenderNode from an XML element. It first reads width, scale, visibility and a fill mode
/// from attributes, then walks the child elements and turns each recognised one into an
/// ActionElement child. Read checks the element's local name, passes the reader to nkl and only
/// then creates the node, so every helper reads through nkj. Child and fill-mode names are looked
/// up in string-to-index tables that are built once and kept in SymbolTables. Any element that is
/// not recognised, or that goes past the number of points a shape holds, is handed to nkn.
/// </summary>
internal class NamedActionBuilder : ActionBase, IFactory3
{
    private RenderNode node;

    public NamedActionBuilder(ActionContext context)
        : base(context)
    {
    }

    public RenderNode Read(XmlContentReader reader)
    {
        // A reader positioned on any other element gives null and nothing is created or consumed.
        if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 4))
        {
            return null;
        }

        nkl(reader);
        node = new RenderNode();
        ReadContent();
        return node;
    }

    private void ReadContent()
    {
        // Width and Scale default to -1 when their attribute is absent, and Visible defaults to
        // true.
        node.Width = nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 5), -1d);
        node.Scale = nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 5), -1d);
        node.Visible = nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 5), true);
        node.FillMode = ReadFillMode();
        string name;
        int index;
        while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 5)))
        {
            if ((name = nkj.LocalName()) != null)
            {
                // The table is built on first use and shared by every later builder, so the six
                // indices must stay in step with the switch below.
                if (SymbolTables.NameIndex14 == null)
                {
                    var dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 0);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 1);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 2);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 3);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 4);
                    dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 5), 5);
                    SymbolTables.NameIndex14 = dictionary;
                }

                // A child whose name is not in the table falls to nkn, the same as one with a null
                // local name.
                if (SymbolTables.NameIndex14.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            node.AddChild(CreateGraphicsStateSetter());
                            break;
                        case 1:
                            node.AddChild(ReadPointMarker());
                            break;
                        case 2:
                            node.AddChild(ReadPointElement());
                            break;
                        case 3:
                            node.AddChild(ReadArc());
                            break;
                        case 4:
                            node.AddChild(ReadThreePointShape());
                            break;
                        case 5:
                            node.AddChild(ReadConnector());
                            break;
                        default:
                            nkn();
                            break;
                    }
                }
                else
                {
                    nkn();
                }
            }
            else
            {
                nkn();
            }
        }
    }

    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode ReadFillMode()
    {
        string name;
        int index;
        // An attribute value that is not in the table falls through to the Norm default below, the
        // same as the empty string used when the attribute is absent.
        if ((name = nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 13), string.Empty)) != null)
        {
            if (SymbolTables.NameIndex15 == null)
            {
                var dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 0);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 1);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 2);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 3);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 4);
                dictionary.Add(LanvoDex.Actions.PdfNamedAction.b("", 13), 5);
                SymbolTables.NameIndex15 = dictionary;
            }

            if (SymbolTables.NameIndex15.TryGetValue(name, out index))
            {
                switch (index)
                {
                    case 0:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Darken;
                    case 1:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.DarkenLess;
                    case 2:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Lighten;
                    case 3:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.LightenLess;
                    case 4:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm;
                    case 5:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.None;
                }
            }
        }

        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlPathFillMode.Norm;
    }

    private ActionElement ReadConnector()
    {
        // Holds at most two points. Further point elements go to nkn, and if fewer than two are
        // read the unused slots stay null and the array is passed on as it is.
        var array = new PointValue[2];
        int i = 0;
        string text;
        while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 2)))
        {
            if ((text = nkj.LocalName()) != null && text == LanvoDex.Actions.PdfNamedAction.b("", 2))
            {
                if (i < array.Length)
                {
                    array[i] = ReadPoint();
                    i++;
                }
                else
                {
                    nkn();
                }
            }
            else
            {
                nkn();
            }
        }

        return new ConnectorShape(array);
    }

    private ActionElement ReadThreePointShape()
    {
        // The same pattern as ReadConnector, but with three slots, so a fourth point element is
        // handed to nkn.
        var array = new PointValue[3];
        int i = 0;
        string text;
        while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 3)))
        {
            if ((text = nkj.LocalName()) != null && text == LanvoDex.Actions.PdfNamedAction.b("", 3))
            {
                if (i < array.Length)
                {
                    array[i] = ReadPoint();
                    i++;
                }
                else
                {
                    nkn();
                }
            }
            else
            {
                nkn();
            }
        }

        return new ThreePointShape(array);
    }

    private ActionElement ReadArc()
    {
        // The four values are kept as the raw attribute strings, with an empty string for any that
        // are missing. No child elements are read.
        var arc = new ArcShape();
        arc.VerticalRadius = new NamedValue(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 9), ""));
        arc.HorizontalRadius = new NamedValue(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 9), ""));
        arc.StartAngle = new TextValue2(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 9), ""));
        arc.SweepAngle = new TextValue2(nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 9), ""));
        return arc;
    }

    /// <summary>
    /// Reads no attributes or children from the current element.
    /// </summary>
    private ActionElement CreateGraphicsStateSetter()
    {
        return new GraphicsStateSetter();
    }

    private ActionElement ReadPointMarker()
    {
        var marker = new PointMarker();
        string text;
        while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 0)))
        {
            if ((text = nkj.LocalName()) != null && text == LanvoDex.Actions.PdfNamedAction.b("", 0))
            {
                // Every matching child is read and passed to Owner, so with several point children
                // Owner is called once for each, in document order.
                marker.Owner(ReadPoint());
            }
            else
            {
                nkn();
            }
        }

        return marker;
    }

    private PointValue ReadPoint()
    {
        // The caller must have positioned the reader on the point element, otherwise
        // InvalidOperationException is thrown. The coordinates are kept as strings, with an empty
        // string for a missing one.
        if (nkj.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 5))
        {
            throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 5));
        }

        string x = nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 5), string.Empty);
        string y = nkj.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 5), string.Empty);
        return new PointValue(x, y);
    }

    private ActionElement ReadPointElement()
    {
        var element = new PointElement();
        string text;
        while (nkj.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            if ((text = nkj.LocalName()) != null && text == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                element.SetAnchor(ReadPoint());
                // Returns as soon as the first matching child is read. Any non-matching children
                // before it are handed to nkn.
                return element;
            }

            nkn();
        }

        return element;
    }
}

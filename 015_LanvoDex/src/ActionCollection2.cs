using System;
using System.Collections;

using LanvoDex.Actions;

internal class ActionCollection2
{
    private MetricsRecord2 primary;
    private FontHeaderTable2 next;
    private NameTable3 previous;
    private MaxpTable parent;
    private GlyfTable sibling;
    private LocaTable child;
    private CMapSerializer layout;
    private HheaTableReader style;
    private HorizontalMetricsTable border;
    private PostTable2 color;
    private KerningTableReader font;
    private CffTable size;
    private CvtTableLoader width;
    private FpgmTableReader height;
    private PrepProgram align;
    private Os2Table action;
    private string label;
    public ArrayList TableNames = new ArrayList();
    private ActionCollection2()
    {
    }
    public static ActionCollection2 Create()
    {
        return new ActionCollection2();
    }
    public static ActionCollection2 Copy(ActionCollection2 source)
    {
        ActionCollection2 copy = new ActionCollection2();
        copy.next = source.next;
        copy.previous = source.previous;
        copy.parent = source.parent;
        copy.Sibling = new GlyfTable2(source.Sibling);
        copy.Child = new OffsetIndex(source.Child);
        copy.layout = source.layout;
        copy.style = source.style;
        copy.border = source.border;
        copy.color = source.color;
        copy.font = source.font;
        copy.size = source.size;
        copy.width = source.width;
        copy.height = source.height;
        copy.align = source.align;
        copy.action = source.action;
        copy.TableNames = source.TableNames;
        return copy;
    }

    public MetricsRecord2 Primary
    {
        get
        {
            return primary;
        }
        set
        {
            primary = value;
        }
    }
    public FontHeaderTable2 Next
    {
        get
        {
            return next;
        }
        set
        {
            next = value;
            TableNames.Add(PdfNamedAction.b("", 9));
        }
    }

    public NameTable3 Previous
    {
        get
        {
            return previous;
        }
        set
        {
            previous = value;
            TableNames.Add(PdfNamedAction.b("", 5));
        }
    }

    public MaxpTable Parent
    {
        get
        {
            return parent;
        }
        set
        {
            parent = value;
            TableNames.Add(PdfNamedAction.b("", 13));
        }
    }

    public LocaTable Child
    {
        get
        {
            return child;
        }
        set
        {
            child = value;
            TableNames.Add(PdfNamedAction.b("", 6));
        }
    }
    public GlyfTable Sibling
    {
        get
        {
            return sibling;
        }
        set
        {
            sibling = value;
            TableNames.Add(PdfNamedAction.b("", 19));
        }
    }

    public CMapSerializer Layout
    {
        get
        {
            return layout;
        }
        set
        {
            layout = value;
            TableNames.Add(PdfNamedAction.b("", 4));
        }
    }

    public HheaTableReader Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
            TableNames.Add(PdfNamedAction.b("", 4));
        }
    }
    public HorizontalMetricsTable Border
    {
        get
        {
            return border;
        }
        set
        {
            border = value;
            TableNames.Add(PdfNamedAction.b("", 6));
        }
    }

    public PostTable2 Color
    {
        get
        {
            return color;
        }
        set
        {
            color = value;
            TableNames.Add(PdfNamedAction.b("", 0));
        }
    }

    public KerningTableReader Font
    {
        get
        {
            return font;
        }
        set
        {
            font = value;
            TableNames.Add(PdfNamedAction.b("", 4));
        }
    }

    public CffTable Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
            TableNames.Add(PdfNamedAction.b("", 7));
        }
    }

    public CvtTableLoader Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
            TableNames.Add(PdfNamedAction.b("", 7));
        }
    }
    public FpgmTableReader Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
            TableNames.Add(PdfNamedAction.b("", 5));
        }
    }

    public PrepProgram Align
    {
        get
        {
            return align;
        }
        set
        {
            align = value;
            TableNames.Add(PdfNamedAction.b("", 6));
        } 
    }
    public Os2Table Action
    {
        get
        {
            return action;
        }
        set
        {
            action = value;
            TableNames.Add(PdfNamedAction.b("", 9));
        }
    }

    public string Label
    {
        get
        {
            return label;
        }
        set
        {
            label = value;
        }
    } 
}

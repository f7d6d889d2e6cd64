using System.Collections.Generic;
using System.Xml;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class PdfPageWriter : ChartPartBase
{
    private ChartRoot root;
    private RunProperties defaultRunProperties;

    public PdfPageWriter(ParserContext A_0) : base(A_0)
    {

    }

    private ChartRoot Root
    {
        get
        {
            if (root != null) return root;
            root = new ChartRoot(Context());
            return root;
        }
    }

    private RunProperties DefaultRunProperties
    {
        get
        {
            if (defaultRunProperties != null) return defaultRunProperties;
            defaultRunProperties = new RunProperties();
            defaultRunProperties.SetLatinFont(new NullContentOperation());
            defaultRunProperties.GetLatinFont().SetTypeface(Context().Theme().ResolveFont(ThemeFont.MinorAscii));
            if (!NameComparer.IsNotEmpty(defaultRunProperties.GetLatinFont().GetTypeface()))
            {
                defaultRunProperties.GetLatinFont().SetTypeface("");
            }
            defaultRunProperties.SetFill(new LazyStyleProxy(Context().Theme().ResolveColor(ThemeColor.Text1)));
            return defaultRunProperties;
        }
    }

    internal ConfigNode ParseSettings(ActionContext3 A_0)
    {
        string relationId, name;
        if (A_0.LocalName() != "") return null;
        relationId = null;
        while (A_0.Read())
        {
            if ((name = A_0.LocalName()) == null)
            {
                continue;
            }
            if (name == "")
            {
                A_0.ReadContent();
            }
            else if (name == "")
            {
                relationId = A_0.ReadContent();
            }
            else if (name == "" || name == "")
            {
                A_0.ReadContent();
            }
        }
        return LoadPart(relationId);
    }

    private ConfigNode LoadPart(string A_0)
    {
        XmlDocument doc;
        string name;
        XmlAttribute att;
        if (!NameComparer.IsNotEmpty(A_0)) return null;
        doc = LoadDocument(A_0);
        if (doc != null)
        {
            name = null;
            att = (XmlAttribute)XmlHelper.FindAttribute(doc.DocumentElement, "", null);
            if (att != null) name = att.Value;
            return ReadPart(name);
        }
        return null;
    }

    private ConfigNode ReadPart(string A_0)
    {
        ConfigNode result;
        string name;
        XmlDocument doc;
        doc = LoadDocument(A_0);
        if (doc == null) return null;
        SetWriter(new ActionContext3(XmlHelper.CreateReader(doc), null));
        if (writer.LocalName() != "") return null;
        result = new ConfigNode();
        while (writer.ReadChild(""))
        {
            if ((name = writer.LocalName()) != null && name == "")
            {
                ReadContent(result);
            }
            else
            {
                OpenPartAndFlush();
            }
        }
        return result;
    }

    private void ReadContent(ConfigNode A_0)
    {
        string name;
        int index;
        while (writer.ReadChild(""))
        {
            if ((name = writer.LocalName()) != null)
            {
                if (CharacterMaps.ElementIndex == null)
                {
                    Dictionary<string, int> map = new Dictionary<string, int>(6);
                    map.Add("", 0);
                    map.Add("", 1);
                    map.Add("", 2);
                    map.Add("", 3);
                    map.Add("", 4);
                    map.Add("", 5);
                    CharacterMaps.ElementIndex = map;
                }
                if (CharacterMaps.ElementIndex.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                        case 1:
                            A_0.SetElement(ReadFrame());
                            continue;
                        case 2:
                            A_0.SetElement(ReadLayout());
                            continue;
                        case 3:
                            A_0.SetElement(ReadChartPart());
                            continue;
                        case 4:
                        case 5:
                            OpenPartAndFlush();
                            continue;
                    }
                }
            }
            ClosePartAndFlush();
        }
    }

    private XmlDocument LoadDocument(string A_0)
    {
        XmlDocument result;
        if (!NameComparer.IsNotEmpty(A_0)) return null;
        result = Context().Parts().GetDocument(A_0);
        if (result != null)
        {
            Context().Parts().MarkLoaded(A_0);
        }
        return result;
    }

    private ChartElement3 ReadChartPart()
    {
        ChartPart result;
        result = Root.PartReader().Read(writer);
        return result;
    }

    private ChartElement3 ReadLayout()
    {
        ContentLayout result;
        result = Root.ReadLayout(writer);
        ApplyRunProperties(result.Renderer(), null);
        return result;
    }

    private ChartElement3 ReadFrame()
    {
        ChartFrame frame;
        frame = Root.FrameReader().Read(writer);
        ApplyRunProperties(frame.Renderer(), frame.ColorSetting());
        return frame;
    }

    private void ApplyRunProperties(PageRenderer A_0, ColorSetting A_1)
    {
        RunProperties properties;
        if (A_0 == null) return;
        properties = RunPropertiesFor(A_1);
        foreach (ContentContainer container in A_0.Surface().Containers())
        {
            container.Registry().DefaultRunProperties().CopyFrom(properties);
        }
    }

    private RunProperties RunPropertiesFor(ColorSetting A_0)
    {
        RunProperties result;
        if (A_0 == null || A_0.Style() == null)
        {
            return DefaultRunProperties;
        }
        result = new RunProperties();
        result.CopyFrom(DefaultRunProperties);
        if (A_0.Style().Color() != null)
        {
            result.SetFill(new LazyStyleProxy(A_0.Style().Color()));
        }
        return result;
    }
}

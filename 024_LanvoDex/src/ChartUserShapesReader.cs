/*
 * Reads the user-shape drawing part linked to a chart and adds an anchor from it to the chart's
 * items. LoadXml enters the chart's part, loads the related XML by relation id and makes it the
 * input for ReadAnchor. ReadAnchor walks the anchor's children into from/to points and a shape,
 * group or picture. Text in shapes and groups gets run defaults from a theme-based style; that
 * style and the shape readers are built on first use and kept for the instance.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ChartUserShapesReader : ActionBase4 {
    private ThemeColorMap shapeReaders;
    private TextStyle defaultTextStyle;

    public ChartUserShapesReader(ChartReadContext context) : base(context) {
    }

    private ThemeColorMap ShapeReaders {
        get {
            if (shapeReaders == null) {
                shapeReaders = new ThemeColorMap(Context());
            }
            return shapeReaders;
        }
    }

    /// <summary>
    /// Built once per reader from the theme's minor ASCII font and Text1 color, and every text body
    /// this reader touches inherits from this same instance.
    /// </summary>
    private TextStyle DefaultTextStyle {
        get {
            if (defaultTextStyle == null) {
                defaultTextStyle = new TextStyle();
                defaultTextStyle.SetFormat(new FormatSettings());
                defaultTextStyle.Font().SetName(Context().Theme().ResolveFont(ThemeFont.MinorAscii));
                if (!FontHelper.IsAvailable(defaultTextStyle.Font().GetName())) {
                    // Fallback name used when the theme font isn't available on this system, so
                    // text still has a usable font.
                    defaultTextStyle.Font().SetName(PdfNamedAction.DecodeText("", 10));
                }
                defaultTextStyle.SetBrush(new ContainerFill(Context().Theme().ResolveColor(ThemeColor.Text1)));
            }
            return defaultTextStyle;
        }
    }

    internal void LoadXml(ChartElement chart, string relationId) {
        // Enter and Leave bracket the load so the relation id is resolved against the chart's own
        // part; Leave runs even when no related document exists.
        Context().Parts().Enter(chart.Name());
        XmlDocument document = Context().Parts().LoadRelatedXml(relationId);
        if (document != null) {
            ActionSource source = new ActionSource(XmlHelper.CreateReader(document), null);
            SetSource(source);
            ReadUserShapes(chart);
        }
        Context().Parts().Leave();
    }

    private void ReadUserShapes(ChartElement chart) {
        // A single check, not a loop: the chart gets at most one anchor from this call, and none
        // if the expected child isn't found.
        if (ActionReader.ReadChild(PdfNamedAction.DecodeText("", 4))) {
            DataPoint anchor = ReadAnchor();
            chart.Items().Add(anchor);
        }
    }

    private DataPoint ReadAnchor() {
        // The anchor element's own name sets absolute or relative placement and also bounds the
        // child loop below.
        string anchorName = ActionReader.LocalName();
        DataPoint anchor = new DataPoint(ParseAnchorType(anchorName));
        while (ActionReader.ReadChild(anchorName)) {
            string childName = ActionReader.LocalName();
            if (childName == null) {
                SkipElement();
                continue;
            }
            // The name-to-index table is static, so it is built by the first reader that needs it
            // and shared by every later instance.
            if (KeywordTable.UserShapeAnchorChildren == null) {
                Dictionary<string, int> children = new Dictionary<string, int>(8);
                children.Add(PdfNamedAction.DecodeText("", 13), 0);
                children.Add(PdfNamedAction.DecodeText("", 13), 1);
                children.Add(PdfNamedAction.DecodeText("", 13), 2);
                children.Add(PdfNamedAction.DecodeText("", 13), 3);
                children.Add(PdfNamedAction.DecodeText("", 13), 4);
                children.Add(PdfNamedAction.DecodeText("", 13), 5);
                children.Add(PdfNamedAction.DecodeText("", 13), 6);
                children.Add(PdfNamedAction.DecodeText("", 13), 7);
                KeywordTable.UserShapeAnchorChildren = children;
            }
            int index;
            // Unknown child names are skipped, so unexpected content doesn't stop the rest of the
            // anchor from being read.
            if (!KeywordTable.UserShapeAnchorChildren.TryGetValue(childName, out index)) {
                SkipElement();
                continue;
            }
            // Indices 1 and 2 both set the end point, and 3 and 4 both read a text shape; index 7
            // is read but sets nothing on the anchor here.
            switch (index) {
                case 0:
                    anchor.SetFrom(ReadPoint());
                    break;
                case 1:
                case 2:
                    anchor.SetTo(ReadPoint());
                    break;
                case 3:
                case 4:
                    anchor.SetShape(ReadShape());
                    break;
                case 5:
                    anchor.SetShape(ReadGroup());
                    break;
                case 6:
                    anchor.SetShape(ReadPicture());
                    break;
                case 7:
                    ReadAlternateContent();
                    break;
                default:
                    SkipElement();
                    break;
            }
        }
        return anchor;
    }

    private PointF ReadPoint() {
        string elementName = ActionReader.LocalName();
        // Both coordinates start at zero, so a missing child leaves that axis at 0; for example,
        // only an x child holding 12.5 gives (12.5, 0).
        float x = 0f;
        float y = 0f;
        while (ActionReader.ReadChild(elementName)) {
            string childName = ActionReader.LocalName();
            // Each axis accepts two element names, and a repeated child overwrites the earlier
            // value.
            if (childName == PdfNamedAction.DecodeText("", 13) || childName == PdfNamedAction.DecodeText("", 13)) {
                x = (float)NumberFormatter.ParseDoubleOrZero(ActionReader.ReadText());
            } else if (childName == PdfNamedAction.DecodeText("", 13) || childName == PdfNamedAction.DecodeText("", 13)) {
                y = (float)NumberFormatter.ParseDoubleOrZero(ActionReader.ReadText());
            } else {
                SkipElement();
            }
        }
        return new PointF(x, y);
    }

    private ShapeBase ReadPicture() {
        BackgroundImageRenderer picture = ShapeReaders.PictureReader().Read(ActionReader);
        return picture;
    }

    private ShapeBase ReadGroup() {
        ResolvedSection group = ShapeReaders.ReadGroup(ActionReader);
        // Group text, including text in nested groups, gets the same run defaults as a lone shape.
        ApplyDefaultTextStyle(group);
        return group;
    }

    private void ApplyDefaultTextStyle(ResolvedSection group) {
        ApplyDefaultTextStyle(group.TextBody());
        foreach (ShapeBase child in group.Children()) {
            if (child is ResolvedSection) {
                ApplyDefaultTextStyle((ResolvedSection)child);
            }
            if (child is TextShape) {
                ApplyDefaultTextStyle(((TextShape)child).TextBody());
            }
        }
    }

    private ShapeBase ReadShape() {
        TextShape shape = ShapeReaders.ShapeReader().Read(ActionReader);
        ApplyDefaultTextStyle(shape.TextBody());
        return shape;
    }

    private void ApplyDefaultTextStyle(TextBody textBody) {
        // Shapes without text have a null body and are left unchanged.
        if (textBody == null) {
            return;
        }
        foreach (ElementContainer paragraph in textBody.Body().Paragraphs()) {
            // Each paragraph's run defaults are set to inherit from the one shared
            // DefaultTextStyle instance.
            paragraph.StyleSheet().RunDefaults().InheritFrom(DefaultTextStyle);
        }
    }

    private static DmlChartUserShapeAnchorType ParseAnchorType(string anchorName) {
        // Only this one anchor name gives absolute placement; any other name, including an
        // unexpected one, gives relative placement.
        if (anchorName == PdfNamedAction.DecodeText("", 5)) {
            return DmlChartUserShapeAnchorType.Absolute;
        }
        return DmlChartUserShapeAnchorType.Relative;
    }
}

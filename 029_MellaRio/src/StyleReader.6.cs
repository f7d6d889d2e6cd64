/*
 * Reads the child elements of one style element into the current node of a ParseContext2.
 * ReadStyleChildren walks the children in document order and matches each local name against a
 * chain of comparisons. A match can record an aywd result on an optional ChartSettings, update one
 * shared CellFillStyle, or hand the element to another reader such as ReadScheduleProperties. Two
 * flags collect what was read and are checked after the loop to set defaults. The method then
 * stores both flags in instance fields.
 */
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Drawing;

internal partial class StyleReader
{
    private void ReadStyleChildren(XmlElement element, ParseContext2 context)
    {
        const int stringKey = 0;
        ChartSettings settings = null;
        // settings exists only when aiyk is set. Every later write to it checks for null, so
        // without it the children are still parsed but nothing is recorded there.
        if (context.alms.fks.lxu.aiyk != null)
        {
            settings = context.alms.fks.lxu.aiyk.iyj;
        }
        // All fill branches write to this one object, in document order.
        CellFillStyle q = context.alms.fmj();
        // flag becomes true when a fill branch runs; flag2 becomes true when ReadCellStyle2 runs.
        bool flag = false;
        bool flag2 = false;
        XmlNodeList childNodes = element.ChildNodes;
        if (settings != null)
        {
            settings.lxv = ValueConverter4.adrv(element, CellsColor.b("", stringKey));
        }
        for (int num = 0; num < childNodes.Count; num++)
        {
            // Text, comment and whitespace nodes are skipped, so only element children are
            // matched.
            if (!(childNodes[num] is XmlElement))
            {
                continue;
            }
            XmlElement xmlElement = (XmlElement)childNodes[num];
            string text = xmlElement.LocalName;
            // The comparisons run top to bottom, and only the first one that matches is executed
            // for each child.
            if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lxw = ColorParser.aywd(xmlElement);
                }
                this.ReadScheduleProperties(xmlElement, context);
            }
            else if (text == "CT_DxFont")
            {
                if (settings != null)
                {
                    settings.lxx = ColorParser.aywd(xmlElement);
                }
                this.ReadShapeElement(xmlElement, context);
            }
            else if (text == "CT_DxContentIndent")
            {
                if (settings != null)
                {
                    settings.lxy = ColorParser.aywd(xmlElement);
                }
                this.ReadSheetElement(xmlElement, context);
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lxz = ColorParser.aywd(xmlElement);
                }
                q.aksq(FillKind.None);
                flag = true;
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lya = ColorParser.aywd(xmlElement);
                }
                // An empty element continues before flag is set, so it leaves the fill unchanged
                // and does not count as a fill read.
                if (XmlHelper.IsEmptyElement(xmlElement))
                {
                    continue;
                }
                EntryCollection entries = new EntryCollection();
                // The reader fills entries as a side result, and the FillColor entry is read from
                // it below.
                ColorFormat color = ColorFactory.axab(this.CreateReader(xmlElement), entries);
                q.aksq(FillKind.Solid);
                // The colour from color.ToRgb(aywr) is set first. A FillColor entry, if one is
                // present, then replaces it, and that entry must be a boxed int for the cast to
                // work.
                q.aksq().atwb(Color.FromArgb(color.ToRgb(aywr)));
                object value = entries.aktp(PropertyKey.FillColor);
                if (value != null)
                {
                    q.aksq().atwb((int)value);
                }
                flag = true;
            }
            else if (text == "CT_DxFill")
            {
                if (settings != null)
                {
                    settings.lyb = ColorParser.aywd(xmlElement);
                }
                q.aksq(FillKind.Gradient);
                GradientFill2 gradient = q.aksv();
                // A new ColorFactory is built from aywo and ObjectCache for each element that
                // needs one.
                ColorFactory spr = new ColorFactory(this.aywo, this.ObjectCache);
                spr.axac(this.CreateReader(xmlElement), gradient);
                flag = true;
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lyc = ColorParser.aywd(xmlElement);
                }
                ColorFactory spr = new ColorFactory(this.aywo, this.ObjectCache);
                spr.axab(this.CreateReader(xmlElement), q);
                flag = true;
            }
            else if (text == "CT_DxNumFmt")
            {
                if (settings != null)
                {
                    settings.lyd = ColorParser.aywd(xmlElement);
                }
                ColorFactory spr = new ColorFactory(this.aywo, this.ObjectCache);
                spr.axad(this.CreateReader(xmlElement), q);
                flag = true;
            }
            else if (text == CellsColor.b("", stringKey))
            {
                // This branch and the similar ones below only record into settings. They leave q
                // and both flags unchanged.
                if (settings != null)
                {
                    settings.lye = ColorParser.aywd(xmlElement);
                }
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lyf = ColorParser.aywd(xmlElement);
                }
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lyg = ColorParser.aywd(xmlElement);
                }
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lyh = ColorParser.aywd(xmlElement);
                }
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lyi = ColorParser.aywd(xmlElement);
                }
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    // This branch stores a new FontSet rather than an aywd result, and it is the
                    // only branch that sets flag2.
                    settings.lyj = new FontSet();
                }
                this.ReadCellStyle2(xmlElement, context);
                flag2 = true;
            }
            else if (text == CellsColor.b("", stringKey))
            {
                if (settings != null)
                {
                    settings.lyk = ColorParser.aywd(xmlElement);
                }
            }
        }
        // A Shape node whose children never reached ReadCellStyle2 gets kzf(false).
        if (context.almt() == NodeKind2.Shape && !flag2)
        {
            context.alms.fme().kzf(false);
        }
        // If no fill child was read, the fill becomes Automatic and akso is cleared. For example,
        // an element whose only child is CT_DxFont ends up here.
        if (!flag)
        {
            q.aksq(FillKind.Automatic);
            q.akso = false;
        }
        // Each call overwrites these fields, so they hold only the outcome of the latest call.
        this.anyStyleRead = flag;
        this.fallbackApplied = flag2;
    }

    /// <summary>
    /// Reads attributes of the element into the current node. Child elements are read into win()
    /// only when the node is a Container.
    /// </summary>
    private void ReadScheduleProperties(XmlElement element, ParseContext2 context)
    {
        const int stringKey = 18;
        string value = ValueConverter4.adrv(element, "@criteria1");
        if (value != null)
        {
            // The attribute text goes through advo before it is passed to whm. A missing attribute
            // leaves whm uncalled.
            context.alms.fng().ajtv().whm(ValueConverter4.advo(value));
        }
        string text = ValueConverter4.adrv(element, CellsColor.b("", stringKey));
        if (text != null)
        {
            context.alms.fng().ajtv().whf(ValueConverter4.advo(text));
        }
        string value2 = ValueConverter4.adrv(element, "@criteria2");
        // Unlike the checks above, this one also skips an empty string.
        if (value2 != null && value2.Length > 0)
        {
            // The integer from adtk is divided by 60000.0, so a parsed 120000 passes 2.0 to fmw.
            double num = (double)ValueConverter4.adtk(value2) / 60000.0;
            context.alms.fmw(num);
        }
        // The steps below cast alms to ContainerNode, and that cast depends on this check.
        if (context.almt() != NodeKind2.Container)
        {
            return;
        }
        ContainerNode spr5112 = (ContainerNode)context.alms;
        XmlElement xmlElement = ValueConverter4.adru(element, CellsColor.b("", stringKey));
        // A null result skips the acbv and acbx steps but still lets the second lookup run.
        if (xmlElement != null)
        {
            string text2 = ValueConverter4.adrv(xmlElement, CellsColor.b("", stringKey));
            if (text2 != null)
            {
                spr5112.win().acbv = ValueConverter4.adtl(text2);
            }
            string text3 = ValueConverter4.adrv(xmlElement, CellsColor.b("", stringKey));
            if (text3 != null)
            {
                spr5112.win().acbx = ValueConverter4.adtl(text3);
            }
        }
        XmlElement xmlElement2 = ValueConverter4.adru(element, CellsColor.b("", stringKey));
        // Without the second child element, acbw and acby are left unchanged.
        if (xmlElement2 == null)
        {
            return;
        }
        string text4 = ValueConverter4.adrv(xmlElement2, CellsColor.b("", stringKey));
        if (text4 != null)
        {
            spr5112.win().acbw = ValueConverter4.adtl(text4);
        }
        string text5 = ValueConverter4.adrv(xmlElement2, CellsColor.b("", stringKey));
        if (text5 != null)
        {
            spr5112.win().acby = ValueConverter4.adtl(text5);
        }
    }
}

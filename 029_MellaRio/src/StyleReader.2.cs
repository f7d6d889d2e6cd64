/*
 * Turns one style element and its XML children into a style object on the parse context.
 * TryReadCellFormat must run first: it builds the style through one of several factory calls
 * chosen by context flags, stores it in context.alms and attaches a BookOptions whose lxu record
 * the other methods fill in. ReadStyleElement then sends the element, or each of its child
 * elements, to ReadStyleSection. That method sorts sections by local name and passes them to
 * ReadStyleAttributes, which in turn calls ReadStyleProperties and ReadStyleFormats. All later
 * steps read context.alms.fks.lxu, so they depend on the earlier steps having run.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet;

internal partial class StyleReader
{
  private bool TryReadCellFormat(ParseContext2 context)
  {
    BorderSettings style;
    // The pattern defaults to kind 2 and is replaced only when context.allo is set; only some
    // branches apply it to the style.
    AxisKind2 pattern = (AxisKind2) 2;
    if (context.allo != null)
      pattern = ValueConverter4.adss(context.allo);
    if (context.almv() == (CommandId) 4095)
    {
      if (context.almk == ExcelStyle.CellsColor.b("", "\x001C\x006A\x001A\x0014"))
      {
        style = this.ayws.atfe(context.almt());
        context.alms = style;
        context.almu();
      }
      else if (this.isEmbedded)
      {
        // Each of the four context values is scaled by 4000 and truncated, so allx = 1.5 becomes
        // 6000.
        style = this.ayws.atez(context.almt(), pattern, (int) (context.allx * 4000.0), (int) (context.ally * 4000.0), (int) (context.allz * 4000.0), (int) (context.alma * 4000.0));
      }
      else if ((int) context.almt() == 0)
      {
        style = this.ayws.atfe((NodeKind2) 0);
        context.alms = style;
        context.almu();
        style.fks = new BookOptions(true);
      }
      else if (context.almk == ExcelStyle.CellsColor.b("", "\x001C\x006A\x001A\x0014"))
      {
        style = this.ayws.atez(context.almt(), context.allr, context.alls, context.allp, context.allq, context.almc, context.almb);
        style.flw(pattern);
      }
      else
      {
        style = this.ayws.atez(context.almt(), pattern, context.allr, context.alls, context.allp, context.allq, context.allv, context.allw, context.allt, context.allu, (byte[]) null);
      }
    }
    else if (context.almk == ExcelStyle.CellsColor.b("", "\x001C\x006A\x001A\x0014"))
    {
      style = this.ayws.atez(context.almv(), 0, 0, 0, 0);
      context.alms = style;
      context.almu();
    }
    else if (this.isEmbedded)
    {
      // The last two arguments are differences scaled by 4000, with the y pair passed before the x
      // pair: ally 0.5 and alma 2.0 give 2000 and then 6000.
      style = this.ayws.atfe(context.almv(), (int) (context.ally * 4000.0), (int) (context.allx * 4000.0), (int) ((context.alma - context.ally) * 4000.0), (int) ((context.allz - context.allx) * 4000.0));
    }
    else if (context.almk == ExcelStyle.CellsColor.b("", "\x001C\x006A\x001A\x0014"))
    {
      style = this.ayws.atez(context.almv(), context.allr, context.alls, context.allp, context.allq, context.almc, context.almb);
      style.flw(pattern);
    }
    else
    {
      // Returning false here makes ReadStyleElement drop the whole element and all of its
      // children.
      if (context.allr > 1048575)
        return false;
      // allv is clamped and not rejected, so 2000000 becomes 1048575 and parsing goes on.
      if (context.allv > 1048575)
        context.allv = 1048575;
      style = this.ayws.atez(context.almv(), context.allr, context.alls, context.allp, context.allq, context.allv, context.allw, context.allt, context.allu);
      if (context.allo != null)
        style.flw(pattern);
    }
    // Every path that returns true ends here, so context.alms and its fresh BookOptions are always
    // set before any section is read; this replaces any BookOptions set in an earlier branch.
    context.alms = style;
    style.fks = new BookOptions(true);
    // Only node kind 6 gets this flag, and the code assumes such a style can be cast to
    // SheetBinding.
    if (context.almt() == (NodeKind2) 6)
      ((SheetBinding) (object) style).fqm().kxa(true);
    return true;
  }

  /// <summary>
  /// Reads nothing when TryReadCellFormat fails. When context.almj is set, the element itself is
  /// the only section; otherwise each direct child element is a section, and text or comment nodes
  /// are skipped.
  /// </summary>
  private void ReadStyleElement(XmlElement element, ParseContext2 context)
  {
    if (!this.TryReadCellFormat(context))
      return;
    if (context.almj)
    {
      this.ReadStyleSection(element, context);
      return;
    }
    XmlNodeList childNodes = element.ChildNodes;
    for (int index = 0; index < childNodes.Count; ++index)
    {
      if (childNodes[index] is XmlElement)
        this.ReadStyleSection((XmlElement) childNodes[index], context);
    }
  }

  private void ReadStyleSection(XmlElement element, ParseContext2 context)
  {
    // Reads the record that TryReadCellFormat attached, so it must not be called before that
    // method.
    ImportedStyle importedStyle = context.alms.fks.lxu;
    string text = element.LocalName;
    XmlElement xmlElement = element;
    // The first two section kinds each start a new FormatSettings before reading attributes, so a
    // repeated section discards what the previous one gathered; the second kind also sets iyc.
    if (text == ExcelStyle.CellsColor.b("", "\x0007\x0069\x001F\x0058"))
    {
      importedStyle.aiyk = new FormatSettings();
      this.ReadStyleAttributes(xmlElement, context);
      return;
    }
    if (text == ExcelStyle.CellsColor.b("", 5))
    {
      importedStyle.aiyk = new FormatSettings();
      importedStyle.aiyk.iyc = true;
      this.ReadStyleAttributes(xmlElement, context);
      return;
    }
    if (text == ExcelStyle.CellsColor.b("", "\x0001\x0066\x0002\x005C\x001C\x0014\x0003\x0057\x0002\x002B\x003E"))
    {
      // The remaining kinds are parsed by ColorParser into separate slots, and section names that
      // match nothing are ignored.
      importedStyle.aiyl = ColorParser.aywd(xmlElement);
      return;
    }
    if (text == ExcelStyle.CellsColor.b("", "\x0001\x0066\x0002\x0054\x001E\x001D\x0014\x0018\x003D\x0057\x0057\x002D\x003F\x0034\x003A\x0057\x001F\x006D\x0004\x0054"))
    {
      importedStyle.aiym = ColorParser.aywd(xmlElement);
      return;
    }
    if (text == ExcelStyle.CellsColor.b("", "\x0007\x0066\x0002\x005C\x001C\x0014\x0003\x0057\x0002\x002B\x003E"))
      importedStyle.aiyn = ColorParser.aywd(xmlElement);
  }

  private void ReadStyleAttributes(XmlElement element, ParseContext2 context)
  {
    // Uses the FormatSettings that ReadStyleSection created just before this call.
    FormatSettings fillInterior = context.alms.fks.lxu.aiyk;
    foreach (XmlAttribute attribute in element.Attributes)
    {
      string name = attribute.LocalName;
      string value = attribute.Value;
      // Unknown attributes are ignored, and a repeated attribute overwrites the earlier value.
      if (name == ExcelStyle.CellsColor.b("", "\x0007\x0062"))
      {
        fillInterior.iye = value;
      }
      else if (name == ExcelStyle.CellsColor.b("", "\x0003\x0062"))
      {
        fillInterior.iyf = value;
        // This value and the one below are copied into the record and also passed on to the style
        // object.
        context.alms.flp(value);
      }
      else if (name == ExcelStyle.CellsColor.b("", "\x0007\x0061"))
      {
        fillInterior.iyg = value;
        context.alms.flt(value);
      }
      else if (name == ExcelStyle.CellsColor.b("", 15))
      {
        fillInterior.iyh = value;
      }
    }
    bool hasProperties = false;
    XmlNodeList childNodes = element.ChildNodes;
    for (int index = 0; index < childNodes.Count; ++index)
    {
      if (!(childNodes[index] is XmlElement))
        continue;
      XmlElement child = (XmlElement) childNodes[index];
      string localName = child.LocalName;
      // Either of these names creates a new TextSettings before ReadStyleFormats runs, so that
      // method sees a non-null target.
      if (localName == ExcelStyle.CellsColor.b("", "\x0007\x0062\x0018\x005E") || localName == ExcelStyle.CellsColor.b("", "\x0003\x0062\x0018\x005E"))
      {
        fillInterior.iyi = new TextSettings();
        this.ReadStyleFormats(child, context);
      }
      else if (localName == ExcelStyle.CellsColor.b("", "\x0007\x0062\x001C\x006A\x001A\x0014\x001C\x006A\x0056\x0044"))
      {
        // Children are handled in document order, so ReadStyleProperties finds this ChartSettings
        // only when this child comes before the properties child.
        fillInterior.iyj = new ChartSettings();
        this.ReadStyleChildren(child, context);
      }
      else if (localName == ExcelStyle.CellsColor.b("", "\x0001\x0066\x0002\x005C\x002E\x003E\x000B\x0057\x0061\x002B\x003E\x001F\x006D"))
      {
        fillInterior.iyl = ColorParser.aywd(child);
        this.LoadEmbeddedPart(child, context);
        this.CollectKeys(fillInterior.iyl);
      }
      else if (localName == ExcelStyle.CellsColor.b("", "\x0007\x0061\x0002\x001C"))
      {
        fillInterior.iyk = ColorParser.aywd(child);
        this.ReadStyleProperties(child, context);
        hasProperties = true;
      }
    }
    // When no properties child is present, the style's spr3823 object is cleared, even one that an
    // earlier step set.
    if (!hasProperties)
      context.alms.flw((spr3823) null);
  }

  private void ReadStyleProperties(XmlElement element, ParseContext2 context)
  {
    ChartSettings chartSettings = null;
    if (context.alms.fks.lxu.aiyk != null)
      chartSettings = context.alms.fks.lxu.aiyk.iyj;
    // Creates the spr3823 object from fnz() only when it is missing, so later children add to the
    // same object.
    if (context.alms.flv() == null)
      context.alms.flw(new spr3823(context.alms.fnz()));
    spr3823 shadow = context.alms.flv();
    XmlNodeList childNodes = element.ChildNodes;
    for (int index = 0; index < childNodes.Count; ++index)
    {
      if (!(childNodes[index] is XmlElement))
        continue;
      XmlElement child = (XmlElement) childNodes[index];
      string localName = child.LocalName;
      if (localName == ExcelStyle.CellsColor.b("", "\x0001\x0069\x001B\x0055\x0014\x0018\x0003\x003E\x0012\x0050\x002D\x003F\x001F\x006D"))
      {
        XmlTextReader reader = this.CreateReader(child);
        shadow.ahlz.ahme = reader.GetAttribute(ExcelStyle.CellsColor.b("", 6));
        EntryCollection entries = new EntryCollection();
        ColorFormat color = ColorFactory.axab(reader, entries);
        shadow.ahlz.ahmf = color;
        bool hasFont = false;
        // hasFont becomes true when the chart font set holds any of its four members; the fill
        // color and alpha are then left untouched.
        if (chartSettings != null && chartSettings.lyj != null)
        {
          FontSet fontSet = chartSettings.lyj;
          if (fontSet.aqes != null || fontSet.aqeu != null || fontSet.aqev != null || fontSet.aqet != null)
            hasFont = true;
        }
        if (!hasFont)
        {
          CellFormat5 cellFormat = context.alms.fme();
          // An attribute equal to this string turns the fill off through kzf(false); any other
          // value, including null, sets the fill color instead.
          if (shadow.ahlz.ahme == ExcelStyle.CellsColor.b("", "\x0007\x0065\x000B\x0053"))
          {
            cellFormat.kzf(false);
          }
          else
          {
            cellFormat.kze(Color.FromArgb(color.ToRgb(this.aywr)));
            object alpha = entries.aktp((PropertyKey) 10);
            // The stored entry must be a boxed int or the unboxing throws; it is divided by
            // 100000, so 50000 gives 0.5.
            if (alpha != null)
              cellFormat.kzn((int) alpha / 100000.0);
          }
        }
      }
      else if (localName == ExcelStyle.CellsColor.b("", "\x0003\x0069\x001D\x0054\x000F\x0069\x001F\x0058"))
      {
        XmlTextReader reader = this.CreateReader(child);
        shadow.ahmb.ahme = reader.GetAttribute(ExcelStyle.CellsColor.b("", 6));
        // Empty elements keep their attribute but skip color parsing, so ahmf keeps its previous
        // value.
        if (!reader.IsEmptyElement)
        {
          EntryCollection entries = new EntryCollection();
          ColorFormat color = ColorFactory.axab(reader, entries);
          shadow.ahmb.ahmf = color;
        }
      }
      else if (localName == ExcelStyle.CellsColor.b("", 6))
      {
        XmlTextReader reader = this.CreateReader(child);
        string name = reader.GetAttribute(ExcelStyle.CellsColor.b("", 6));
        shadow.ahma.ahme = name;
        AttributeList attributes = context.alms.fqm();
        // Only a non-empty name is passed to ntd.
        if (name != null && name != "")
          attributes.kxk().ntd(name);
        if (!reader.IsEmptyElement)
        {
          ColorFormat color = ColorFactory.axab(reader, (EntryCollection) null);
          shadow.ahma.ahmf = color;
          // The parsed color goes to nsr unless ntf reports change 16.
          if (!attributes.kxk().ntf((FontChange) 16))
            attributes.kxk().nsr = color;
        }
      }
      else if (localName == ExcelStyle.CellsColor.b("", "\x0003\x0069\x001C\x006A\x001A\x0014"))
      {
        XmlTextReader reader = this.CreateReader(child);
        shadow.ahmc.ahme = reader.GetAttribute(ExcelStyle.CellsColor.b("", 6));
        if (!reader.IsEmptyElement)
          shadow.ahmc.ahmf = ColorFactory.axab(reader, (EntryCollection) null);
      }
    }
  }

  private void ReadStyleFormats(XmlElement element, ParseContext2 context)
  {
    TextSettings textSettings = null;
    // textSettings stays null when no FormatSettings exists; the child handlers below still run
    // and only skip the record updates.
    if (context.alms.fks.lxu.aiyk != null)
      textSettings = context.alms.fks.lxu.aiyk.iyi;
    XmlNodeList childNodes = element.ChildNodes;
    for (int index = 0; index < childNodes.Count; ++index)
    {
      if (!(childNodes[index] is XmlElement))
        continue;
      XmlElement child = (XmlElement) childNodes[index];
      string localName = child.LocalName;
      if (localName == ExcelStyle.CellsColor.b("", "\x0001\x0069\x001F\x0058"))
      {
        if (textSettings != null)
          textSettings.iym = new LabelSet3();
        // Each matching child replaces iym with a new LabelSet3 before ParseStyleElement reads it.
        this.ParseStyleElement(child, context);
      }
      else if (localName == ExcelStyle.CellsColor.b("", "\x0001\x0066\x0002\x005E\x002E\x003E\x000B\x0057\x0061\x002B\x003E\x001F\x006D") || localName == ExcelStyle.CellsColor.b("", "\x0001\x0066\x0002\x005C\x002E\x003E\x000B\x0057\x0061\x002B\x003E\x001F\x006D") || localName == ExcelStyle.CellsColor.b("", "\x0003\x0069\x001C\x006A\x001A\x0014"))
      {
        if (textSettings != null)
          textSettings.iyn = ColorParser.aywd(child);
        this.ReadChildValues(child, context);
      }
    }
  }
}

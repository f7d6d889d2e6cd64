/*
 * Converts an XPS package, given as a file path, byte array or stream, into a new PDF document.
 * Every load method ends in LoadFromStreamWithConformance, which opens the package and copies its
 * document outline into bookmarks and its core properties into the document information. It then
 * adds one section and page for each enumerated page part and hands that page to a parser and
 * renderer. Page sizes are converted from XPS units to points, and a warning may be drawn on the
 * first page.
 */
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Bookmarks;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Graphics;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;

internal class XpsToZalviTraer
{
  private PdfUnitConvertor unitConvertor;
  /// <summary>
  /// Passed unchanged to every page renderer; the parameterless constructor sets it to false.
  /// </summary>
  private bool renderFlag;

  public XpsToZalviTraer()
    : this(false)
  {
  }

  public XpsToZalviTraer(bool renderFlag)
  {
    this.unitConvertor = new PdfUnitConvertor();
    this.renderFlag = renderFlag;
  }

  /// <summary>
  /// Expects the reader on a start tag and returns the value of its first child node, leaving the
  /// reader just past the end tag; an empty or childless element yields an empty string.
  /// </summary>
  private string ReadElementText(XmlReader reader)
  {
    if (reader.IsEmptyElement)
    {
      reader.Read();
      return string.Empty;
    }
    reader.Read();
    string str;
    if (reader.NodeType == XmlNodeType.EndElement)
    {
      str = string.Empty;
    }
    else
    {
      str = reader.Value;
      reader.Skip();
    }
    // The first Skip moved past the text node onto the end tag; this one moves past the end tag,
    // so the caller's loop sees the next sibling.
    reader.Skip();
    return str;
  }

  private void ReadCoreProperties(Stream stream, PdfDocumentBase document)
  {
    if (stream == null)
      return;
    try
    {
      XmlReader xmlReader = XmlReader.Create(stream);
      if (xmlReader == null)
        return;
      // Advances to the root element, which must be coreProperties; the XmlException thrown
      // otherwise is swallowed by the catch below, so a wrong root leaves the document information
      // untouched.
      while (xmlReader.NodeType != XmlNodeType.Element)
        xmlReader.Read();
      if (xmlReader.LocalName != "coreProperties")
        throw new XmlException("coreProperties" + xmlReader.LocalName);
      if (xmlReader.IsEmptyElement)
        return;
      PdfDocumentInformation documentInformation = document.DocumentInformation;
      xmlReader.Read();
      // Any exception inside this loop also ends reading silently, keeping the properties already
      // set.
      while (xmlReader.NodeType != XmlNodeType.EndElement)
      {
        if (xmlReader.NodeType != XmlNodeType.Element)
        {
          xmlReader.Skip();
          continue;
        }
        string localName = xmlReader.LocalName;
        int index;
        if (localName != null)
        {
          // The name table is built on first use and kept in a shared static field, so later calls
          // reuse it.
          if (OperatorTable.aqsx == null)
          {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
            dictionary.Add("category", 0);
            dictionary.Add("created", 1);
            dictionary.Add("creator", 2);
            dictionary.Add("contentStatus", 3);
            dictionary.Add("keywords", 4);
            dictionary.Add("lastModifiedBy", 5);
            dictionary.Add("lastPrinted", 6);
            dictionary.Add("modified", 7);
            dictionary.Add("subject", 8);
            dictionary.Add("title", 9);
            dictionary.Add("revision", 10);
            OperatorTable.aqsx = dictionary;
          }
          if (OperatorTable.aqsx.TryGetValue(localName, out index))
          {
            // Some names fill standard fields, others become custom entries under renamed keys,
            // e.g. lastModifiedBy is stored as LastAuthor and revision as RevNumber.
            switch (index)
            {
              case 0:
                documentInformation.SetCustomerDefined("Category", this.ReadElementText(xmlReader));
                continue;
              case 1:
                documentInformation.CreationDate = this.ParseDate(this.ReadElementText(xmlReader));
                continue;
              case 2:
                documentInformation.Author = this.ReadElementText(xmlReader);
                continue;
              case 3:
                documentInformation.SetCustomerDefined("ContentStatus", this.ReadElementText(xmlReader));
                continue;
              case 4:
                documentInformation.Keywords = this.ReadElementText(xmlReader);
                continue;
              case 5:
                documentInformation.SetCustomerDefined("LastAuthor", this.ReadElementText(xmlReader));
                continue;
              case 6:
                documentInformation.SetCustomerDefined("LastPrinted", this.ReadElementText(xmlReader));
                continue;
              case 7:
                documentInformation.ModificationDate = this.ParseDate(this.ReadElementText(xmlReader));
                continue;
              case 8:
                documentInformation.Subject = this.ReadElementText(xmlReader);
                continue;
              case 9:
                documentInformation.Title = this.ReadElementText(xmlReader);
                continue;
              case 10:
                documentInformation.SetCustomerDefined("RevNumber", this.ReadElementText(xmlReader));
                continue;
            }
          }
        }
        // Elements not in the table are stored as custom entries under their own local name.
        documentInformation.SetCustomerDefined(xmlReader.LocalName, this.ReadElementText(xmlReader));
      }
    }
    catch (Exception)
    {
    }
  }

  /// <summary>
  /// Accepts only the exact form yyyy-MM-ddTHH:mm:ss followed by a zone designator, adjusted to
  /// UTC; any other text, including empty, yields DateTime.MinValue.
  /// </summary>
  private DateTime ParseDate(string value)
  {
    DateTime result = DateTime.MinValue;
    DateTime.TryParseExact(value, "yyyy-MM-dd'T'HH:mm:ssZ", (IFormatProvider) DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out result);
    return result;
  }

  private void ReadOutline(spr9016 package, PdfDocumentBase document)
  {
    if (package.kav() == null || package.kav().DocumentStructureOutline == null || package.kav().DocumentStructureOutline.DocumentOutline == null || package.kav().DocumentStructureOutline.DocumentOutline.OutlineEntry == null)
      return;
    // Maps each outline level to the most recent bookmark created at that level.
    Dictionary<int, PdfBookmark> dictionary = new Dictionary<int, PdfBookmark>();
    PdfBookmark parent = (PdfBookmark) null;
    OutlineEntry[] outlineEntries = package.kav().DocumentStructureOutline.DocumentOutline.OutlineEntry;
    for (int index = 0; index < outlineEntries.Length; ++index)
    {
      OutlineEntry entry = outlineEntries[index];
      int outlineLevel = entry.OutlineLevel;
      string outlineTarget = entry.OutlineTarget;
      // Keeps only the part after the first '#', so a target "p#s" becomes the named destination
      // "s"; a target without '#' is used whole.
      if (outlineTarget.IndexOf("#") >= 0)
        outlineTarget = outlineTarget.Substring(outlineTarget.IndexOf("#") + 1);
      string description = entry.Description;
      // An entry nests under the latest bookmark one level up, or goes to the top level if none
      // exists; levels 1, 2, 2, 1 give two children under the first bookmark and a second
      // top-level bookmark.
      parent = dictionary.ContainsKey(outlineLevel - 1) ? dictionary[outlineLevel - 1].Add(description) : document.Bookmarks.Add(description);
      dictionary[outlineLevel] = parent;
      parent.Color = (PdfRGBColor) Color.Black;
      parent.Action = new PdfGotoNameAction(outlineTarget);
    }
  }

  internal PdfDocumentBase LoadFromFile(string path)
  {
    return this.LoadFromFileWithConformance(path, PdfConformanceLevel.None);
  }

  internal PdfDocumentBase LoadFromFileWithConformance(string path, PdfConformanceLevel level)
  {
    return this.LoadFromStreamWithConformance((Stream) File.OpenRead(path), level);
  }

  internal void DrawWarning(PdfNewDocument document, PdfCanvas canvas)
  {
    if (!document.WriteWarning)
      return;
    try
    {
      if (canvas != null)
        canvas.DrawString("The document conversion has not been supported by Free LanvoDex.", (PdfFontBase) new PdfFont(PdfFontFamily.Helvetica, 10f), (PdfBrush) new PdfSolidBrush(new PdfRGBColor(byte.MaxValue, (byte) 0, (byte) 0)), 0.0f, 0.0f);
    }
    catch
    {
    }
  }

  internal PdfDocumentBase LoadFromStream(Stream stream)
  {
    return this.LoadFromStreamWithConformance(stream, PdfConformanceLevel.None);
  }

  internal PdfDocumentBase LoadFromStreamWithConformance(Stream stream, PdfConformanceLevel level)
  {
    PdfNewDocument doc = new PdfNewDocument(level);
    // Zero margins let page content map directly onto the full page area.
    doc.PageSettings.Margins.All = 0.0f;
    // Counts enumerated page parts from -1, so the first part gets index 0.
    int num = -1;
    using (spr9016 package = new spr9016(stream))
    {
      package.kaz();
      // Outline and core properties are read before any page is converted.
      this.ReadOutline(package, (PdfDocumentBase) doc);
      this.ReadCoreProperties(package.kau(), (PdfDocumentBase) doc);
      using (IEnumerator<spr2264> enumerator = package.kat().GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          spr2264 pagePart = enumerator.Current;
          ++num;
          FixedPage pageContent;
          try
          {
            pageContent = (FixedPage) package.kbe(pagePart.kbl(), pagePart.kbj);
          }
          catch (Exception)
          {
            // A part that fails to load still gets a blank page, so later pages keep their
            // positions.
            doc.Sections.Add().Pages.Add();
            continue;
          }
          // A null result adds no page, but the counter has already advanced.
          if (pageContent == null)
            continue;
          PdfSection pdfSection = doc.Sections.Add();
          // Parsed with the invariant culture so a '.' decimal point works under any locale; a
          // non-numeric size throws out of this method.
          double width = double.Parse(pageContent.Width, (IFormatProvider) CultureInfo.InvariantCulture);
          double height = double.Parse(pageContent.Height, (IFormatProvider) CultureInfo.InvariantCulture);
          pdfSection.PageSettings.Size = new SizeF(this.PixelsToPoints(width), this.PixelsToPoints(height));
          // A page wider than it is tall, such as 1056 by 816, is marked landscape.
          if (width > height)
            pdfSection.PageSettings.Orientation = PdfPageOrientation.Landscape;
          PdfPageBase pdfPageBase = pdfSection.Pages.Add();
          pdfPageBase.IsConvertFromXps = true;
          using (spr4775 pageRenderer = new spr4775(pdfPageBase, package, pageContent, this.renderFlag))
          {
            using (spr4035 pageParser = new spr4035(pageContent, pageRenderer))
            {
              pageParser.akey();
            }
            // The warning is drawn only for the first enumerated part, and only if that part
            // produced a page.
            if (num == 0)
              this.DrawWarning(doc, pageRenderer.xuu());
            // After parsing, the canvas is restored and its stream writer's wbk is called before
            // the renderer is disposed.
            pageRenderer.xuu().Restore();
            pageRenderer.xuu().StreamWriter.wbk();
          }
        }
      }
    }
    return (PdfDocumentBase) doc;
  }

  internal PdfDocumentBase LoadFromBytes(byte[] data)
  {
    return this.LoadFromBytesWithConformance(data, PdfConformanceLevel.None);
  }

  internal PdfDocumentBase LoadFromBytesWithConformance(byte[] data, PdfConformanceLevel level)
  {
    return this.LoadFromStreamWithConformance((Stream) new MemoryStream(data), level);
  }

  /// <summary>
  /// Scales 96 units per inch to 72 points per inch, e.g. 816 becomes 612.
  /// </summary>
  private float PixelsToPoints(double value)
  {
    return (float) value * 72f / 96f;
  }
}

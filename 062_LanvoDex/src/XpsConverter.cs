using System.Xml;
using System.IO;
using System;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Bookmarks;
using System.Collections.Generic;
using System.Globalization;
using LanvoDex.Graphics;
using System.Drawing;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS;

/// <summary>
/// To read a XPS document.
/// </summary>
internal class XpsConverter
{
    //Constructor without signatures
    public XpsConverter()
    {
        _converter = new PdfUnitConvertor();
    }

    #region Fields
    static Dictionary<String, Int32> _documentDictionary;
    private PdfUnitConvertor _converter;
    private float _convert(double point)
    {
        return _converter.ConvertFromPixels((float)point, PdfGraphicsUnit.Point);
    }
    #endregion

    #region Methods
    static string GetDocumentProperty(XmlReader reader)
    {
        string value = string.Empty;
        if (reader.IsEmptyElement)
        {
            reader.Read();
            return string.Empty;
        }

        reader.Read();
        if (reader.NodeType == XmlNodeType.EndElement)
        {
            value = string.Empty;
        }
        else
        {
            value = reader.Value;
            reader.Skip();
        }

        //Skips the current element.  In this case, the reader is now positioned immediately after 
        //the end element, and moves to the next element.
        reader.Skip();
        return value;
    }

    static void ReadDocumentProperties(Stream stream, PdfDocumentBase document)
    {
        PdfDocumentInformation docInfo = null;
        string tempString = "";
        int index = 0;

        if (stream == null)
            return;

        try
        {
            using (XmlReader reader = XmlReader.Create(stream))
            {
                while (reader.NodeType != XmlNodeType.Element)
                {
                    reader.Read();
                }

                // Thrown an exception if the root element is not the expected one
                if (reader.LocalName != XpsConstants.UrnCore)
                    throw new XmlException("Error in document properties\ntag : " + reader.LocalName);

                if (reader.IsEmptyElement)
                    return;

                docInfo = document.DocumentInformation;
                reader.Read();

                while (reader.NodeType != XmlNodeType.EndElement)
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        reader.Skip();
                        continue;
                    }

                    tempString = reader.LocalName;

                    if (_documentDictionary == null)
                    {
                        Dictionary<String, Int32> dictionary = new Dictionary<String, Int32>(11);
                        dictionary.Add(XpsConstants.Category, 0);
                        dictionary.Add(XpsConstants.Created, 1);
                        dictionary.Add(XpsConstants.Creator, 2);
                        dictionary.Add(XpsConstants.Identifier, 3);
                        dictionary.Add(XpsConstants.Keywords, 4);
                        dictionary.Add(XpsConstants.Language, 5);
                        dictionary.Add(XpsConstants.Version, 6);
                        dictionary.Add(XpsConstants.Modified, 7);
                        dictionary.Add(XpsConstants.Subject, 8);
                        dictionary.Add(XpsConstants.Title, 9);
                        dictionary.Add(XpsConstants.Description, 10);
                        _documentDictionary = dictionary;
                    }

                    if (_documentDictionary.TryGetValue(tempString, out index))
                    {
                        switch (index)
                        {
                            case 0://category
                                docInfo.SetCustomerDefined(XpsConstants.Category, GetDocumentProperty(reader));
                                break;
                            case 1://created
                                docInfo.CreationDate = _getDateTime(GetDocumentProperty(reader));
                                break;
                            case 2://creator
                                docInfo.Author = GetDocumentProperty(reader);
                                break;
                            case 3://identifier
                                docInfo.SetCustomerDefined(XpsConstants.Identifier, GetDocumentProperty(reader));
                                break;
                            case 4://Keywords
                                docInfo.Keywords = GetDocumentProperty(reader);
                                break;
                            case 5://language
                                docInfo.SetCustomerDefined(XpsConstants.Language, GetDocumentProperty(reader));
                                break;
                            case 6:
                                docInfo.SetCustomerDefined(XpsConstants.Version, GetDocumentProperty(reader));
                                break;
                            case 7://modifed
                                docInfo.ModificationDate = _getDateTime(GetDocumentProperty(reader));
                                break;
                            case 8://subject
                                docInfo.Subject = GetDocumentProperty(reader);
                                break;
                            case 9://Title
                                docInfo.Title = GetDocumentProperty(reader);
                                break;
                            case 10://description
                                docInfo.SetCustomerDefined(XpsConstants.Description, GetDocumentProperty(reader));
                                break;
                            default:
                                docInfo.SetCustomerDefined(reader.LocalName, GetDocumentProperty(reader));
                                break;
                        }
                    }
                    else
                    {
                        // Any other tag is stored as a custom property
                        docInfo.SetCustomerDefined(reader.LocalName, GetDocumentProperty(reader));
                    }
                }
            }
        }
        catch (Exception)
        {
            // This exception should be only raised if the provided parameter is not a correct XML
            // In this case, we simply ignore the document properties, since it can be invalid 
        }
    }

    static DateTime _getDateTime(string data)
    {
        DateTime dt;
        if (DateTime.TryParseExact(data, XpsConstants.DateFormat, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out dt))
        {
            return dt;
        }
        else
        {
            dt = DateTime.MinValue;
            return dt;
        }
    }

    static void _readBookmark(XPSLoader loader, PdfDocumentBase document)
    {
        Dictionary<int, PdfBookmark> _dict = null;
        PdfBookmark _bookmark = null;
        if (loader.DocumentStructure == null)
        {
            return;
        }
        if (loader.DocumentStructure.DocumentStructureOutline == null)
        {
            return;
        }
        if (loader.DocumentStructure.DocumentStructureOutline.DocumentOutline == null)
        {
            return;
        }

        _dict = new Dictionary<int, PdfBookmark>();
        _bookmark = null;
        OutlineEntry[] entries = loader.DocumentStructure.DocumentStructureOutline.DocumentOutline.OutlineEntry;

        for (int i = 0; i < entries.Length; i++)
        {
            OutlineEntry entry = entries[i];
            int strucLevel = entry.OutlineLevel;
            string strucPage = entry.OutlineTarget;
            string strucDesc = "";
            if (strucPage.IndexOf("#") >= 0)
            {
                strucPage = strucPage.Substring(strucPage.IndexOf("#") + 1);
            }
            strucDesc = entry.Description;
            if (!_dict.ContainsKey(strucLevel - 1))
            {
                _bookmark = document.Bookmarks.Add(strucDesc);
                _dict[strucLevel] = _bookmark;
                _bookmark.Color = Color.Black;
                _bookmark.Action = new PdfGotoNameAction(strucPage);
                continue;
            }

            _bookmark = _dict[strucLevel - 1].Add(strucDesc);
            _dict[strucLevel] = _bookmark;
            _bookmark.Color = Color.Black;
            _bookmark.Action = new PdfGotoNameAction(strucPage);
        }
    }

    internal PdfDocumentBase ConvertToDocument(string path)
    {
        PdfNewDocument document = new PdfNewDocument();
        document.PageSettings.Margins.All = 0f;
        int pageNum = -1;

        using (XPSLoader loader = new XPSLoader(path))
        {
            loader.Load();
            _readBookmark(loader, document);
            ReadDocumentProperties(loader.DocumentStream, document);

            //Get the start part from the _storage
            foreach (LinkResolver contentItem in loader.PageEntries)
            {
                ++pageNum;
                //Get the data from the _storage
                FixedPage fixedpage = (FixedPage)loader.DeserializePart(contentItem.ResolveUrl(), contentItem.OwnerType);

                //Create the first page of the new pdf file, and set the page size 
                PdfSection section = document.Sections.Add();

                section.PageSettings.Size = new SizeF(_convert(fixedpage.Width), _convert(fixedpage.Height));

                if (fixedpage.Width > fixedpage.Height)
                {
                    section.PageSettings.Orientation = PdfPageOrientation.Landscape;
                }

                //Create a new page of the new pdf file
                PdfPageBase page = section.Pages.Add();
                page.IsConvertFromXps = true;
                //Create ConvertImpl for this page
                using (XPSToPdfContext context = new XPSToPdfContext(page, loader, fixedpage))
                {
                    //Render the fixedpage
                    using (XpsPageRenderer renderer = new XpsPageRenderer(fixedpage, context))
                        renderer.RenderPage();

                    if (pageNum == 0)
                    {
                        DrawWarning(document, context.Canvas);
                    }
                    context.Canvas.StreamWriter.Flush();
                }
                fixedpage = null;
            }
        }

        return document;
    }

    internal void DrawWarning(PdfNewDocument document, PdfCanvas g)
    {
        if (!document.WriteWarning)
            return;

        try
        {
            if (g != null)
                g.DrawString(XpsConstants.Warn, new PdfFont(PdfFontFamily.Helvetica, 10), new PdfSolidBrush(new PdfRGBColor(Color.Red)), 0, 0);
        }
        catch
        {
            //do nothing
        }
    }

    /// <summary>
    /// Open a XPS document from stream and load it into PdfDocument 
    /// </summary>
    /// <param name="stream">Stream include the whole information about xps file</param>
    public PdfDocument ConvertStream(Stream stream)
    {
        PdfDocument document = new PdfDocument();
        document.PageSettings.Margins.All = 0f;

        using (XPSLoader loader = new XPSLoader(stream))
        {
            loader.Load();
            _readBookmark(loader, document.PDFStandard);
            ReadDocumentProperties(loader.DocumentStream, document.PDFStandard);

            //Get the start part from the _storage
            foreach (LinkResolver contentItem in loader.PageEntries)
            {
                //Get the data from the _storage
                FixedPage fixedpage = (FixedPage)loader.DeserializePart(contentItem.ResolveUrl(), contentItem.OwnerType);

                //Create the first page of the new pdf file, and set the page size 
                PdfSection section = document.Sections.Add();

                section.PageSettings.Size = new SizeF(_convert(fixedpage.Width), _convert(fixedpage.Height));

                if (fixedpage.Width > fixedpage.Height)
                {
                    section.PageSettings.Orientation = PdfPageOrientation.Landscape;
                }

                //Create a new page of the new pdf file
                PdfPageBase page = section.Pages.Add();

                //Create ConvertImpl for this page
                using (XPSToPdfContext context = new XPSToPdfContext(page, loader, fixedpage))
                {
                    //Render the fixedpage
                    using (XpsPageRenderer renderer = new XpsPageRenderer(fixedpage, context))
                        renderer.RenderPage();
                }
            }
        }

        return document;
    }

    /// <summary>
    /// Open a XPS document from byte array and load it into PdfDocument
    /// </summary>
    /// <param name="data">Bytes of the whole xps file</param>
    public PdfDocument ConvertBytes(byte[] data)
    {
        PdfDocument document = new PdfDocument();
        document.PageSettings.Margins.All = 0f;
        using (Stream stream = new MemoryStream(data))
        {
            using (XPSLoader loader = new XPSLoader(stream))
            {
                loader.Load();
                _readBookmark(loader, document.PDFStandard);
                ReadDocumentProperties(loader.DocumentStream, document.PDFStandard);

                //Get the start part from the _storage
                foreach (LinkResolver contentItem in loader.PageEntries)
                {
                    //Get the data from the _storage
                    FixedPage fixedpage = (FixedPage)loader.DeserializePart(contentItem.ResolveUrl(), contentItem.OwnerType);

                    //Create the first page of the new pdf file, and set the page size 
                    PdfSection section = document.Sections.Add();

                    section.PageSettings.Size = new SizeF(_convert(fixedpage.Width), _convert(fixedpage.Height));

                    if (fixedpage.Width > fixedpage.Height)
                    {
                        section.PageSettings.Orientation = PdfPageOrientation.Landscape;
                    }

                    //Create a new page of the new pdf file
                    PdfPageBase page = section.Pages.Add();

                    //Create ConvertImpl for this page
                    using (XPSToPdfContext context = new XPSToPdfContext(page, loader, fixedpage))
                    {
                        //Render the fixedpage
                        using (XpsPageRenderer renderer = new XpsPageRenderer(fixedpage, context))
                            renderer.RenderPage();
                    }
                }
            }
        }

        return document;
    }
    #endregion
}

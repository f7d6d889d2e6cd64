using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Render.ColorSpace;

internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    /// <summary>
    /// Paints the shading resource named by the first operand
    /// </summary>
    /// <param name="operands">operands of the operator</param>
    private void ProcessXObject(string[] operands)
    {
        if (operands.Length <= 0)
            return;
        string name = operands[0].Replace("", string.Empty);
        Dictionary<string, object> entries = null;
        if (resourceCache == null)
        {
            if (isFormXObject && nav != null)
            {
                PdfDictionary formResources = new PdfDictionary();
                formResources.GetItems().Add(new PdfName(""), nav.Get("") as IStatusHolder);
                entries = ResolveResourceEntries(formResources, "");
            }
            else
            {
                if (Document.GetPage() == null)
                    return;
                entries = ResolveResourceEntries(Document.GetPage().GetResources(), "");
            }
            resourceCache = entries;
        }
        else
        {
            entries = resourceCache;
        }

        if (entries == null || !entries.ContainsKey(name))
            return;

        PdfDictionary shading;
        if (entries[name] is PdfReference)
            shading = (entries[name] as PdfReference).GetObject() as PdfDictionary;
        else
            shading = entries[name] as PdfDictionary;

        if (shading == null || !shading.ContainsKey(""))
            return;

        SaveState();
        IStatusHolder colorSpaceEntry = shading.GetValue("");
        if (colorSpaceEntry != null && colorSpaceEntry is PdfReference)
        {
            PDFColorSpace colorSpace = null;
            long objectNumber = (colorSpaceEntry as PdfReference).GetReference().ObjectNumber;
            if (colorSpaceCache.ContainsKey(objectNumber))
            {
                colorSpace = colorSpaceCache[objectNumber] as PDFColorSpace;
            }
            else
            {
                if ((colorSpaceEntry as PdfReference).GetObject() is PdfName)
                    colorSpaceEntry = (colorSpaceEntry as PdfReference).GetObject() as PdfName;
                colorSpace = PDFColorSpace.Parse(colorSpaceEntry, Document.GetPage().GetResources(), resources, nav);
            }
            ShadingRenderer renderer = new ShadingRenderer(GetGraphics(), shading, colorSpace);
            renderer.Paint();
            if (!colorSpaceCache.ContainsKey(objectNumber))
                colorSpaceCache.Add(objectNumber, colorSpace);
        }
        else
        {
            PDFColorSpace colorSpace = PDFColorSpace.Parse(colorSpaceEntry, Document.GetPage().GetResources(), resources, nav);
            ShadingRenderer renderer = new ShadingRenderer(GetGraphics(), shading, colorSpace);
            renderer.Paint();
        }
        RestoreState();
    }

    /// <summary>
    /// Finds the resource dictionary registered under the given name
    /// </summary>
    /// <param name="name">resource name, with or without a leading slash</param>
    private PdfDictionary FindResourceDictionary(string name)
    {
        Dictionary<string, object> entries = ResolveResourceEntries(Document.GetPage().GetResources(), "");
        PdfDictionary result = null;
        if (entries != null)
        {
            name = name.TrimStart(new char[] { '/' });
            if (entries[name] is PdfDictionary)
                result = entries[name] as PdfDictionary;
            if (entries[name] is PdfReference)
                result = (entries[name] as PdfReference).GetObject() as PdfDictionary;
        }
        return result;
    }

    internal List<Image> ExtractImages()
    {
        List<RectangleF> regions = new List<RectangleF>();
        return ExtractImagesCore(false, true, ref regions);
    }

    /// <summary>
    /// Walks the content operations and collects the images with the regions they occupy
    /// </summary>
    internal List<Image> ExtractImagesCore(bool applyMask, bool decodeImages, ref List<RectangleF> regions)
    {
        List<Image> images = null;
        GetGraphics().Transform = new Matrix(1f, 0f, 0f, 1f, 0f, 0f);
        if (contentElements == null)
            return images;

        foreach (ContentOperation operation in contentElements)
        {
            string token = operation.GetOperator();
            string[] operands = operation.GetOperands();
            ContentStream stream = operation.GetStream();
            char[] separators = contentBytes;
            for (int i = 0; i < separators.Length; i++)
            {
                char separator = separators[i];
                if (token.Contains(separator.ToString()))
                    token = token.Replace(separator.ToString(), "");
            }
            string op = token.Trim();

            if (KeywordTable.OperatorIndices == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(17);
                table.Add("", 0);
                table.Add("", 1);
                table.Add("", 2);
                table.Add("", 3);
                table.Add("", 4);
                table.Add("", 5);
                table.Add("", 6);
                table.Add("", 7);
                table.Add("", 8);
                table.Add("", 9);
                table.Add("", 10);
                table.Add("", 11);
                table.Add("", 12);
                table.Add("", 13);
                table.Add("", 14);
                table.Add("", 15);
                table.Add("", 16);
                KeywordTable.OperatorIndices = table;
            }

            int index;
            if (!KeywordTable.OperatorIndices.TryGetValue(op, out index))
                continue;

            switch (index)
            {
                case 0:
                    GetCurrentState().SetStrokeColorSpace(LoadColorSpace(operands));
                    break;
                case 1:
                    GetCurrentState().SetFillColorSpace(LoadColorSpace(operands));
                    break;
                case 2:
                    GetCurrentState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                    SetColorFromOperands(operands, "", GetCurrentState().GetStrokeColorSpace());
                    break;
                case 3:
                    GetCurrentState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.RGB));
                    SetColorFromOperands(operands, "", GetCurrentState().GetFillColorSpace());
                    break;
                case 4:
                case 5:
                    SetColorFromOperands(operands, "", GetCurrentState().GetStrokeColorSpace());
                    break;
                case 6:
                case 7:
                    SetColorFromOperands(operands, "", GetCurrentState().GetFillColorSpace());
                    break;
                case 8:
                    GetCurrentState().SetStrokeColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                    SetColorFromOperands(operands, "", GetCurrentState().GetStrokeColorSpace());
                    break;
                case 9:
                    GetCurrentState().SetFillColorSpace(new PDFColorSpace(ColorSpaceType.Gray));
                    SetColorFromOperands(operands, "", GetCurrentState().GetFillColorSpace());
                    break;
                case 10:
                    GetCurrentState().SetStrokeColorSpace(PDFColorSpace.GetColorSpace(""));
                    SetColorFromOperands(operands, "", GetCurrentState().GetStrokeColorSpace());
                    break;
                case 11:
                    GetCurrentState().SetFillColorSpace(PDFColorSpace.GetColorSpace(""));
                    SetColorFromOperands(operands, "", GetCurrentState().GetFillColorSpace());
                    break;
                case 12:
                    {
                        Image image = ContentHelper.RenderImage(this, GetGraphics(), stream, applyMask, decodeImages);
                        if (image != null)
                        {
                            if (images == null)
                                images = new List<Image>();
                            images.Add(image);
                        }
                        break;
                    }
                case 13:
                    SaveState();
                    break;
                case 14:
                    RestoreState();
                    break;
                case 15:
                    if (fontNameStack.Count == 0)
                        SaveState();
                    if (!SkipTransform())
                        ConcatenateMatrix(operands);
                    break;
                case 16:
                    {
                        string name = operands[0].Replace("", "");
                        if (!resources.Contains(name))
                            break;
                        ContentHelper helper = resources.Get(name) as ContentHelper;
                        if (helper == null)
                            helper = new ContentHelper(resources.Get(name) as PdfDictionary, name);
                        Image[] pageImages = helper.RenderPageImages(GetGraphics(), resources, this, applyMask, decodeImages);
                        if (pageImages != null && pageImages.Length > 0 && pageImages[0].Tag == null)
                            pageImages[0].Tag = name;
                        if (pageImages == null || pageImages.Length <= 0)
                            break;

                        if (images == null)
                            images = new List<Image>();
                        images.AddRange(pageImages);
                        int imageIndex = regions.Count;
                        while (regions.Count < images.Count)
                        {
                            float offsetX = GetGraphics().Transform.Elements[4];
                            float offsetY = GetGraphics().Transform.Elements[5];
                            float scaleX = images[imageIndex].HorizontalResolution / 72f;
                            float scaleY = images[imageIndex].VerticalResolution / 72f;
                            if (Document != null)
                            {
                                regions.Add(new RectangleF(offsetX, Document.GetPageHeight() - Math.Abs(offsetY) - images[imageIndex].Height / scaleY, images[imageIndex].Width / scaleX, images[imageIndex].Height / scaleY));
                                imageIndex++;
                            }
                            else
                            {
                                regions.Add(new RectangleF(GetGraphics().Transform.Elements[4], -GetGraphics().Transform.Elements[5], GetGraphics().Transform.Elements[0], GetGraphics().Transform.Elements[3]));
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }
        return images;
    }

    private void CloseCurrentFigure()
    {
        if (GetCurrentPath() != null)
        {
            try
            {
                GetCurrentPath().CloseFigure();
            }
            catch
            {
            }
        }
    }

#if LANVODEX_024_UNNAMED_DECLS // CreateGraphicsState: private and called by nothing; its RenderState (062) is out
    private RenderState CreateGraphicsState(ResourceDictionary2 resourceDictionary)
    {
        return new RenderState();
    }
#endif

    /// <summary>
    /// Applies the font resources named by the first operand
    /// </summary>
    /// <param name="operands">operands of the operator</param>
    private void ProcessFontResources(string[] operands)
    {
        if (operands.Length <= 0)
            return;
        string name = operands[0].Replace("", string.Empty);
        if (Document.GetPage() == null)
            return;

        Dictionary<string, object> entries = null;
        if (nav != null)
            entries = FlattenResources(nav.Get("") as PdfDictionary);
        if (entries == null || entries.Count == 0)
            entries = ResolveResourceEntries(Document.GetPage().GetResources(), "");
        if (entries == null)
            return;

        foreach (string key in entries.Keys)
        {
            if (!key.Equals(name))
            {
                ApplyOperator(key, entries[key] as IStatusHolder);
            }
            else
            {
                Resources = null;
                colorName = "";
                PdfDictionary fontDictionary;
                if (entries[name] is PdfReference)
                    fontDictionary = (entries[name] as PdfReference).GetObject() as PdfDictionary;
                else
                    fontDictionary = entries[name] as PdfDictionary;

                if (fontDictionary != null)
                {
                    foreach (KeyValuePair<PdfName, IStatusHolder> item in fontDictionary.GetItems())
                    {
                        ApplyOperator(item.Key.GetValue(), item.Value);
                    }
                }
            }
        }
    }
}

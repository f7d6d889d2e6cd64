/*
 * Replaces one image in a page's image resource dictionary and builds a template from the page's
 * content. ReplaceImage reads the image dictionary through GetResources and walks its entries in
 * enumeration order until the position equals the requested index. It then either rewrites the
 * existing stream object under its old object number or points the entry at a new indirect entry
 * that wraps the saved image. For a loaded page whose image runs past the bottom edge,
 * ReplaceImageReference repoints the same object on a neighbouring page. CreateTemplate sizes a
 * template from the rotation and crop box, draws the page into it and records rotation and
 * offsets.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Exporting;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Represents the base class for all PDF pages.
    /// </summary>
    public abstract partial class PdfPageBase : IProvider2
    {
        #region Methods

        /// <summary>
        /// Replaces the image at the given index on the page.
        /// </summary>
        /// <param name="imageIndex">The index of the image to replace.</param>
        /// <param name="image">The new image.</param>
        public void ReplaceImage(int imageIndex, PdfImage image)
        {
            // The type check runs before the null check, so a null image passes it (the `is` test
            // is false) and is caught by the null check below.
            if (image is PdfMetafile)
                throw new NotSupportedException("It dosen't support this type image.");
            // Zero is accepted and only negative indexes are rejected here; the upper bound is
            // checked later against the number of entries.
            if (imageIndex < 0)
                throw new ArgumentException("Image index must be greater than zero.");
            if (image == null)
                throw new NullReferenceException("image");
            try
            {
                // ImagesInfo is captured before any resource changes, so each info's Index refers
                // to the original entry order.
                PdfImageInfo[] imagesInfo = ImagesInfo;
                image.Save();
                // This single wrapper is reused for every entry swap below and for the
                // neighbouring pages, so they all share one new object.
                IndirectObjectEntry replaceRh = new IndirectObjectEntry(image);
                ResourceRegistry resource = this.GetResources();
                // When the page has no image resource dictionary, the method returns without
                // changing anything.
                if (!resource.ContainsName(PdfDictionary.dictImages))
                    return;
                IEnabledState rh = resource.GetItem(PdfDictionary.dictImages);
                if (rh is IndirectObjectEntry)
                    rh = (rh as IndirectObjectEntry).GetOrCreateObject();
                PdfObjectDictionary resourceDic = rh as PdfObjectDictionary;
                if (resourceDic == null)
                    return;
                Dictionary<PdfName, IEnabledState> images = resourceDic.GetEntries();
                // Each value is treated as an indirect entry, and the resources of every image
                // stream are collected before the search.
                foreach (KeyValuePair<PdfName, IEnabledState> keyvalue in images)
                {
                    PdfStream dicStream = (keyvalue.Value as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
                    if (dicStream != null)
                        this.CollectResources(dicStream.GetEntries());
                }
                // If ImageCache holds entries, positions are counted over the cache instead of the
                // dictionary entries read above.
                if (ImageCache.Count > 0)
                    images = ImageCache;
                // An index at or past the entry count throws only when the format of that image is
                // not in ExcludedFormats. For example, with 3 entries, index 3 throws unless that
                // image's format Guid was recorded earlier.
                if (imageIndex >= images.Count && !ExcludedFormats.Contains(ImagesInfo[imageIndex].Image.RawFormat.Guid))
                    throw new ArgumentException("Image index is out of range.");

                // index is the entry's position in enumeration order, and wasFound stops both
                // loops once an info with that index is handled.
                int index = 0;
                bool wasFound = false;
                foreach (KeyValuePair<PdfName, IEnabledState> keyvalue in images)
                {
                    if (index == imageIndex)
                    {
                        foreach (PdfImageInfo info in imagesInfo)
                        {
                            if (info.Index != imageIndex)
                                continue;
                            wasFound = true;
                            // When the info has a decoded image, the old object number is kept and
                            // a new entry bound to it in CrossTable receives the new buffer and a
                            // fresh copy of the image stream's dictionary entries. Anything that
                            // refers to that object number then sees the new image.
                            if (info.Image != null)
                            {
                                long refence1 = (keyvalue.Value as IndirectObjectEntry).GetReference().ObjectNumber;
                                PdfStream dicStream = (keyvalue.Value as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
                                if (dicStream != null)
                                {
                                    // Only PdfNewPage and PdfPageWidget pages reset the old
                                    // stream, and MarkDirty comes first under incremental update
                                    // so the object is written again.
                                    if (this is PdfNewPage)
                                    {
                                        if ((this as PdfNewPage).Document.FileStructure.IncrementalUpdate)
                                            dicStream.MarkDirty();
                                        dicStream.Reset();
                                    }
                                    else if (this is PdfPageWidget)
                                    {
                                        if ((this as PdfPageWidget).Document.FileStructure.IncrementalUpdate)
                                            dicStream.MarkDirty();
                                        dicStream.Reset();
                                    }
                                }
                                // The key is removed and added again so that it points to the
                                // rebuilt entry, and the dictionary is marked dirty.
                                resourceDic.GetEntries().Remove(keyvalue.Key);
                                IndirectObjectEntry refh = new IndirectObjectEntry(new IndirectReference(refence1, 0), CrossTable);
                                (refh.GetOrCreateObject() as PdfStream).Buffer(image.Stream.Buffer());
                                (refh.GetOrCreateObject() as PdfObjectDictionary).Clear();
                                foreach (KeyValuePair<PdfName, IEnabledState> pair in image.Stream.GetEntries())
                                {
                                    (refh.GetOrCreateObject() as PdfObjectDictionary).GetEntries().Add(pair.Key, pair.Value);
                                }
                                resourceDic.GetEntries().Add(keyvalue.Key, refh);
                                resourceDic.MarkDirty();
                                // The replaced image's format Guid is recorded so that the range
                                // check above does not throw for that format later.
                                if (!ExcludedFormats.Contains(info.Image.RawFormat.Guid))
                                    ExcludedFormats.Add(info.Image.RawFormat.Guid);
                            }
                            else
                            {
                                PdfStream dicStream = (keyvalue.Value as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
                                if (dicStream != null)
                                {
                                    if (this is PdfNewPage)
                                    {
                                        if ((this as PdfNewPage).Document.FileStructure.IncrementalUpdate)
                                            dicStream.MarkDirty();
                                        dicStream.Reset();
                                    }
                                    else if (this is PdfPageWidget)
                                    {
                                        if ((this as PdfPageWidget).Document.FileStructure.IncrementalUpdate)
                                            dicStream.MarkDirty();
                                        dicStream.Reset();
                                    }
                                }
                                // Without a decoded image, the entry is switched to the new
                                // object, and the old object number is kept so neighbouring pages
                                // that share it can be found.
                                long refence = (keyvalue.Value as IndirectObjectEntry).GetReference().ObjectNumber;
                                resourceDic.GetEntries().Remove(keyvalue.Key);
                                // bottom is the page height minus the image's lower edge. For
                                // example, height 792 with top 700 and height 150 gives -58, which
                                // means the image extends below the page.
                                float bottom = Size.Height - (info.Bounds.Top + info.Bounds.Height);
                                resourceDic.GetEntries().Add(keyvalue.Key, replaceRh);
                                resourceDic.MarkDirty();
                                // Only loaded pages with a negative bottom search their
                                // neighbours. The next page is tried first and then the previous
                                // one if nothing was replaced; the last page tries only the
                                // previous page.
                                if (!(bottom >= 0f) && this is PdfPageWidget)
                                {
                                    EditablePdfDocument document = (this as PdfPageWidget).Document as EditablePdfDocument;
                                    int index1 = document.Pages.IndexOf(this);
                                    int pagesCount = document.Pages.Count;
                                    if (index1 < pagesCount - 1)
                                    {
                                        PdfPageWidget pageWidget = document.Pages[index1 + 1] as PdfPageWidget;
                                        bool wasReplaced = this.ReplaceImageReference(pageWidget, keyvalue.Key.ToString(), replaceRh, refence);
                                        if (!wasReplaced && index1 > 0)
                                        {
                                            pageWidget = document.Pages[index1 - 1] as PdfPageWidget;
                                            this.ReplaceImageReference(pageWidget, keyvalue.Key.ToString(), replaceRh, refence);
                                        }
                                    }
                                    else if (index1 > 0)
                                    {
                                        PdfPageWidget pageWidget = document.Pages[index1 - 1] as PdfPageWidget;
                                        this.ReplaceImageReference(pageWidget, keyvalue.Key.ToString(), replaceRh, refence);
                                    }
                                }
                            }
                            break;
                        }
                    }
                    if (wasFound)
                        break;
                    index++;
                }

                // The fallback runs only when no info matched and there are more entries than
                // infos, for example 4 entries, 3 infos and index 3. It then swaps the entry at
                // that position for the new object.
                if (wasFound || imagesInfo.Length >= images.Count)
                    return;

                index = 0;
                foreach (KeyValuePair<PdfName, IEnabledState> keyvalue in images)
                {
                    if (index == imageIndex)
                    {
                        PdfStream dicStream = (keyvalue.Value as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
                        if (dicStream != null)
                        {
                            if (this is PdfNewPage)
                            {
                                if ((this as PdfNewPage).Document.FileStructure.IncrementalUpdate)
                                    dicStream.MarkDirty();
                                dicStream.Reset();
                            }
                            else if (this is PdfPageWidget)
                            {
                                if ((this as PdfPageWidget).Document.FileStructure.IncrementalUpdate)
                                    dicStream.MarkDirty();
                                dicStream.Reset();
                            }
                        }
                        resourceDic.GetEntries().Remove(keyvalue.Key);
                        resourceDic.GetEntries().Add(keyvalue.Key, replaceRh);
                        resourceDic.MarkDirty();
                    }
                    index++;
                }
            }
            catch (Exception ex)
            {
                // Only an ArgumentException is rethrown; any other exception is swallowed and the
                // method returns normally.
                if (ex is ArgumentException)
                    throw ex;
            }
        }

        /// <summary>
        /// Looks up the other page's image dictionary without resolving an indirect entry. The
        /// first entry whose object number equals refce is rebound to refh and the method returns
        /// true; it returns false when there is no dictionary or no match. It returns straight
        /// after changing the dictionary, so the enumeration never continues over the changed
        /// collection.
        /// </summary>
        private bool ReplaceImageReference(PdfPageWidget page, string refenceKey, IndirectObjectEntry refh, long refce)
        {
            ResourceRegistry resource = page.GetResources();
            if (!resource.ContainsName(PdfDictionary.dictImages))
                return false;
            PdfObjectDictionary resourceDic = resource.GetItem(PdfDictionary.dictImages) as PdfObjectDictionary;
            if (resourceDic == null)
                return false;
            foreach (KeyValuePair<PdfName, IEnabledState> keyvalue in resourceDic.GetEntries())
            {
                long num = (keyvalue.Value as IndirectObjectEntry).GetReference().ObjectNumber;
                if (num == refce)
                {
                    resourceDic.GetEntries().Remove(keyvalue.Key);
                    resourceDic.GetEntries().Add(keyvalue.Key, refh);
                    resourceDic.MarkDirty();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the template.
        /// </summary>
        /// <returns>Template object</returns>
        public PdfTemplate CreateTemplate()
        {
            // The template takes the page Size when the page is rotated, ActualSize when it is
            // unrotated with an empty crop box, and otherwise the crop box.
            PdfTemplate template = null;
            PdfCanvas canvas = Canvas;
            if (this.Rotation != PdfPageRotateAngle.RotateAngle0)
            {
                template = new PdfTemplate(Size);
            }
            else if (CropBox == RectangleF.Empty)
            {
                template = new PdfTemplate(ActualSize);
            }
            else
            {
                template = new PdfTemplate(CropBox);
            }
            // The page content comes from CreateTemplate2, and drawing then goes to the new
            // template's graphics instead of the page canvas.
            PdfTemplate pageTemplate = this.CreateTemplate2();
            canvas = template.Graphics;
            // With no rotation and a crop box, the content is shifted up by the difference between
            // the media box height and the crop box height. For example, 842 minus 792 draws it at
            // y -50.
            if (this.Rotation == PdfPageRotateAngle.RotateAngle0 && CropBox.Width > 0)
            {
                canvas.DrawTemplate(pageTemplate, new PointF(0, -(MediaBox.Height - CropBox.Height)));
            }
            else
            {
                canvas.DrawTemplate(pageTemplate, PointF.Empty);
            }
            // The page templates are drawn onto the same canvas after the content, so they appear
            // on top of it.
            this.DrawPageTemplates(canvas);
            template.rotation = this.Rotation;
            // When a crop box exists, the same height difference used for the shift is stored in
            // marginLeft, the crop box X in marginRight, and ActualSize in templateSize.
            if (CropBox.Width > 0)
            {
                template.marginLeft = MediaBox.Height - CropBox.Height;
                template.marginRight = CropBox.X;
                template.templateSize = ActualSize;
            }
            return template;
        }

        #endregion
    }
}

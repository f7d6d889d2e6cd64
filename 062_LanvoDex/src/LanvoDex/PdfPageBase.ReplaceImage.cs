/*
 * Draws a page into a template, and swaps one image XObject on a page for a new image.
 * CreateTemplate draws the page content and its annotations into a template whose size depends on
 * rotation, then copies the rotation and crop margins onto it. ReplaceImage picks the XObject
 * entry by its position in the resource dictionary and needs a matching ImagesInfo entry with the
 * same Index. It resets the old image stream and points the same key at the new image. When the
 * old image's computed top falls below zero, it also repoints the same object on a neighbouring
 * loaded page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Exporting;
using LanvoDex.Graphics;

namespace LanvoDex
{
    /// <summary>
    /// Base class for all pages.
    /// </summary>
    public abstract partial class PdfPageBase
    {
        #region GetTemplate
        /// <summary>
        /// Creates a template from a page.
        /// </summary>
        /// <returns></returns>
        public PdfTemplate CreateTemplate()
        {
            var tmp = this.Canvas;
            PdfTemplate template;
            // Rotated pages use Size and unrotated pages use ActualSize, so the template takes
            // whichever dimensions the page reports for its rotation.
            if (this.Rotation != PdfPageRotateAngle.RotateAngle0)
            {
                template = new PdfTemplate(this.Size);
            }
            else
            {
                template = new PdfTemplate(this.ActualSize);
            }
            PdfCanvas canvas = template.Graphics;
            canvas.DrawTemplate(CreateTemplate2(), new PointF(0, 0));
            DrawAnnotations(canvas);
            template.rotation = this.Rotation;

            // Margins are set only when a crop box exists; for example, a MediaBox height of 842
            // and a CropBox height of 800 give marginLeft 42.
            if (CropBox.Width > 0)
            {
                template.marginLeft = MediaBox.Height - CropBox.Height;
                template.marginRight = CropBox.X;
                template.boundsSize = this.ActualSize;
            }
            return template;
        }
        #endregion

        #region ReplaceImage

        /// <summary>
        /// imageIndex counts entries in the page's XObject dictionary in enumeration order. A
        /// metafile or a negative index throws before any work is done, and a null image throws
        /// NullReferenceException.
        /// </summary>
        public void ReplaceImage(int imageIndex, PdfImage image)
        {
            if (image is PdfMetafile)
                throw new NotSupportedException("not support image replace of metafile");
            if (imageIndex < 0)
                throw new ArgumentException("image index error!");
            if (null == image)
                throw new NullReferenceException("image is invalid");
            // Only ArgumentException escapes this block; any other failure is swallowed and the
            // page is left as far as it got.
            try
            {
                // Image info is read before the dictionary changes, so it describes the old
                // images.
                PdfImageInfo[] originalImages = ImagesInfo;

                // The saved image is wrapped once, and this one reference is put into every
                // dictionary entry it replaces.
                image.Save();
                PdfReferenceHolder newImageRef = new PdfReferenceHolder(image);

                PdfResources resources = this.GetResources();
                if (!resources.ContainsKey(PdfResourceNames.XObject))
                {
                    return;
                }
                if (!(resources.GetValue(PdfResourceNames.XObject) is PdfDictionaryObject))
                {
                    return;
                }

                PdfDictionaryObject obj = resources.GetValue(PdfResourceNames.XObject) as PdfDictionaryObject;
                Dictionary<PdfName, IPdfPrimitive> xobjects = obj.GetItems();
                // An index past the entry count throws here, and the catch rethrows it.
                if (imageIndex >= xobjects.Count)
                {
                    throw new ArgumentException("has no xobject error!");
                }

                int i = 0;
                bool isFoundRef = false;
                // If no ImagesInfo entry has this Index, the target entry is passed without a
                // replacement and the method returns with nothing changed.
                foreach (KeyValuePair<PdfName, IPdfPrimitive> item in xobjects)
                {
                    if (i == imageIndex)
                    {
                        item.Key.ToString();
                        PdfImageInfo[] images = originalImages;
                        for (int j = 0; j < images.Length; j++)
                        {
                            PdfImageInfo imageInfo = images[j];
                            if (imageInfo.Index != imageIndex)
                            {
                                continue;
                            }
                            isFoundRef = true;

                            // The old object number is kept so that neighbouring pages can find
                            // entries pointing at the same object.
                            PdfReferenceHolder oldImageRef = item.Value as PdfReferenceHolder;
                            long tmpImageObjectID = oldImageRef.GetReference().ObjectNumber;
                            ResetImageStream(oldImageRef.GetObject() as PdfStream);
                            // Remove and Add keep the same key, so the page's content stream still
                            // names the image correctly. The break right after stops enumeration
                            // over the changed dictionary.
                            obj.GetItems().Remove(item.Key);

                            // The loaded image's height is preferred, and the drawn bounds are
                            // used when there is no loaded image.
                            float height = null != imageInfo.Image ? imageInfo.Image.Height : imageInfo.Bounds.Height;
                            RectangleF rectF = imageInfo.Bounds;

                            float bottomY = rectF.Top;
                            // For example, a page height of 800, a top of 700 and a height of 150
                            // give y = -50, which triggers the neighbour search below.
                            float y = Size.Height - (bottomY + height);

                            obj.GetItems().Add(item.Key, newImageRef);
                            obj.MarkModified();
                            if (!(y >= 0f))
                            {
                                ReplaceInAdjacentPages(item.Key.ToString(), newImageRef, tmpImageObjectID);
                            }
                            break;
                        }
                    }
                    if (isFoundRef)
                    {
                        break;
                    }
                    i++;
                }
            }
            catch (Exception ex)
            {
                if (ex is ArgumentException)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Only new and loaded pages reset the stream; under incremental update the stream is
        /// marked modified first so that it is rewritten.
        /// </summary>
        private void ResetImageStream(PdfStream stream)
        {
            if (null == stream)
                return;
            if (this is PdfNewPage)
            {
                if ((this as PdfNewPage).Document.FileStructure.IncrementalUpdate)
                {
                    stream.MarkModified();
                }
                stream.Reset();
            }
            else if (this is PdfPageWidget)
            {
                if ((this as PdfPageWidget).Document.FileStructure.IncrementalUpdate)
                {
                    stream.MarkModified();
                }
                stream.Reset();
            }
        }

        /// <summary>
        /// Works only for loaded pages. The next page is tried first and the previous one only if
        /// the next has no match; the last page tries only its previous page.
        /// </summary>
        private void ReplaceInAdjacentPages(string keyValue, PdfReferenceHolder newImageRef, long objNum)
        {
            if (!(this is PdfPageWidget))
                return;
            PdfLoadedDocument document = (this as PdfPageWidget).Document as PdfLoadedDocument;
            int currPage = document.Pages.IndexOf(this);
            int pages = document.Pages.Count;
            if (currPage < pages - 1)
            {
                PdfPageWidget PdfPostPage = document.Pages[currPage + 1] as PdfPageWidget;
                if (!ReplaceResourceImage(PdfPostPage, keyValue, newImageRef, objNum) && currPage > 0)
                {
                    PdfPageWidget PdfPrefPage = document.Pages[currPage - 1] as PdfPageWidget;
                    ReplaceResourceImage(PdfPrefPage, keyValue, newImageRef, objNum);
                }
            }
            else if (currPage > 0)
            {
                PdfPageWidget PdfPrefPage = document.Pages[currPage - 1] as PdfPageWidget;
                ReplaceResourceImage(PdfPrefPage, keyValue, newImageRef, objNum);
            }
        }

        /// <summary>
        /// Entries are matched by object number, not by key. The first match is repointed at the
        /// new image and returns true at once, which also ends the enumeration after the change.
        /// </summary>
        private bool ReplaceResourceImage(PdfPageWidget page, string keyValue, PdfReferenceHolder newImageRef, long idToReplace)
        {
            PdfResources resources = page.GetResources();
            if (!resources.ContainsKey(PdfResourceNames.XObject))
            {
                return false;
            }
            if (!(resources.GetValue(PdfResourceNames.XObject) is PdfDictionaryObject))
            {
                return false;
            }
            PdfDictionaryObject resObj = resources.GetValue(PdfResourceNames.XObject) as PdfDictionaryObject;
            Dictionary<PdfName, IPdfPrimitive> xobjects = resObj.GetItems();
            foreach (KeyValuePair<PdfName, IPdfPrimitive> dictionary in xobjects)
            {
                long imageObjectID = (dictionary.Value as PdfReferenceHolder).GetReference().ObjectNumber;
                if (imageObjectID == idToReplace)
                {
                    resObj.GetItems().Remove(dictionary.Key);
                    resObj.GetItems().Add(dictionary.Key, newImageRef);
                    resObj.MarkModified();
                    return true;
                }
            }
            return false;
        }
        #endregion
    }
}

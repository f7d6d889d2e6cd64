/*
 * Finds a page's image XObjects and replaces one of them in place, and renders the page into a
 * template. CollectResourceEntries walks nested Resources dictionaries of form XObjects and
 * records matches in the shared resourceMap field. ReplaceImage fills resourceMap from the page's
 * XObject resources, then rebuilds the matching stream under the old object number. It matches
 * first by the PdfBitmap tag and otherwise by position. CreateTemplate sizes a new template from
 * rotation, crop box or actual size, then draws the page content and annotations into it.
 * TryReplaceImageReference repoints a widget's XObject entry that has a given object number.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;
namespace LanvoDex
{
    /// <summary>
    /// It is the base class for creating a PDF page.
    /// </summary>
    public abstract partial class PdfPageBase : IAutomaticFieldCollection
    {

        /// <summary>
        /// Traverse the nested resources and collect the image entries.
        /// </summary>
        /// <param name="resource">Entries of the dictionary to traverse.</param>
        internal void CollectResourceEntries(Dictionary<PdfName, IStatusHolder> resource)
        {
            // Recursive: each Resources entry found here leads into its XObject streams, and each
            // stream's own entries are walked again.
            foreach (var item in resource)
            {
                // Only the Resources key is followed; every other entry of this level is skipped.
                if (item.Key.ToString() != PdfName.Resources.Value)
                    continue;
                var value = item.Value;
                if (value is PdfReference)
                {
                    value = (value as PdfReference).ResolvedObject;
                }

                // A Resources value, after resolving a reference, is treated as a dictionary; its
                // XObject entry holds the named streams to inspect.
                var dictionary = value as PdfDictionary;
                var subDictionary = dictionary.GetValue(PdfName.XObject.Value);
                if (subDictionary != null)
                {
                    foreach (var keyvalue in (subDictionary as PdfDictionary).GetEntries())
                    {
                        if (!((keyvalue.Value as PdfReference).ResolvedObject is ContentStream))
                            continue;
                        PdfDictionary holder = (keyvalue.Value as PdfReference).ResolvedObject as ContentStream;
                        Dictionary<PdfName, IStatusHolder> D = holder.GetEntries();
                        foreach (var entry in D)
                        {
                            // The first entry whose string form equals the name decoded by
                            // PdfNamedAction.DecodeString with key 16 adds this XObject to
                            // resourceMap once, then stops scanning that stream's entries. Keys
                            // already in resourceMap are not added twice.
                            if (entry.Value.ToString() == PdfNamedAction.DecodeString("", 16) && !resourceMap.ContainsKey(keyvalue.Key))
                            {
                                resourceMap.Add(keyvalue.Key, keyvalue.Value);
                                break;
                            }
                        }
                        // Recursion runs for every stream, matched or not, so resources nested
                        // inside form XObjects are also collected.
                        CollectResourceEntries(D);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the images in the page.
        /// </summary>
        /// <param name="imageIndex">Index of the image.The index number to replace the image.Ranging from  0 to page.getImages().length - 1</param>
        /// <param name="image">New image.</param>
        public void ReplaceImage(int imageIndex, PdfImage image)
        {
            string tag = string.Empty;
            PdfDictionary dict = null;
            PdfResources resources = null;
            IStatusHolder value = null;
            Dictionary<PdfName, IStatusHolder> dictResources = null;
            // The PdfMetafile check comes first; a null image is not a PdfMetafile and reaches the
            // null check next.
            if (image is PdfMetafile)
            {
                throw new System.NotSupportedException("PDFMetafile images are not supported");
            }

            if (image == null)
            {
                throw new System.NullReferenceException("image");
            }

            // Only negative indexes are rejected; an index past the last image replaces nothing
            // and raises no error.
            if (imageIndex < 0)
            {
                throw new System.ArgumentException("index");
            }
            // Only a PdfBitmap carries a tag, which drives the first, name-based matching pass.
            if (image is PdfBitmap )
            {
                tag = (image as PdfBitmap).Tag;
            }
            var info = ImagesInfo;
            // Save runs before image.Stream is read below, so the stream and its entries are ready
            // to be copied.
            image.Save();
            PdfReference holder = new PdfReference(image);
            resources = GetResources();
            // A page without an XObject resource, or whose XObject value does not resolve to a
            // dictionary, is left unchanged.
            if (!resources.HasName(PdfName.XObject.Value))
                return;
            value = resources.GetValue(PdfName.XObject.Value);
            if (value is PdfReference)
            {
                value = (value as PdfReference).ResolvedObject;
            }
            if (!(value is PdfDictionary))
                return;
            dict = value as PdfDictionary;
            dictResources = dict.GetEntries();
            // Adds to resourceMap every top-level XObject stream whose Subtype is the image name,
            // after CollectResourceEntries has also gathered nested entries from that stream.
            foreach (var item in dictResources)
            {
                if (!((item.Value as PdfReference).ResolvedObject is ContentStream))
                    continue;
                PdfDictionary stream = (item.Value as PdfReference).ResolvedObject as ContentStream;
                Dictionary<PdfName, IStatusHolder> entries = stream.GetEntries();
                CollectResourceEntries(entries);
                if (entries == null)
                    continue;
                if (!(stream.GetValue(PdfName.Subtype.Value) is PdfName))
                    continue;
                if ((stream.GetValue(PdfName.Subtype.Value) as PdfName).EncodedValue() != PdfName.Img.Value)
                    continue;
                if (resourceMap.ContainsKey(item.Key))
                    continue;
                resourceMap.Add(item.Key, item.Value);
            }
            // When anything was collected, both passes below enumerate resourceMap instead of the
            // page's XObject dictionary, so positions are counted over the collected entries.
            if (resourceMap.Count > 0)
                dictResources = resourceMap;
            bool isSuccess = false;
            int i = 0;
            // First pass: replaces the entry whose encoded key equals the bitmap tag.
            foreach (var item in dictResources)
            {
                if (item.Key.EncodedValue() != tag)
                    continue;
                // The value read through IsFlagged().FirstValue is reused below, so the
                // replacement keeps the old object's number.
                long objId = (item.Value as PdfReference).IsFlagged().FirstValue;
                ContentStream oldStream = null;
                if ((item.Value as PdfReference).ResolvedObject is ContentStream)
                {
                    oldStream = (item.Value as PdfReference).ResolvedObject as ContentStream;
                    // If the old stream has the entry decoded from key 14, the method reports
                    // success and returns without replacing that stream.
                    if (oldStream.HasName(PdfNamedAction.DecodeString("", 14)))
                    {
                        isSuccess = true;
                        break;
                    }
                    // On an incremental update the old stream is also marked modified before its
                    // reset; otherwise it is only reset.
                    if (Document.FileStructure.IncrementalUpdate)
                    {
                        oldStream.SetModify();
                        oldStream.Reset();
                    }
                    else
                    {
                        oldStream.Reset();
                    }
                }
                // The old key is removed and added again with the new reference, so the XObject
                // name used by page content stays valid.
                dict.GetEntries().Remove(item.Key);
                OptionalContentMembership imageStream = new OptionalContentMembership(objId, 0);
                holder = new PdfReference(imageStream, CrossTable);
                (holder.ResolvedObject as ContentStream).DataStream = image.Stream.DataStream;
                PdfDictionary savedEntries = new PdfDictionary();
                if (oldStream != null && oldStream.HasName(PdfNamedAction.DecodeString("", 14)))
                {
                    savedEntries.GetEntries().Add(new PdfName(PdfNamedAction.DecodeString("", 14)), oldStream.GetValue(PdfNamedAction.DecodeString("", 14)));
                }
                (holder.ResolvedObject as PdfDictionary).Clear();
                foreach (var imageEntry in image.Stream.GetEntries())
                {
                    (holder.ResolvedObject as PdfDictionary).GetEntries().Add(imageEntry.Key, imageEntry.Value);
                }
                if (savedEntries.HasName(PdfNamedAction.DecodeString("", 14)))
                {
                    (holder.ResolvedObject as PdfDictionary).GetEntries().Add(new PdfName(PdfNamedAction.DecodeString("", 14)), savedEntries.GetValue(PdfNamedAction.DecodeString("", 14)));
                }
                (holder.ResolvedObject as ContentStream).IsDirty = image.Stream.IsDirty;
                dict.GetEntries().Add(item.Key, holder);
                dict.SetModify();
                isSuccess = true;
                // The break matters when dictResources is dict's own entry dictionary: a
                // Dictionary changed during foreach throws on the next step.
                break;
            }
            if (isSuccess)
                return;
            // Second pass, used when no tag matched: i counts skipped entries, so for imageIndex 2
            // the first two entries are passed and the third is replaced.
            foreach (var item in dictResources)
            {
                if (i != imageIndex)
                {
                    i++;
                    continue;
                }
                long objId = (item.Value as PdfReference).IsFlagged().FirstValue;
                if ((item.Value as PdfReference).ResolvedObject is ContentStream)
                {
                    ContentStream oldStream = (item.Value as PdfReference).ResolvedObject as ContentStream;
                    if (Document.FileStructure.IncrementalUpdate)
                    {
                        oldStream.SetModify();
                        oldStream.Reset();
                    }
                    else
                    {
                        oldStream.Reset();
                    }
                }
                // Replacement mirrors the tag pass, keeping the old object number and key, but
                // does not carry over the entry decoded from key 14.
                dict.GetEntries().Remove(item.Key);
                OptionalContentMembership imageStream = new OptionalContentMembership(objId, 0);
                holder = new PdfReference(imageStream, CrossTable);
                (holder.ResolvedObject as ContentStream).DataStream = image.Stream.DataStream;
                (holder.ResolvedObject as PdfDictionary).Clear();
                foreach (var imageEntry in image.Stream.GetEntries())
                {
                    (holder.ResolvedObject as PdfDictionary).GetEntries().Add(imageEntry.Key, imageEntry.Value);
                }
                (holder.ResolvedObject as ContentStream).IsDirty = image.Stream.IsDirty;
                dict.GetEntries().Add(item.Key, holder);
                dict.SetModify();
                break;
            }
        }

        /// <summary>
        /// Draws the page in new <see cref="LanvoDex.Graphics.PdfTemplate"/>.
        /// </summary>
        public PdfTemplate CreateTemplate()
        {
            PdfTemplate canvasPagetemplate = null;
            var canvas = Canvas;

            // A rotated page is sized from Size; an unrotated page with a crop box uses a
            // rectangle at origin; otherwise ActualSize is used. For a crop box at X 10, Y 20,
            // width 600, height 800, the rectangle is 590 by 780.
            if (Rotation != PdfPageRotateAngle.RotateAngle0)
            {
                canvasPagetemplate = new PdfTemplate(Size);
            }
            else if (CropBox != RectangleF.Empty)
            {
                RectangleF clipRectangle = new RectangleF(0, 0, CropBox.Width - CropBox.X, CropBox.Height - CropBox.Y);
                canvasPagetemplate = new PdfTemplate(clipRectangle);
            }
            else
            {
                canvasPagetemplate = new PdfTemplate(ActualSize);
            }

            // CreateTemplate3 supplies the page content as a template, which is drawn into the new
            // one below.
            PdfTemplate canvasTemplate = CreateTemplate3();

            PdfCanvas g = canvasPagetemplate.Graphics;

            // With a crop box, content is shifted left by CropBox.X and down by the media-to-crop
            // height difference. For MediaBox height 842 and CropBox height 800, cropBoxY is 42
            // and the draw point is (-10, -42 + Origin.Y) for X 10. A crop box taller than the
            // media box gives 0.
            if (Rotation == PdfPageRotateAngle.RotateAngle0 && CropBox.Width > 0)
            {
                float cropBoxY;
                if (MediaBox.Height - CropBox.Height >= 0)
                {
                    cropBoxY = MediaBox.Height - CropBox.Height;
                }
                else
                {
                    cropBoxY = 0;
                }
                g.DrawTemplate(canvasTemplate, new PointF(-CropBox.X, -cropBoxY + canvasTemplate.Origin.Y));
            }
            else
            {
                g.DrawTemplate(canvasTemplate, new PointF(-canvasTemplate.Origin.X, canvasTemplate.Origin.Y));
            }

            // Annotations are drawn after the content, so they appear above it.
            DrawAnnotations(g);

            canvasPagetemplate.RotationAngle = this.Rotation;

            // The same crop values are kept as margins. In the example, MarginLeft becomes 42 and
            // MarginRight 10, with ContentSize set to ActualSize.
            if (CropBox.Width > 0)
            {
                canvasPagetemplate.MarginLeft = MediaBox.Height - CropBox.Height;
                canvasPagetemplate.MarginRight = CropBox.X;
                canvasPagetemplate.ContentSize = ActualSize;
            }
            return canvasPagetemplate;
        }

        /// <summary>
        /// Returns true only when an entry in the widget's XObject dictionary has objID as its
        /// object number and now points at imageRef.
        /// </summary>
        private bool TryReplaceImageReference(PdfPageWidget widget, string imageTag, PdfReference imageRef, long objID)
        {
            bool ret = false;
            PdfResources res = widget.GetResources();
            // The XObject value must itself be a dictionary; a reference to one is not resolved
            // here, and the method returns false.
            if (!res.HasName(PdfName.XObject.Value) || !(res.GetValue(PdfName.XObject.Value) is PdfDictionary))
                return ret;
            PdfDictionary dictionary = res.GetValue(PdfName.XObject.Value) as PdfDictionary;
            foreach (var item in dictionary.GetEntries())
            {
                long itemObdID = (item.Value as PdfReference).IsFlagged().FirstValue;

                if (itemObdID == objID)
                {
                    // The first matching key is re-added with imageRef, and the loop breaks at
                    // once because the dictionary being enumerated has just changed.
                    dictionary.GetEntries().Remove(item.Key);
                    dictionary.GetEntries().Add(item.Key, imageRef);
                    dictionary.SetModify();
                    ret = true;
                    break;
                }
            }
            return ret;
        }

    }
}

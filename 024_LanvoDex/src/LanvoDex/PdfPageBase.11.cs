/*
 * Gives a PDF page ways to extract and delete its images, to look up and lazily create its
 * resources, and to load and prune its annotation list. Extraction sets up the static RenderPage
 * renderer for this page and collects the images with their bounds. Deletion treats an image's Tag
 * as a resource key. It rewrites the page's content streams without the operations that name that
 * key, then removes the matching entry from a resource sub-dictionary. GetResources supplies the
 * resource object that the lookup and deletion code reads. Annotation loading checks a cached list
 * of form field object numbers, so that field widgets are not added as the page's own annotation
 * objects.
 */
namespace LanvoDex
{
    using LanvoDex.Actions;
    using LanvoDex.Annotations;
    using LanvoDex.Exporting;
    using LanvoDex.Graphics;
    using LanvoDex.Widget;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Threading;

    public abstract partial class PdfPageBase : IAutomaticFieldCollection
    {
        /// <summary>
        /// Looks in a resource sub-dictionary whose entries are references to dictionaries. Returns
        /// the key of the first entry whose inner name has the same encoded value as name. Returns
        /// null if the sub-dictionary is absent or no entry matches.
        /// </summary>
        internal string FindResourceName(PdfName name)
        {
            PdfResources resources = this.GetResources();
            if (!resources.HasName(PdfNamedAction.DecodeString("", 2)))
            {
                return null;
            }
            PdfDictionary nameds;
            // The sub-dictionary may be stored directly or as an indirect reference, and the else
            // branch resolves the reference form.
            if (resources.GetValue(PdfNamedAction.DecodeString("", 2)) is PdfDictionary)
            {
                nameds = resources.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfDictionary;
            }
            else
            {
                nameds = (resources.GetValue(PdfNamedAction.DecodeString("", 2)) as PdfReference).ResolvedObject as PdfDictionary;
            }
            Dictionary<PdfName, IStatusHolder> names = nameds.GetEntries();
            // If several entries match, the key returned is the first one enumerated.
            foreach (KeyValuePair<PdfName, IStatusHolder> pair in names)
            {
                PdfReference holder = pair.Value as PdfReference;
                PdfDictionary dictionary = holder.ResolvedObject as PdfDictionary;
                // The inner value goes through CrossTable.ResolveReference, so a name stored
                // indirectly is compared the same way as a direct one.
                PdfName subName = CrossTable.ResolveReference(dictionary.GetValue(PdfNamedAction.DecodeString("", 2))) as PdfName;
                if (subName.EncodedValue == name.EncodedValue)
                {
                    return pair.Key.EncodedValue;
                }
            }
            return null;
        }

        /// <summary>
        /// Get the images on the PDF page
        /// </summary>
        /// <returns>images</returns>
        public System.Drawing.Image[] ExtractImages()
        {
            // Uses the more accurate image conversion by default.
            return this.ExtractImages(true);
        }

        /// <summary>
        /// Get the images on the PDF page
        /// </summary>
        /// <param name="processImage">if convert the image data more accurately</param>
        /// <returns>images</returns>
        public System.Drawing.Image[] ExtractImages(bool processImage)
        {
            // The bounds gathered by RenderImages are discarded here; only the images are
            // returned.
            List<RectangleF> imageBounds = new List<RectangleF>();
            return this.RenderImages(processImage, ref imageBounds);
        }

        /// <summary>
        /// Runs extraction with the thread culture set to invariant, so culture-sensitive number
        /// handling inside the renderer follows invariant rules. The caller's culture is put back
        /// afterwards.
        /// </summary>
        internal System.Drawing.Image[] RenderImages(bool processImage, ref List<RectangleF> imageBounds)
        {
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // RenderPage keeps one static active renderer. Any earlier renderer is released before
            // it is initialized for this page.
            if (RenderPage.ActiveRenderer != null)
            {
                RenderPage.ActiveRenderer.Release();
                RenderPage.ActiveRenderer = null;
            }
            RenderPage.Initialize(this, true);
            Image[] imageArray = RenderPage.ExtractImages(processImage, ref imageBounds);
            // Gets the array and the bounds list after the renderer has filled them, so image
            // information can be built from both.
            this.INTERNAL_GetImagesInformation(imageArray, ref imageBounds);
            Thread.CurrentThread.CurrentCulture = currentCulture;
            return imageArray;
        }

        /// <summary>
        /// Delete an existing image
        /// </summary>
        public void DeleteImage(System.Drawing.Image image)
        {
            // Images without a Tag are ignored, because the Tag string is the key that
            // RemoveImageByKey matches against.
            if (image.Tag != null)
            {
                RemoveImageByKey((string)image.Tag);
            }
        }

        /// <summary>
        /// Rebuilds each referenced content stream, leaving out the operations whose stripped first
        /// operand equals fileName. The new Contents array is stored on the page, and the first
        /// resource entry keyed by fileName is dropped.
        /// </summary>
        private void RemoveImageByKey(string fileName)
        {
            PdfArray contents = Contents;
            PdfArray newContents = new PdfArray();
            for (int i = 0; i < contents.Count; i++)
            {
                bool removed = false;
                // Elements that are not references are copied into the new array unchanged.
                if (contents.GetElement(i) is PdfReference)
                {
                    ContentStream stream = (contents.GetElement(i) as PdfReference).ResolvedObject as ContentStream;
                    ContentStream stream3 = new ContentStream();
                    OperationRecorder builder = new OperationRecorder(stream3);
                    // References inside the stream are resolved before its bytes are parsed into
                    // operations.
                    stream.ResolveReferences();
                    ContentParser lexer = new ContentParser(stream.DataStream.ToArray());
                    IContentElementList operations = lexer.Parse();
                    foreach (ContentOperation operation in operations)
                    {
                        // Only operations with this operator are checked. The same decoded string
                        // is stripped from the first operand before it is compared with fileName.
                        if (PdfNamedAction.DecodeString("", 14) == operation.OperatorName)
                        {
                            string text = operation.Operands[0].Replace(PdfNamedAction.DecodeString("", 14), "");
                            if (text != fileName)
                            {
                                builder.WriteSource(operation);
                            }
                            else
                            {
                                removed = true;
                            }
                        }
                        else
                        {
                            builder.WriteSource(operation);
                        }
                    }
                    // Only streams that lost at least one operation are replaced by the rebuilt
                    // stream. Untouched streams keep their original reference.
                    if (removed)
                    {
                        newContents.Add(new PdfReference(stream3));
                    }
                    else
                    {
                        newContents.Add(contents.GetElement(i));
                    }
                }
                else
                {
                    newContents.Add(contents.GetElement(i));
                }
            }
            // Content streams are rewritten even when the resource sub-dictionary turns out to be
            // missing below.
            pageDictionary.SetProperty(PdfNamedAction.DecodeString("", 14), newContents);
            PdfResources resources = GetResources();
            // With no such resource entry, the method stops after the content rewrite.
            if (!resources.HasName(PdfNamedAction.DecodeString("", 14)))
            {
                return;
            }
            PdfDictionary xObjects = null;
            if (resources.GetValue(PdfNamedAction.DecodeString("", 14)) is PdfDictionary)
            {
                xObjects = resources.GetValue(PdfNamedAction.DecodeString("", 14)) as PdfDictionary;
            }
            else if (resources.GetValue(PdfNamedAction.DecodeString("", 14)) is PdfReference)
            {
                xObjects = (resources.GetValue(PdfNamedAction.DecodeString("", 14)) as PdfReference).ResolvedObject as PdfDictionary;
            }
            // Removes only the first key equal to fileName and marks the dictionary changed, so
            // the removal is recorded.
            foreach (KeyValuePair<PdfName, IStatusHolder> pair in xObjects.GetEntries())
            {
                if (pair.Key.EncodedValue == fileName)
                {
                    xObjects.RemoveKey(pair.Key);
                    xObjects.MarkChanged();
                    return;
                }
            }
        }

        /// <summary>
        /// Delete an existing image
        /// </summary>
        /// <param name="imageIndex">the image needed to be deleted</param>
        public void DeleteImage(int imageIndex)
        {
            // Valid indexes run from 0 to ImagesInfo.Length - 1. Anything outside that range
            // throws ArgumentException.
            if (imageIndex < 0)
            {
                throw new ArgumentException("Imaged out of range.");
            }
            PdfImageInfo[] imagesBounds = ImagesInfo;
            if (imageIndex >= imagesBounds.Length)
            {
                throw new ArgumentException("Imaged out of range.");
            }
            // If the image at this index has no Tag, nothing is removed and the cached image list
            // stays the same.
            if (imagesBounds[imageIndex].Image.Tag != null)
            {
                RemoveImageByKey((string)imagesBounds[imageIndex].Image.Tag);
                // The cached list is rebuilt without the deleted entry, so later indexes shift
                // down by one. For example, deleting index 1 of three images moves the former
                // index 2 to index 1.
                List<PdfImageInfo> list = new List<PdfImageInfo>();
                for (int i = 0; i < imagesBounds.Length; i++)
                {
                    if (i != imageIndex)
                    {
                        list.Add(imagesBounds[i]);
                    }
                }
                this.extractedImages = list.ToArray();
            }
        }

        /// <summary>
        /// Uses the same range check as DeleteImage, then returns whatever PdfImageInfo.TryCompress
        /// reports for that image.
        /// </summary>
        public bool TryCompressImage(int imgIndex)
        {
            if (imgIndex < 0 || imgIndex > this.ImagesInfo.Length - 1)
            {
                    throw new ArgumentException("Imaged out of range.");
            }
            return this.ImagesInfo[imgIndex].TryCompress();
        }

        /// <summary>
        /// On first use, creates an empty PdfResources and stores it in the page dictionary. Later
        /// calls return that same object.
        /// </summary>
        internal virtual PdfResources GetResources()
        {
            if (pageResources == null)
            {
                pageResources = new PdfResources();
                Dictionary.SetProperty(PdfNamedAction.DecodeString("", 15), pageResources);
            }

            return pageResources;
        }

        /// <summary>
        /// Only replaces the cached field; the page dictionary entry is not touched.
        /// </summary>
        internal void SetResources(PdfResources value)
        {
            pageResources = value;
        }
        #region IAutomaticFieldCollection Members
        /// <summary>
        /// Gives the automatic-field collection the page dictionary as its element.
        /// </summary>
        IStatusHolder IAutomaticFieldCollection.Element
        {
            get { return pageDictionary; }
        }
        #endregion

        /// <summary>
        /// Returns true only when p is a reference whose object number belongs to one of the form's
        /// field widget dictionaries.
        /// </summary>
        private bool TryRegisterFormField(IStatusHolder p)
        {
            LoadedPdfDocument doc = Document as LoadedPdfDocument;
            // The list of field object numbers is built once, when the form exists, and reused on
            // every later call.
            if (fieldObjectNumbers == null && Document.Form != null)
            {
                fieldObjectNumbers = new List<long>();
                foreach (LanvoDex.Fields.PdfField field in (Document.Form as PdfFormWidget).FieldsWidget)
                {
                    if (field is PdfFieldWidget)
                    {
                        PdfFieldWidget fieldWidget = field as PdfFieldWidget;
                        // Each widget's field dictionary is decoded first, and the object number
                        // of its cross-table reference is what gets recorded.
                        PdfDictionary fieldDict = fieldWidget.TryToDecodingFieldInPage(fieldWidget.Dictionary, fieldWidget.CrossTable);
                        OptionalContentMembership refer = CrossTable.GetReference(fieldDict);
                        fieldObjectNumbers.Add(refer.FirstValue);
                    }
                }
            }
            PdfReference holder = p as PdfReference;
            if (holder == null)
            {
                return false;
            }
            // Returns false if the document has no form or the cached list is empty.
            if (doc.Form == null || fieldObjectNumbers.Count <= 0)
            {
                return false;
            }
            if (holder.IsFlagged() == null)
            {
                return false;
            }
            return fieldObjectNumbers.Contains(holder.IsFlagged().FirstValue);
        }

        /// <summary>
        /// Marks the page initialized and, when the page dictionary has the annotation key,
        /// resolves that array and collects its dictionaries.
        /// </summary>
        internal void LoadAnnotations()
        {
            IsInitialized = true;
            PdfArray array = null;
            if (Dictionary.HasName(PdfNamedAction.DecodeString("", 1)))
            {
                array = crossTableRef.ResolveReference(Dictionary.GetValue(PdfNamedAction.DecodeString("", 1))) as PdfArray;
                LoadedPdfDocument document = Document as LoadedPdfDocument;
                for (int i = 0; i < array.Count; ++i)
                {
                    PdfDictionary dic = crossTableRef.ResolveReference(array.GetElement(i)) as PdfDictionary;
                    // Elements are skipped when the document is not a LoadedPdfDocument, when it
                    // is already initialized, or when the element is a registered form field.
                    if (document == null || document.IsInitialized || TryRegisterFormField(array.GetElement(i)))
                    {
                        continue;
                    }
                    annotationObjects.Add(dic);
                }
                // The collection is created only when the key exists. Otherwise
                // annotationCollection keeps its previous value.
                annotationCollection = new PdfAnnotationWidgetCollection(this);
            }
        }

        /// <summary>
        /// Removes the annotation's reference from the page's annotation array and writes the array
        /// back with SetOrRemove.
        /// </summary>
        internal void SyncAnnotationDictionary(PdfAnnotation annotation)
        {
            if (!Dictionary.HasName(PdfNamedAction.DecodeString("", 3)))
            {
                return;
            }
            PdfArray annots = crossTableRef.ResolveReference(Dictionary.GetValue(PdfNamedAction.DecodeString("", 3))) as PdfArray;
            PdfReference reference = new PdfReference(annotation.Dictionary);
            annots.Remove(reference);
            annots.MarkChanged();
            // For popup and text markup annotations, the first other entry that refers back to
            // this annotation under the same key is also removed. The loop stops after that one
            // removal.
            if (annotation is PdfPopupAnnotationWidget || annotation is PdfTextMarkupAnnotationWidget)
            {
                for (int i = 0; i < annots.Count; i++)
                {
                    IStatusHolder element = annots.GetElement(i);
                    PdfDictionary annotDic = null;
                    if (element is PdfDictionary)
                    {
                        annotDic = element as PdfDictionary;
                    }
                    else if (element is PdfReference)
                    {
                        annotDic = (element as PdfReference).ResolvedObject as PdfDictionary;
                    }
                    if (annotDic != null && annotDic.HasName(PdfNamedAction.DecodeString("", 3)))
                    {
                        PdfReference popup = annotDic.GetValue(PdfNamedAction.DecodeString("", 3)) as PdfReference;
                        if (popup != null && popup.Equals(reference))
                        {
                            annots.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            Dictionary.SetOrRemove(PdfNamedAction.DecodeString("", 3), annots);
        }

        /// <summary>
        /// Draws the page layers into a memory stream and builds a PdfTemplate from it. The
        /// template's resources, content and rectangle come from the page dictionary. The stream is
        /// disposed when the method exits.
        /// </summary>
        internal PdfTemplate CreateTemplate3()
        {
            MemoryStream instance = new MemoryStream();
            try
            {
                PageLayers.Draw(instance);
                PdfDictionary resources = PdfCrossTable.UnwrapReference(Dictionary.GetValue(PdfNamedAction.DecodeString("", 2))) as PdfDictionary;
                PdfArray content = PdfCrossTable.UnwrapReference(Dictionary.GetValue(PdfNamedAction.DecodeString("", 2))) as PdfArray;
                // ResolvePath follows two keys to an array, which is turned into the rectangle
                // that sets the template's location and size.
                RectangleF rectangle = (Dictionary.ResolvePath(CrossTable, PdfNamedAction.DecodeString("", 2), PdfNamedAction.DecodeString("", 2)) as PdfArray).ToRectangle();
                PdfTemplate template = new PdfTemplate(rectangle.Location, rectangle.Size, instance, resources, content);
                return template;
            }
            finally
            {
                ((IDisposable)instance).Dispose();
            }
        }

        /// <summary>
        /// A width no greater than the height counts as portrait. For example, 600x600 is portrait
        /// and 842x595 is landscape.
        /// </summary>
        private PdfPageOrientation GetOrientation()
        {
            PdfPageOrientation portrait;
            SizeF size = this.Size;
            if (size.Width <= this.Size.Height)
            {
                portrait = PdfPageOrientation.Portrait;
            }
            else
            {
                portrait = PdfPageOrientation.Landscape;
            }
            return portrait;
        }
    }
}

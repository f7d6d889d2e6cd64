/*
 * Extracts, deletes and tracks the images, resources and annotations of one page. Image extraction
 * asks RenderPage for WPF bitmaps, triggering a render first when wxr is null, then copies each
 * bitmap's pixels into a GDI+ Bitmap. Image deletion finds the XObject entry at the requested
 * position, checks it against ImagesInfo, and cuts its drawing text out of the first content
 * stream that names it. Annotation setup reads the Annots array and uses a lazily built list of
 * form field object numbers to skip widgets that belong to form fields. The copy methods build new
 * annotation dictionaries from another page and point their P entry at this page.
 */
using LanvoDex.Annotations;
using LanvoDex.Exporting;
using LanvoDex.Fields;
using LanvoDex.Graphics;
using LanvoDex.Widget;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media.Imaging;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace LanvoDex
{
    /// <summary>
    /// Represents base class of the pdf page.
    /// </summary>
    public abstract partial class PdfPageBase : IProvider2
    {
        #region Methods
        /// <summary>
        /// <para>Extract image from the page.</para>
        /// </summary>
        /// <returns></returns>
        public Image[] ExtractImages()
        {
            List<Image> list=null;
            Image image = null;
            BitmapSource[] bitmaps = this.ExtractBitmapSource();
            // A missing or empty bitmap array gives null rather than an empty array, so callers
            // must check for null.
            if (bitmaps == null)
                return null;
            if (bitmaps.Length == 0)
                return null;

            list = new List<Image>();
            image = null;
            for (int i = 0; i < bitmaps.Length; i+=1)
            {
                // Entries that come back null are left out, so the result can be shorter than the
                // bitmap array.
                image = this.ConvertBitmapSource(bitmaps[i]);
                if (image != null)
                    list.Add(image);
            }

            return list.ToArray();
        }

        /// <summary>
        /// <para> Extract the image of the page by BitmapSource format.</para>
        /// </summary>
      
        /// <returns></returns>
        public BitmapSource[] ExtractBitmapSource()
        {
            // Rendering is only triggered when wxr is null; it is called with this page and true
            // before wzf supplies the bitmaps.
            if (RenderPage.wxr == null)
                RenderPage.wyo(this, true);
            return RenderPage.wzf();
        }

        /// <summary>
        /// <para> Convert BitmapSource to Image</para>
        /// </summary>
        ///<param name="BitmapSource">BitmapSource</param>
        /// <returns></returns>
        private Image ConvertBitmapSource(BitmapSource BitmapSource)
        {
            // The target has the same pixel size as the source and uses premultiplied 32-bit ARGB,
            // four bytes per pixel.
            System.Drawing.Bitmap Bitmap = new System.Drawing.Bitmap(BitmapSource.PixelWidth, BitmapSource.PixelHeight, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            System.Drawing.Imaging.BitmapData BmpDat = Bitmap.LockBits(new System.Drawing.Rectangle(System.Drawing.Point.Empty, Bitmap.Size), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // Int32Rect.Empty copies the whole source. The buffer size is Height times Stride of
            // the locked data; for example, 100 by 50 pixels with a stride of 400 gives 20000
            // bytes.
            BitmapSource.CopyPixels(
                System.Windows.Int32Rect.Empty,
                BmpDat.Scan0,
                BmpDat.Height * BmpDat.Stride,
                BmpDat.Stride);
            // The bits must be unlocked before the bitmap is returned. The caller owns the
            // returned bitmap.
            Bitmap.UnlockBits(BmpDat);
            return Bitmap;
        }



        /// <summary>
        /// <para>Removes the image on the page by index.</para>
        /// </summary>
        /// <param name="imageIndex">imageindex</param>
        public void DeleteImage(int imageIndex)
        {
            // Negative indexes are rejected before any page data is read.
            if (imageIndex < 0)
            {
                throw new ArgumentException(SpireException.imageIdexException);
            }

            try
            {
                PdfImageInfo[] imageInfos = this.ImagesInfo;
                ResourceRegistry resources = this.GetResources();
                // If the page has no XObject resources, there is nothing to remove and the method
                // returns without change.
                if (!resources.ContainsName("XObject"))
                    return;

                PdfObjectDictionary xObject = null;
                // XObject may be stored directly as a dictionary or as an indirect entry that must
                // be resolved first.
                if (resources.izy("XObject") is PdfObjectDictionary)
                    xObject = resources.izy("XObject") as PdfObjectDictionary;
                else if (resources.izy("XObject") is IndirectObjectEntry)
                    xObject = (resources.izy("XObject") as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;

                Dictionary<PdfName, IEnabledState> imageDic = xObject.GetEntries();
                // The bound is the count of all XObject entries, not only images.
                if (imageIndex >= imageDic.Count)
                    throw new ArgumentException(SpireException.imageIdexException);

                int xObjecIndex = 0;
                bool isFound = false;
                // Entries are counted in enumeration order until the position equals imageIndex;
                // for imageIndex 2 the third entry is chosen, and its key is the name searched for
                // in the content streams.
                foreach (KeyValuePair<PdfName, IEnabledState> o in imageDic)
                {
                    if (xObjecIndex == imageIndex)
                    {
                        String key = o.Key.ToString();
                        foreach (PdfImageInfo imageInfo in imageInfos)
                        {
                            // The chosen entry is only acted on when ImagesInfo has an item with
                            // the same Index; otherwise isFound stays false and no later entry can
                            // match, so nothing is changed.
                            if (imageInfo.Index == imageIndex)
                            {
                                isFound = true;
                                // A matching info entry whose Image is null still ends the search,
                                // but the content is left as it was.
                                if (imageInfo.Image != null)
                                {
                                    PdfArray2 graphicsArray = Contents;
                                    PdfArray2 newGraphicsArray = new PdfArray2();
                                    bool isExecuteDo = false;
                                    // Once one stream has been edited, isExecuteDo makes every
                                    // later item copy across unchanged.
                                    for (int i = 0; i < graphicsArray.ItemCount(); i++)
                                    {
                                        if (isExecuteDo)
                                        {
                                            newGraphicsArray.Add(graphicsArray.akro(i));
                                        }
                                        else if (graphicsArray.akro(i) is IndirectObjectEntry)
                                        {
                                            PdfStream stream = (graphicsArray.akro(i) as IndirectObjectEntry).GetOrCreateObject() as PdfStream;
                                            stream.WriteReferencedObjects();
                                            System.Text.StringBuilder contentString = new System.Text.StringBuilder();
                                            // Each byte becomes one char, so character positions
                                            // in the string match byte offsets in the stream.
                                            byte[] source = stream.Bytes();
                                            for (int j = 0; j < source.Length; j++)
                                            {
                                                byte singleChar = source[j];
                                                contentString.Append((char)singleChar);
                                            }
                                            String content = contentString.ToString();
                                            if (content.Contains(key))
                                            {
                                                // The cut runs from the first occurrence of the key
                                                // through the next "Do"; for the content "q K Do Q"
                                                // with key K, the removed text is "K Do".
                                                String imageName = content.Substring(content.IndexOf(key));
                                                int n = imageName.IndexOf("Do");
                                                imageName = imageName.Substring(0, n + 2);
                                                // Replace removes every occurrence of that exact
                                                // text in the stream, not only the first.
                                                content = content.Replace(imageName, string.Empty);
                                                // The edited text goes into a new stream, and the
                                                // new array holds a fresh indirect entry for it.
                                                stream = new PdfStream();
                                                stream.WriteString(content);
                                                newGraphicsArray.Add(new IndirectObjectEntry((IEnabledState)stream));
                                                isExecuteDo = true;
                                            }
                                            else
                                                newGraphicsArray.Add(graphicsArray.akro(i));
                                        }
                                    }
                                    // The page's Contents entry is replaced by the rebuilt array.
                                    PageDictionary2.izx("Contents", (IEnabledState)newGraphicsArray);
                                }
                                break;
                            }
                        }
                    }
                    // The outer loop stops as soon as the matching info entry has been handled.
                    if (isFound)
                        break;
                    xObjecIndex++;
                }
            }
            catch (Exception ex)
            {
                // Index errors reach the caller; any other exception ends the method silently, and
                // Contents stays unchanged if the failure happens before it is replaced.
                if (ex is ArgumentException)
                {
                    throw ex;
                }
                return;
            }
        }

        /// <summary>
        /// <para>返回该页的资源对象（字体 ，图像等）.</para>
        /// </summary>
        /// <returns></returns>
        internal virtual ResourceRegistry GetResources()
        {
            // The first call creates an empty registry and stores it under Resources in the page
            // dictionary, so later callers share that object.
            if (PageResources == null)
            {
                PageResources = new ResourceRegistry();
                this.Dictionary.izx("Resources", (IEnabledState)PageResources);
            }
            return PageResources;
        }

        /// <summary>
        /// Sets the resource.
        /// </summary>
        /// <param name="resource">The resource.</param>
        internal void SetResources(ResourceRegistry resource)
        {
            // Only the field is replaced; the Resources entry in the page dictionary is not
            // touched here.
            PageResources = resource;
        }

        /// <summary>
        /// Returns true when the given entry is an indirect reference whose object number belongs
        /// to one of the document's form field widgets.
        /// </summary>
        private bool HasFormFieldWidget(IEnabledState pdfPrimitive)
        {
            EditablePdfDocument document = Document as EditablePdfDocument;
            // The number list is built once and then reused. If the form is null at that point,
            // the list stays null and the build is tried again on the next call.
            if (this.FormFieldNumbers == null)
            {
                if (Document.Form != null)
                {
                    this.FormFieldNumbers = new List<long>();
                    foreach (PdfField field in (Document.Form as PdfFormWidget).Fields)
                    {
                        if (field is PdfFieldWidget)
                        {
                            PdfFieldWidget widget = field as PdfFieldWidget;
                            // Each widget's dictionary is turned into a cross-table reference so
                            // it can be matched by object number.
                            PdfObjectDictionary widgetDictionary = widget.atff(widget.Dictionary, widget.CrossTable);
                            IndirectReference reference = CrossTable.aeip((IEnabledState)widgetDictionary);
                            this.FormFieldNumbers.Add(reference.ObjectNumber);
                        }
                    }
                }
            }

            IndirectObjectEntry holder = pdfPrimitive as IndirectObjectEntry;
            if (document.Form != null)
            {
                if (this.FormFieldNumbers.Count > 0)
                {
                    // Only indirect entries with a non-null reference can match; direct
                    // dictionaries always give false.
                    if (holder != null && IndirectReference.__nef2d127de37b942baad06145(holder.GetReference(), (IndirectReference)null))
                    {
                        if (this.FormFieldNumbers.Contains(holder.GetReference().ObjectNumber))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        #endregion

        #region IProvider2 Members

        IEnabledState IProvider2.Content()
        {
            return PageDictionary2;
        }

        #endregion

        /// <summary>
        /// The flag is set before the array is read, so it is set even when the page has no Annots
        /// entry.
        /// </summary>
        internal void InitializeAnnotations()
        {
            AnnotationsInitialized = true;
            PdfArray2 annotations = null;
            if (Dictionary.ContainsName("Annots"))
            {
                annotations = ObjectResolver.WriteObject(Dictionary.izy("Annots")) as PdfArray2;
                EditablePdfDocument document = Document as EditablePdfDocument;
                for (int i = 0; i < annotations.ItemCount(); i++)
                {
                    PdfObjectDictionary annotation = ObjectResolver.WriteObject(annotations.akro(i)) as PdfObjectDictionary;
                    // Dictionaries are collected only for an EditablePdfDocument with AutoRefresh
                    // off, and only when the entry does not reference a form field widget.
                    if (document != null && !document.AutoRefresh && !this.HasFormFieldWidget(annotations.akro(i)))
                    {
                        WidgetDictionaries.Add(annotation);
                    }
                }
                // The collection is built only when Annots exists; pages without it keep their
                // existing AnnotationCollection.
                AnnotationCollection = new PdfAnnotationWidgetCollection(this);
            }
        }

        internal void SyncAnnotationDictionary(PdfAnnotation annotation)
        {
            if (!Dictionary.ContainsName("Annots"))
                return;

            PdfArray2 annotations = ObjectResolver.WriteObject(Dictionary.izy("Annots")) as PdfArray2;
            // Removal matches the array item against a new indirect entry that wraps the
            // annotation's dictionary, so it depends on how those entries compare as equal.
            IndirectObjectEntry reference = new IndirectObjectEntry((IEnabledState)annotation.Dictionary);
            annotations.Remove(reference);
            annotations.MarkModified();
            // For a popup, the first remaining entry whose Parent equals that reference is also
            // removed. Only that first match is removed.
            if (annotation is PdfPopupAnnotationWidget)
            {
                for (int i = 0; i < annotations.ItemCount(); i++)
                {
                    IEnabledState item = annotations.akro(i);
                    PdfObjectDictionary entry = null;
                    if (item is PdfObjectDictionary)
                        entry = item as PdfObjectDictionary;
                    else if (item is IndirectObjectEntry)
                        entry = (item as IndirectObjectEntry).GetOrCreateObject() as PdfObjectDictionary;

                    if (entry != null && entry.ContainsName("Parent"))
                    {
                        IndirectObjectEntry parent = entry.izy("Parent") as IndirectObjectEntry;
                        if (IndirectObjectEntry.__n5feceb66ffc86f38d952786c(parent, (IndirectObjectEntry)null) && parent.Equals(reference))
                        {
                            annotations.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
            // The edited array is written back under Annots.
            Dictionary.PutEntry("Annots", annotations);
        }

        /// <summary>
        /// Builds a template from the page's layered content, its resources and a box taken from
        /// the MediaBox and CropBox entries.
        /// </summary>
        internal PdfTemplate CreateTemplate2()
        {
            //Get contents.
            MemoryStream contents = new MemoryStream();
            using(contents)
            {
                 // Layer contents are written into the memory stream before the template is built
                 // from it.
                 PageLayers.WriteContents(contents);

            //Get resources.
            PdfObjectDictionary resources = PdfFileWriter.ResolveObject(Dictionary.izy("Resources")) as PdfObjectDictionary;

            //Get group.
            PdfArray2 group = PdfFileWriter.ResolveObject(Dictionary.izy("Resources")) as PdfArray2;

            //Get bounding box.
            RectangleF rect = (Dictionary.ResolveNamedObject(CrossTable, "MediaBox", "CropBox") as PdfArray2).ToRectangle();

            //Get template.
            PdfTemplate template = new PdfTemplate(rect.Location, rect.Size, contents, resources, group);
            return template;
            }

        }

        /// <summary>
        /// A page that is narrower than it is tall is Portrait, and one that is wider is Landscape;
        /// a square page falls to Portrait. For example, 612x792 is Portrait, 792x612 is Landscape
        /// and 500x500 is Portrait.
        /// </summary>
        private PdfPageOrientation GetOrientation()
        {
            PdfPageOrientation orientation;
            if (Size.Width < Size.Height)
            {
                orientation = PdfPageOrientation.Portrait;
            }
            else if (Size.Width > Size.Height)
            {
                orientation = PdfPageOrientation.Landscape;
            }
            else
            {
                orientation = PdfPageOrientation.Portrait;
            }
            return orientation;
        }

        internal void CopyAnnotationsInto(PdfDocumentBase doc, PdfPageBase page, List<PdfArray2> list)
        {
            // The source annotations come from the other page, and a null array leaves this page
            // untouched.
            PdfArray2 annotations = page.LoadPageNode();
            if (annotations == null)
                return;

            PdfArray2 array = new PdfArray2();
            // Each copy gets this page as its P entry through one shared indirect entry.
            IndirectObjectEntry parent = new IndirectObjectEntry(this);
            Dictionary.izx("Contents", (IEnabledState)array);
            foreach (IEnabledState primitive in annotations)
            {
                // A new dictionary is built from each resolved source annotation and added to the
                // new array as a fresh indirect entry.
                PdfObjectDictionary annotation = new PdfObjectDictionary(PdfFileWriter.ResolveObject(primitive) as PdfObjectDictionary);
                annotation.PutEntry("P", parent);
                array.Add(new IndirectObjectEntry((IEnabledState)annotation));
                // Dest entries are resolved against the target document. A non-null result
                // replaces Dest and is appended to the caller's list.
                if (annotation.ContainsName("Dest"))
                {
                    PdfArray2 destination = this.ResolveDestination(doc, annotation);
                    if (destination != null)
                    {
                        list.Add(destination);
                        annotation.izx("Dest", (IEnabledState)destination);
                    }
                }
            }
        }

        /// <summary>
        /// Does the same copy as CopyAnnotationsInto, but without resolving Dest entries or filling
        /// a destination list.
        /// </summary>
        internal void CopyAnnotations(PdfDocumentBase doc, PdfPageBase page)
        {
            PdfArray2 annotations = page.LoadPageNode();
            if (annotations == null)
                return;

            PdfArray2 array = new PdfArray2();
            IndirectObjectEntry parent = new IndirectObjectEntry(this);
            Dictionary.izx("Contents", (IEnabledState)array);
            foreach (IEnabledState primitive in annotations)
            {
                PdfObjectDictionary annotation = new PdfObjectDictionary(PdfFileWriter.ResolveObject(primitive) as PdfObjectDictionary);
                annotation.PutEntry("P", parent);
                array.Add(new IndirectObjectEntry((IEnabledState)annotation));
            }
        }
    }
}

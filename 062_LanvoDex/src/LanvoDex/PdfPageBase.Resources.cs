/*
 * Gives a PDF page access to its resource dictionary and lets callers delete an image, find form
 * field widgets, rebuild the page's annotation array, copy annotations from another page and
 * render the page into a template. DeleteImage finds an image in two steps: its position among the
 * resource's image entries gives the entry key, and the key is then used to remove the matching
 * drawing text from a content stream. GetResources creates the resource dictionary on first use
 * and caches it in the pageTree field, which SetResources can replace. LoadPageContents and
 * TryLoadFieldReferences share the fieldReferences cache, which is filled once on first use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Exporting;
using LanvoDex.Graphics;
using LanvoDex.Widget;

namespace LanvoDex
{
    /// <summary>
    /// The PdfPageBase is a abstract class and represents a page in the PDF document.
    /// </summary>
    public abstract partial class PdfPageBase : IPdfWrapper
    {
        /// <summary>
        /// Deletes image from page.
        /// </summary>
        /// <param name="imageIndex">Index of the image the ImagesInfo property returns.</param>
        public void DeleteImage(int imageIndex)
        {
            // Negative indexes go to the final else and throw an ArgumentException; zero and above
            // enter the search.
            if (imageIndex >= 0)
            {
                // Inside this try, an ArgumentException is thrown again to the caller and any
                // other exception makes the method return with no change reported.
                try
                {
                    // get all image info
                    PdfImageInfo[] imageInfo = ImagesInfo;

                    PdfResources resource = GetResources();

                    // Without this resource entry the page has no images to delete, so the method
                    // returns quietly.
                    if (!resource.ContainsKey(PdfNamedAction.DecryptString("`0|0i{", 19)))
                        return;

                    PdfDictionary imageObj = null;
                    // The entry can be stored inline or as an indirect reference, so both forms
                    // are resolved to the same dictionary.
                    if (resource.GetItem(PdfNamedAction.DecryptString("`0|0i{", 19)) is PdfDictionary)
                    {
                        //get the Xobject from resource
                        imageObj = resource.GetItem(PdfNamedAction.DecryptString("`0|0i{", 19)) as PdfDictionary;
                    }
                    else if (resource.GetItem(PdfNamedAction.DecryptString("`0|0i{", 19)) is PdfReferenceHolder)
                    {
                        imageObj = (resource.GetItem(PdfNamedAction.DecryptString("`0|0i{", 19)) as PdfReferenceHolder).GetObject() as PdfDictionary;
                    }
                    else
                    {
                        imageObj = null;
                    }

                    Dictionary<PdfName, PdfObject> images = imageObj.GetItems();

                    // Example: with three entries, indexes 0 to 2 are accepted and index 3 throws.
                    if (imageIndex >= images.Count)
                        throw new ArgumentException(PdfNamedAction.DecryptString("`0|0i{", 19));
                    else
                    {
                        int index = 0;
                        bool bReplaced = false;
                        // The enumerator is walked by hand and disposed in the finally block, so
                        // it is released even when the loop exits early.
                        Dictionary<PdfName, PdfObject>.Enumerator imageEmu = images.GetEnumerator();

                        try
                        {
                            while (imageEmu.MoveNext())
                            {
                                KeyValuePair<PdfName, PdfObject> item = imageEmu.Current;

                                // Entries are counted in dictionary enumeration order, so
                                // imageIndex picks the entry at that position, and its key names
                                // the image in the content stream.
                                if (index == imageIndex)
                                {
                                    string itemKey = item.Key.ToString();
                                    PdfImageInfo[] imgInfoArray = imageInfo;

                                    for (int i = 0; i < imgInfoArray.Length; i++)
                                    {
                                        PdfImageInfo imgInfo = imgInfoArray[i];
                                        // Only the info entry whose Index matches is acted on; the
                                        // outer loop stops after it even when that entry has no
                                        // Image.
                                        if (imgInfo.Index == imageIndex)
                                        {
                                            bReplaced = true;
                                            if (imgInfo.Image != null)
                                            {
                                                // Delete image operator rows in page content stream
                                                PdfArray cons = Contents;
                                                // A new contents array is built rather than editing
                                                // the old one, and it replaces the page's contents
                                                // entry once every item has been visited.
                                                PdfArray newCons = new PdfArray();
                                                bool bRemoved = false;
                                                for (int j = 0; j < cons.Count; j++)
                                                {
                                                    // After one stream has been rewritten, every later
                                                    // item is copied unchanged, so only the first stream
                                                    // that mentions the key is edited.
                                                    if (bRemoved)
                                                    {
                                                        newCons.Add(cons.GetItem(j));
                                                    }
                                                    else if (cons.GetItem(j) is PdfReferenceHolder)
                                                    {
                                                        ContentStream stream = (cons.GetItem(j) as PdfReferenceHolder).GetObject() as ContentStream;
                                                        stream.WriteObjectTree();
                                                        StringBuilder builder = new StringBuilder();
                                                        byte[] data = stream.ToBytes();
                                                        // Each byte becomes one char, so the text lines up
                                                        // with the stream's bytes one to one.
                                                        for (int k = 0; k < data.Length; k++)
                                                        {
                                                            builder.Append((char)data[k]);
                                                        }
                                                        string content = builder.ToString();

                                                        if (content.Contains(itemKey))
                                                        {
                                                            // The search starts at the first place the key
                                                            // appears, and the cut ends two characters past the
                                                            // marker found after it. Example: if the marker
                                                            // starts 10 characters after the key, the removed
                                                            // text is the first 12 characters from the key.
                                                            string row = content.Substring(content.IndexOf(itemKey));
                                                            int firstIndex = row.IndexOf(PdfNamedAction.DecryptString("`0|0i{", 19));
                                                            row = row.Substring(0, firstIndex + 2);
                                                            // Replace removes every copy of that text in the
                                                            // stream, not only the first.
                                                            string restStr = content.Replace(row, string.Empty);
                                                            // The edited text goes into a new stream held by a
                                                            // new reference, and the old stream object is left
                                                            // as it was.
                                                            ContentStream newStream = new ContentStream();
                                                            newStream.WriteString(restStr);
                                                            newCons.Add(new PdfReferenceHolder(newStream));
                                                            bRemoved = true;
                                                        }
                                                        else
                                                        {
                                                            newCons.Add(cons.GetItem(j));
                                                        }
                                                    }
                                                }
                                                // The rebuilt array is written into the page
                                                // dictionary even when no stream contained the key.
                                                pageDictionary.SetItem(PdfNamedAction.DecryptString("`0|0i{", 19), newCons);
                                            }
                                            break;
                                        }
                                    }
                                }

                                if (bReplaced)
                                    break;

                                index++;
                            }
                        }
                        finally
                        {
                            imageEmu.Dispose();
                        }
                    }

                }
                catch (Exception e)
                {
                    if (e is ArgumentException)
                        throw e;

                    return;
                }
            }
            else
            {
                throw new ArgumentException(PdfNamedAction.DecryptString("`0|0i{", 19));
            }
        }

        /// <summary>
        /// Gets the resources of the page, creating them when the page has none.
        /// </summary>
        /// <returns></returns>
        internal virtual PdfResources GetResources()
        {
            // The resource dictionary is created only once; later calls return the cached object.
            if (pageTree == null)
            {
                pageTree = new PdfResources();
                // Registering the new dictionary in the page dictionary means the resources are
                // written out with the page.
                Dictionary.SetItem(PdfNamedAction.DecryptString("`0|0i{", 16), pageTree);
            }

            return pageTree;
        }

        /// <summary>
        /// Sets a page's related resources.
        /// </summary>
        /// <param name="res">Object of PdfResources</param>
        internal void SetResources(PdfResources res)
        {
            // Only the cached field changes here; the page dictionary entry is not updated.
            this.pageTree = res;
        }

        #region IPdfWrapper Members

        PdfObject IPdfWrapper.Element
        {
            // The wrapped PDF object is the raw page dictionary.
            get { return this.pageDictionary; }
        }

        /// <summary>
        /// Returns true only when element is an indirect reference whose object number matches a
        /// form field widget annotation in the document's form.
        /// </summary>
        private bool TryLoadFieldReferences(PdfObject element)
        {
            PdfLoadedDocument document = this.Document as PdfLoadedDocument;

            // The list of widget object numbers is built once, on the first call made while a form
            // exists, and reused on later calls.
            if (this.fieldReferences == null && this.Document.Form != null)
            {
                this.fieldReferences = new List<long>();

                //add the main object's object number into a List.
                foreach (PdfFieldWidget fieldWidget in (this.Document.Form as PdfFormWidget).FieldsWidget)
                {
                    // Each field's widget annotation dictionary is looked up in the
                    // cross-reference table to get its object number.
                    PdfDictionary annot = fieldWidget.GetWidgetAnnotation(fieldWidget.Dictionary, fieldWidget.CrossTable);
                    IndirectReference reference = CrossTable.GetObjectId(annot);

                    this.fieldReferences.Add(reference.ObjectNumber);
                }
            }

            PdfReferenceHolder holder = element as PdfReferenceHolder;

            if (document.Form == null)
                return false;

            if (this.fieldReferences.Count <= 0)
                return false;

            // An element with no indirect reference cannot match a field widget by object number.
            if (!IndirectReference.AreDifferent(holder.GetReference(), null))
                return false;

            if (this.fieldReferences.Contains(holder.GetReference().ObjectNumber))
                return true;

            return false;
        }
        #endregion

        /// <summary>
        /// Marks the page contents as changed, then collects the page's annotation dictionaries
        /// that are not form field widgets into contentDictionaries.
        /// </summary>
        internal void LoadPageContents()
        {
            ContentsChanged = true;
            PdfArray annots = null;

            // When the page has no such entry the method returns early and annotationCollection is
            // not created.
            if (!Dictionary.ContainsKey(PdfNamedAction.DecryptString("`0|0i{", 1)))
                return;

            annots = this.PageContent.ResolveObject(Dictionary.GetItem(PdfNamedAction.DecryptString("`0|0i{", 1))) as PdfArray;
            PdfLoadedDocument document = this.Document as PdfLoadedDocument;

            for (int i = 0; i < annots.Count; i++)
            {
                PdfDictionary annot = this.PageContent.ResolveObject(annots.GetItem(i)) as PdfDictionary;

                // Annotations are collected only for an unmodified loaded document; otherwise
                // every item is skipped.
                if (document == null)
                    continue;

                if (document.IsModified())
                    continue;

                // Form field widgets are left out here because the form itself owns them.
                if (TryLoadFieldReferences(annots.GetItem(i)))
                    continue;

                contentDictionaries.Add(annot);
            }

            //make sure the annotations is initialized before use.
            annotationCollection = new PdfAnnotationWidgetCollection(this);
        }

        /// <summary>
        /// Removes the given annotation's reference from the page's annotation array and, for a
        /// popup, also removes the first annotation that points to that popup.
        /// </summary>
        internal void AddAnnotation(PdfAnnotation pdfwidget)
        {
            if (!Dictionary.ContainsKey(PdfNamedAction.DecryptString("`0|0i{", 2)))
                return;

            PdfArray annots = this.PageContent.ResolveObject(Dictionary.GetItem(PdfNamedAction.DecryptString("`0|0i{", 2))) as PdfArray;
            // A new holder around the annotation's dictionary is passed to Remove, so removal
            // depends on how PdfArray compares holders for equality.
            PdfReferenceHolder reference = new PdfReferenceHolder(pdfwidget.Dictionary);
            annots.Remove(reference);
            // Marking the array dirty makes sure the edited array is written out again.
            annots.MarkDirty();

            if (pdfwidget is PdfPopupAnnotationWidget)
            {
                // For a popup, the annotation whose entry references this popup is found and
                // removed.
                for (int i = 0; i < annots.Count; i++)
                {
                    PdfObject element = annots.GetItem(i);

                    PdfDictionary annot = null;

                    // Entries can be inline dictionaries or references, so both forms are resolved
                    // before checking them.
                    if (element is PdfDictionary)
                    {
                        annot = element as PdfDictionary;
                    }
                    else if (element is PdfReferenceHolder)
                    {
                        annot = (element as PdfReferenceHolder).GetObject() as PdfDictionary;
                    }

                    if (annot == null)
                        continue;

                    if (!annot.ContainsKey(PdfNamedAction.DecryptString("`0|0i{", 2)))
                        continue;

                    PdfReferenceHolder popupReference = annot.GetItem(PdfNamedAction.DecryptString("`0|0i{", 2)) as PdfReferenceHolder;

                    if (!PdfReferenceHolder.AreDifferent(popupReference, null))
                        continue;

                    if (popupReference.Equals(reference))
                    {
                        annots.RemoveAt(i);
                        // The loop stops after the first match, so at most one parent annotation
                        // is removed.
                        break;
                    }
                }
            }

            // The edited array is stored back in the page dictionary.
            Dictionary.SetProperty(PdfNamedAction.DecryptString("`0|0i{", 2), annots);
        }

        #region
        /// <summary>
        /// Convert this page to a pdf template .
        /// </summary>
        /// <returns></returns>
        internal PdfTemplate CreateTemplate2()
        {
            // The page's layers are written into a memory stream, which becomes the template's
            // content.
            using (MemoryStream stream = new MemoryStream())
            {
                this.PageLayers.WriteContents(stream);

                // The same page entry is cast once as a dictionary and once as an array; whichever
                // cast does not fit yields null.
                PdfDictionary dictionary = PdfDocumentWriter2.Dereference(Dictionary.GetItem(PdfNamedAction.DecryptString("`0|0i{", 3))) as PdfDictionary;
                PdfArray contents = PdfDocumentWriter2.Dereference(Dictionary.GetItem(PdfNamedAction.DecryptString("`0|0i{", 3))) as PdfArray;
                PdfTemplate pdftemplate = new PdfTemplate(this.Origin, this.Size, stream, dictionary, contents);

                return pdftemplate;
            }
        }

        #endregion

        private PdfPageOrientation GetOrientation()
        {
            //Determine the orientation

            return this.Size.Width > this.Size.Height ? PdfPageOrientation.Landscape : PdfPageOrientation.Portrait;
        }

        /// <summary>
        /// import page's annotations。
        /// </summary>
        /// <param name="document"></param>
        /// <param name="page"></param>
        /// <param name="destinations"></param>
        internal void ImportAnnotationsInto(PdfDocumentBase document, PdfPageBase page, List<PdfArray> destinations)
        {
            //import annotation here
            PdfArray annots = page.GetOrCreateArray();

            // A source page with no annotation array leaves this page unchanged.
            if (annots == null)
                return;

            PdfArray newAnnots = new PdfArray();

            PdfReferenceHolder pageReference = new PdfReferenceHolder(this);

            // The new array is put on this page before it is filled, and it replaces any array the
            // page already had.
            Dictionary.SetItem(PdfNamedAction.DecryptString("`0|0i{", 6), newAnnots);

            foreach (PdfObject element in annots)
            {
                //only clone dictionary.
                PdfDictionary annot = new PdfDictionary(PdfDocumentWriter2.Dereference(element) as PdfDictionary);

                // Each copy is pointed at this page through a reference to it.
                annot.SetProperty(PdfNamedAction.DecryptString("`0|0i{", 6), pageReference);

                newAnnots.Add(new PdfReferenceHolder(annot));

                if (!annot.ContainsKey(PdfNamedAction.DecryptString("`0|0i{", 6)))
                    continue;

                // A destination that cannot be resolved leaves the copy's entry as it is.
                PdfArray destination = ResolveElement(document, annot);

                if (destination == null)
                    continue;

                // The resolved array is added to the caller's list and also stored in the
                // annotation copy.
                destinations.Add(destination);

                annot.SetItem(PdfNamedAction.DecryptString("`0|0i{", 6), destination);
            }
        }

        /// <summary>
        /// Does the same copying as ImportAnnotationsInto, but leaves destinations unresolved.
        /// </summary>
        internal void ImportAnnotations(PdfDocumentBase document, PdfPageBase page)
        {
            //import annotation here
            PdfArray annots = page.GetOrCreateArray();

            if (annots == null)
                return;

            PdfArray newAnnots = new PdfArray();

            PdfReferenceHolder pageReference = new PdfReferenceHolder(this);

            Dictionary.SetItem(PdfNamedAction.DecryptString("`0|0i{", 5), newAnnots);

            foreach (PdfObject element in annots)
            {
                //only clone dictionary.
                PdfDictionary annot = new PdfDictionary(PdfDocumentWriter2.Dereference(element) as PdfDictionary);

                annot.SetProperty(PdfNamedAction.DecryptString("`0|0i{", 5), pageReference);

                newAnnots.Add(new PdfReferenceHolder(annot));
            }
        }

        /// <summary>
        /// Resolves an annotation's destination: a name or string is looked up through the
        /// document, an array is used as it is, and any other value yields null.
        /// </summary>
        private PdfArray ResolveElement(PdfDocumentBase document, PdfDictionary annot)
        {
            PdfObject val_ = annot.GetItem(PdfNamedAction.DecryptString("`0|0i{", 4));

            val_ = PdfDocumentWriter2.Dereference(val_);

            PdfName name = val_ as PdfName;

            PdfString pdfstring = val_ as PdfString;

            PdfArray pdfarray = val_ as PdfArray;

            // A name is checked first, then a string; a value that is neither keeps the array
            // cast, which is null for non-arrays.
            if (PdfName.AreDifferent(name, null))
                pdfarray = document.GetDestination(name);
            else if (pdfstring != null)
                pdfarray = document.GetDestination(pdfstring);

            if (pdfarray != null)
                pdfarray = new PdfArray(pdfarray);

            return pdfarray;
        }

        /// <summary>
        /// Returns the page's annotation array whether it is stored inline or by reference, or null
        /// when the value is neither; it does not create an array.
        /// </summary>
        internal PdfArray GetOrCreateArray()
        {
            PdfObject val_ = Dictionary.GetValue(PdfNamedAction.DecryptString("`0|0i{", 6), PdfNamedAction.DecryptString("`0|0i{", 6));

            PdfReferenceHolder holder = val_ as PdfReferenceHolder;

            if (PdfReferenceHolder.AreDifferent(holder, null))
                return holder.GetObject() as PdfArray;

            return val_ as PdfArray;
        }
    }
}

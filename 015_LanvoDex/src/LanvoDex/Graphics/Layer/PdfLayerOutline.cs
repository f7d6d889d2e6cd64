/*
 * Builds the nested array that describes how layers are grouped in an outline. Each instance
 * writes into one PdfArray. AddGroup appends a label (a name string or a layer reference) followed
 * by a new child array, and returns an outline that wraps that child, so later calls on it fill
 * the parent's tree in place. Register walks the whole tree recursively and deletes the entries
 * that refer to a given layer.
 */
using System;

namespace LanvoDex.Graphics.Layer
{
    /// <summary>
    /// classifying or grouping categories, can be nested.
    /// </summary>
    public class PdfLayerOutline : IPdfWrapper
    {
        private float tabOut;
        private PdfCrossTable crossTable;
        private Int64 tabindOffset;
        /// <summary>
        /// The array this outline writes into; for a group, it is the same child array object that
        /// the parent's array holds.
        /// </summary>
        private PdfArray tabind;

        /// <summary>
		/// Initializes a new instance of the <see cref="PdfLayerOutline"/> class.
		/// </summary>
		/// <param name="crossTable">The cross table.</param>
        internal PdfLayerOutline(PdfCrossTable crossTable)
        {
            this.crossTable = crossTable;
            this.tabind = new PdfArray();
        }

        internal PdfLayerOutline(PdfArray outlinesTab, PdfCrossTable crossTable)
        {
            this.crossTable = crossTable;
            // Keeps the passed array itself, so additions made through this outline appear inside
            // whatever array already contains it.
            this.tabind = outlinesTab;
        }

        /// <summary>
        /// Creates and injects a new make-up Outline levels.
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public PdfLayerOutline AddGroup(string name)
        {
            PdfArray labelOutline = new PdfArray();
            // The name goes in first and the child array right after it, so a group reads as a
            // label followed by its members, for example ["Maps", [ref1, ref2]].
            tabind.Add(new PdfString(name));
            tabind.Add(labelOutline);
            PdfLayerOutline grp = new PdfLayerOutline(labelOutline, crossTable);
            return grp;
        }

        /// <summary>
        /// Creates and injects a new make-up Outline levels.
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public PdfLayerOutline AddGroup(PdfLayer layer)
        {
            // Same layout as the named group, but a layer reference stands as the label of the
            // child array.
            tabind.Add(new PdfLayerReference(((IPdfWrapper)layer).Element));
            PdfArray labelOutline = new PdfArray();
            tabind.Add(labelOutline);
            PdfLayerOutline grp = new PdfLayerOutline(labelOutline, crossTable);
            return grp;
        }

        /// <summary>
        /// Adds new Layer level with reference.
        /// </summary>
        /// <param name="layer"></param>
        public void AddEntry(PdfLayer layer)
        {
            tabind.Add(new PdfLayerReference(((IPdfWrapper)layer).Element));
        }

        /// <summary>
        /// Searches from this outline's own array, so only entries at or below this level are
        /// affected.
        /// </summary>
        internal void Register(PdfLayer regLayer)
        {
            RemoveEntry(regLayer, tabind);
        }

        private void RemoveEntry(PdfLayer regLayer, PdfArray tabInd)
        {
            for (int j = 0; j < tabInd.ItemCount(); j++)
            {
                if (tabInd[j] is PdfArray)
                {
                    RemoveEntry(regLayer, tabInd[j] as PdfArray);
                }
                else if (tabInd[j] is PdfReferenceHolder || tabInd[j] is PdfLayerReference)
                {
                    // WriteObject resolves the reference to a dictionary, which is then compared
                    // by reference with the layer's own element.
                    PdfDictionary dictionary = crossTable.WriteObject(tabInd[j]) as PdfDictionary;
                    if (dictionary != null && (((IPdfWrapper)regLayer).Element) == dictionary)
                    {
                        // A trailing reference has no following child array, so only the reference
                        // is dropped.
                        if (j == tabInd.ItemCount() - 1)
                        {
                            tabInd.RemoveAt(j);
                        }
                        else if (tabInd[j + 1] is PdfArray)
                        {
                            PdfArray labels = tabInd[j + 1] as PdfArray;
                            // An empty child array belongs to this reference as its group, so both
                            // go: [ref, []] becomes [].
                            if (labels.ItemCount() == 0)
                            {
                                tabInd.RemoveAt(j + 1);
                                tabInd.RemoveAt(j);
                            }
                            else if (labels[0] is PdfString)
                            {
                                tabInd.RemoveAt(j);
                            }
                            else
                            {
                                // Otherwise the following array is the layer's own sublist, so it
                                // is removed together with the reference.
                                tabInd.RemoveAt(j + 1);
                                tabInd.RemoveAt(j);
                            }
                        }
                        else
                        {
                            tabInd.RemoveAt(j);
                        }
                    }
                }
            }
        }

        #region IPdfWrapper Members

        /// <summary>
        /// Returns the live array rather than a copy, so the owner sees any later changes.
        /// </summary>
        IPdfPrimitive IPdfWrapper.Element
        {
            get
            {
                return tabind;
            }
        }

        #endregion
    }
}

/*
 * Wraps a page dictionary read from an existing document: it computes page sizes from the CropBox
 * or MediaBox array, resolves the page resources and lists the document layers the page
 * references. Resource lookup falls back to parent page-tree nodes when the page's own resources
 * are empty. The constructor registers dictionary callbacks so that OnBeginSave fires before the
 * dictionary is written. GetResources runs its first branch at most once, guarded by converted,
 * and PageLayerDefines caches its list after the first read, which itself calls GetResources.
 * PageLayerDefine holds a layer's id, its name and a display flag.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

using LanvoDex.Annotations;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.General;

namespace LanvoDex
{
    /// <summary>
    /// Represents the widget in the Pdf.
    /// </summary>
    public class PdfPageWidget : PdfPageBase
    {
        /// <summary>
        /// Set at the end of every GetResources call; after that the page's own Resources entry is
        /// not wrapped again and base.GetResources is used.
        /// </summary>
        private bool converted;
        private PdfDocumentBase m_doc;
        private List<PageLayerDefine> pageLayerDefines;

        /// <summary>
        /// Get page size in float.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                // Expects CropBox to resolve to an array of four numbers, x1 y1 x2 y2; unlike
                // ActualSize, this getter has no MediaBox fallback.
                PdfArray array =
                    Dictionary.ResolveNamedObject(CrossTable, PdfName.CropBox, PdfName.CropBox) as PdfArray;

                float x1 =
                    NameUtil.ToNode(array.GetItem(0)).FloatValue();
                float y1 =
                    NameUtil.ToNode(array.GetItem(1)).FloatValue();
                float x2 =
                    NameUtil.ToNode(array.GetItem(2)).FloatValue();
                float y2 =
                    NameUtil.ToNode(array.GetItem(3)).FloatValue();

                // Abs keeps the size positive whatever the corner order; for example [612 0 0 792]
                // and [0 0 612 792] both give 612 x 792.
                float width = Math.Abs(x2 - x1);
                float height = Math.Abs(y2 - y1);

                return new SizeF(width, height);
            }
        }

        /// <summary>
        /// Get actual crop bounds in float.
        /// </summary>
        public override SizeF ActualSize
        {
            get
            {
                PdfArray array = null;

                // Prefers CropBox and uses MediaBox only when the page has no CropBox entry, with
                // the same corner arithmetic as Size.
                if (Dictionary.ContainsName(PdfName.CropBox))
                {
                    array = Dictionary.ResolveNamedObject(CrossTable, PdfName.CropBox, PdfName.CropBox) as PdfArray;
                }
                else
                {
                    array = Dictionary.ResolveNamedObject(CrossTable, PdfName.MediaBox, PdfName.MediaBox) as PdfArray;
                }

                float x1 = NameUtil.ToNode(array.GetItem(0)).FloatValue();
                float y1 = NameUtil.ToNode(array.GetItem(1)).FloatValue();
                float x2 = NameUtil.ToNode(array.GetItem(2)).FloatValue();
                float y2 = NameUtil.ToNode(array.GetItem(3)).FloatValue();

                float width = Math.Abs(x2 - x1);
                float height = Math.Abs(y2 - y1);

                return new SizeF(width, height);
            }
        }

        /// <summary>
        /// Get current document.
        /// </summary>
        public override PdfDocumentBase Document
        {
            get
            {
                return m_doc;
            }
        }

        internal override PointF Origin
        {
            get
            {
                PdfArray m_origin;
                // The lower-left corner is read from the first two CropBox entries; each must be a
                // direct PdfNumber for the as-casts to give a value.
                m_origin = Dictionary.ResolveNamedObject(CrossTable, PdfName.CropBox, PdfName.CropBox) as PdfArray;
                float x = (m_origin.GetItem(0) as PdfNumber).FloatValue();
                float y = (m_origin.GetItem(1) as PdfNumber).FloatValue();
                return new PointF(x, y);
            }
        }

        internal override PdfResources GetResources()
        {
            PdfResources resources = null;

            // get from the page
            if (Dictionary.ContainsName(PdfName.Resources) && !converted)
            {
                PdfObject obj = Dictionary.GetValue(PdfName.Resources);
                PdfResourceMap dic = CrossTable.ResolveReference(obj) as PdfResourceMap;
                resources = new PdfResources(dic);

                // Same object means Resources was stored directly in the page dictionary, so the
                // entry itself is replaced; otherwise it was an indirect object and is swapped in
                // the document's object collection.
                if (object.ReferenceEquals(dic, obj))
                {
                    Dictionary.SetItem(PdfName.Resources, resources);
                }
                else
                {
                    CrossTable.Document.PdfObjects.Replace(dic, resources);
                }
                SetResources(resources);
            }
            else
            {
                // Later calls, or pages without their own Resources entry, use the base lookup and
                // then look for inherited resources.
                resources = base.GetResources();

                // Get the page dictionary for inheriting purposes from parent nodes.
                if ((resources.CollectEntries().Count == 0 || resources.GetEntries().Count == 0)
                    && Dictionary.ContainsName(PdfName.Parent))
                {
                    PdfObject obj = Dictionary.GetValue(PdfName.Parent);
                    PdfResourceMap page = null;

                    if (obj is PdfItemHandle)
                    {
                        page = (obj as PdfItemHandle).GetOrCreateObject() as PdfResourceMap;
                    }
                    else
                    {
                        page = obj as PdfResourceMap;
                    }

                    // Inheritance reaches at most two levels: the immediate Parent and, if that
                    // node has one, its own Parent, which then replaces it as the source.
                    if (page.ContainsName(PdfName.Parent))
                    {
                        obj = page.GetValue(PdfName.Parent);
                        if (obj is PdfItemHandle)
                        {
                            obj = (obj as PdfItemHandle).GetOrCreateObject();
                        }
                        page = obj as PdfResourceMap;
                    }

                    if (page != null && page.ContainsName(PdfName.Resources))
                    {
                        obj = page.GetValue(PdfName.Resources);

                        // A direct, non-empty map or an indirect reference found on the ancestor
                        // is copied into this page's Resources entry, so later reads find it on
                        // the page; an empty direct map is ignored.
                        if (obj is PdfResourceMap && (obj as PdfResourceMap).GetEntries().Count > 0)
                        {
                            Dictionary.SetItem(PdfName.Resources, obj);
                            resources = new PdfResources(obj as PdfResourceMap);
                        }
                        else if (obj is PdfItemHandle)
                        {
                            Dictionary.SetItem(PdfName.Resources, obj);
                            resources = new PdfResources(
                                (obj as PdfItemHandle).GetOrCreateObject() as PdfResourceMap);
                        }
                    }
                }
            }
            converted = true;
            return resources;
        }

        internal PdfPageWidget(PdfDocumentBase doc,
            PdfCrossTable crossTable, PdfResourceMap nativeDictionary)
            : base(nativeDictionary, crossTable)
        {
            if (doc == null)
                throw new ArgumentNullException("doc");
            if (crossTable == null)
                throw new ArgumentNullException("crossTable");

            m_doc = doc;
            // The cross table is stored before LoadPageContents runs.
            PageContent = crossTable;

            LoadPageContents();

            // Before the page dictionary changes, BeforeWriteDictionary raises OnBeginSave.
            Dictionary.AddChanging(
                new CanvasRestoreCallback(BeforeWriteDictionary));
            Dictionary.AddChanged(
                new CanvasRestoreCallback(EndWriteDictionary));
        }

        /// <summary>
        /// Removes the annotation's reference from the page's Annots array and stores the array
        /// back marked as modified; pages without Annots are left untouched.
        /// </summary>
        internal void UpdateAnnotationDictionary(PdfAnnotation annotation)
        {
            if (!Dictionary.ContainsName(PdfName.Annots))
                return;

            PdfArray annots =
                CrossTable.ResolveReference(Dictionary.GetValue(PdfName.Annots)) as PdfArray;
            PdfItemHandle reference = new PdfItemHandle(annotation.Dictionary);
            annots.Remove(reference);
            annots.MarkModified();
            Dictionary.SetItem(PdfName.Annots, annots);
        }

        private void EndWriteDictionary(object sender, CanvasRestoreArgs e)
        {
        }

        private void BeforeWriteDictionary(object sender, CanvasRestoreArgs e)
        {
            OnBeginSave(new EventArgs());
        }

        /// <summary>
        /// Scans the tokens of numberExpr for the operator "w" and returns the token two places
        /// before it, with the token just before it parsed as the width in invariant culture. For
        /// example, "3 2.5 w" gives width 2.5 and returns "3".
        /// </summary>
        internal string ParseTokenValue(string numberExpr, out float width)
        {
            string number = null;
            byte[] buffer = Encoding.ASCII.GetBytes(numberExpr);
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                PdfStreamReader tokenizer = new PdfStreamReader(stream);
                tokenizer.SetPosition(0L);
                string next = tokenizer.ReadToken();
                string subNext = tokenizer.ReadToken();
                string subnum = null;
                // If the second token is null or empty the loop never runs, so the result is null
                // and the width is 0.
                width = 0f;
                while (subNext != null && subNext != string.Empty)
                {
                    // Shifts a three-token window forward: subnum, next, subNext.
                    subnum = next;
                    next = subNext;
                    subNext = tokenizer.ReadToken();

                    if (subNext == "w")
                    {
                        width = (float)double.Parse(
                            next, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                }
                number = subnum;
            }
            return number;
        }


        /// <summary>
        /// Get or set the layers of the pdf page.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use "
            +"PdfDocument.Layers method instead.")]
        public List<PageLayerDefine> PageLayerDefines
        {
            get
            {
                // Built once and then returned from the cache, so layers added to the page later
                // are not reflected.
                if (pageLayerDefines == null)
                {
                    pageLayerDefines = new List<PageLayerDefine>();

                    // Requires Document to be a PdfLoadedDocument.
                    PageResources lookup = (Document as PdfLoadedDocument).GetObjectLookup();
                    List<PageLayerDefine> documentLayers = lookup.GetLayers();
                    PdfResources resources = GetResources();

                    if (resources.ContainsName(PdfName.Properties))
                    {
                        PdfResourceMap layerDictionary = resources.GetValue(PdfName.Properties) as PdfResourceMap;
                        if (layerDictionary != null)
                        {
                            foreach (PageLayerDefine layerDefine in documentLayers)
                            {
                                // A document layer counts as on this page when its LayerId is a
                                // key in the page's Properties resource dictionary.
                                if (layerDictionary.ContainsName(layerDefine.LayerId))
                                {
                                    // Each match is added as a fresh instance marked displayed,
                                    // not as the document's own object, so changing Displayed here
                                    // does not alter the document list.
                                    pageLayerDefines.Add(new PageLayerDefine(layerDefine.LayerId, layerDefine.LayerName, true));
                                }
                            }
                        }
                    }
                }
                return pageLayerDefines;
            }
        }
    }

    /// <summary>
    /// Represent the page layer.
    /// </summary>
    [Obsolete("This class may be removed in the future, please use "
        +"LanvoDex.Graphics.Layer.PdfLayer class instead.")]
    public class PageLayerDefine
    {
        bool m_hasChildren = false;
        string m_layerId = null;
        bool[] states = null;
        string m_layerName = null;
        /// <summary>
        /// Layers start out displayed unless the constructor says otherwise.
        /// </summary>
        bool m_displayed = true;

        /// <summary>
        /// Initializes the instance of <see cref="PageLayerDefine"/> class.
        /// </summary>
        /// <param name="layerId"></param>
        /// <param name="layerName"></param>
        /// <param name="displayed"></param>
        public PageLayerDefine(string layerId, string layerName, bool displayed)
        {
            m_layerId = layerId;
            m_layerName = layerName;
            m_displayed = displayed;
        }

        /// <summary>
        /// Get layerId.
        /// </summary>
        public string LayerId
        {
            get
            {
                return m_layerId;
            }
        }

        /// <summary>
        /// Get layer name.
        /// </summary>
        public string LayerName
        {
            get
            {
                return m_layerName;
            }
        }

        /// <summary>
        /// Display layer.
        /// </summary>
        public bool Displayed
        {
            get
            {
                return m_displayed;
            }
            // Only this object's flag changes; nothing is written back to the PDF here.
            set
            {
                m_displayed = value;
            }
        }
    }
}

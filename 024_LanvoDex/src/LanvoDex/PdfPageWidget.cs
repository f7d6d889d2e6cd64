/*
 * Represents a page read from an existing PDF, answering size, origin and resources queries by
 * resolving entries of its page dictionary through the cross table. The constructor stores the
 * document and cross table, loads annotations, then subscribes to the dictionary's change
 * notifications, so any later dictionary change raises BeginSave. GetResources rewraps the stored
 * resources dictionary in a PdfResources object on its first call and flips m_isNewCreated, after
 * which calls start from the base implementation. PageLayerDefines builds and caches the document
 * layers that this page's resources refer to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Layer;

namespace LanvoDex
{
    public class PdfPageWidget : PdfPageBase
    {
        /// <summary>
        /// Set to true at the end of every GetResources call, so only the first call can take the
        /// direct rewrap branch.
        /// </summary>
        private bool m_isNewCreated;
        private PdfDocumentBase p_doc;
        /// <summary>
        /// Null until PageLayerDefines is first read; then the same list is returned every time.
        /// </summary>
        private List<PageLayerDefine> m_pageLayerDefine;

        #region Constructors and Destructors

        /// <summary>
        /// Returns the absolute corner differences of a resolved four-number box, so [0 0 612 792]
        /// and [612 792 0 0] both give 612 by 792; the resolved value must be an array with at
        /// least four numeric elements.
        /// </summary>
        public override SizeF Size
        {
            get
            {
                PdfArray mediaBox = Dictionary.ResolvePath(CrossTable,
                    PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽㑘水刏崭年㌴水刏崭", 16),
                    PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽㑘水刏崭年㌴水刏崭", 16)) as PdfArray;
                float x1 = FontNameUtility.ToNumber(mediaBox.Element(0)).FloatValue;
                float y1 = FontNameUtility.ToNumber(mediaBox.Element(1)).FloatValue;
                float x2 = FontNameUtility.ToNumber(mediaBox.Element(2)).FloatValue;
                float y2 = FontNameUtility.ToNumber(mediaBox.Element(3)).FloatValue;
                return new SizeF(Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            }
        }

        /// <summary>
        /// Gets the actual size of the page with default rotation. 
        /// </summary>
        /// <value>The actual size.</value>
        /// <remarks>
        /// Actual size is calculated depending on CropBox. If it was absent
        /// MediaBox is used. Dimensions are presenteded in points.
        /// </remarks>
        public override SizeF ActualSize
        {
            get
            {
                PdfArray actualSize;
                // The presence of this key decides which path is resolved; either result must be a
                // four-number array.
                if (Dictionary.HasName(PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽堼怺嘶", 17)))
                {
                    actualSize = Dictionary.ResolvePath(CrossTable,
                        PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽堽堷壧㙉嘳崩", 17),
                        PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽堽堷壧㙉嘳崩", 17)) as PdfArray;
                }
                else
                {
                    actualSize = Dictionary.ResolvePath(CrossTable,
                        PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽堽堷壧㙉嘳崩", 17),
                        PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽堽堷壧㙉嘳崩", 17)) as PdfArray;
                }

                // Same corner arithmetic as Size: a box [10 20 310 420] yields 300 by 400.
                float x1 = FontNameUtility.ToNumber(actualSize.Element(0)).FloatValue;
                float y1 = FontNameUtility.ToNumber(actualSize.Element(1)).FloatValue;
                float x2 = FontNameUtility.ToNumber(actualSize.Element(2)).FloatValue;
                float y2 = FontNameUtility.ToNumber(actualSize.Element(3)).FloatValue;

                return new SizeF(Math.Abs(x2 - x1), Math.Abs(y2 - y1));
            }
        }

        public override PdfDocumentBase Document
        {
            get
            {
                return p_doc;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PdfPageWidget"/> class.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="crossTable">The cross table.</param>
        /// <param name="dic">The dic.</param>
        internal PdfPageWidget(PdfDocumentBase doc, PdfCrossTable crossTable, PdfDictionary dic)
            : base(dic, crossTable)
        {
            // These checks run after the base constructor has already been given dic and
            // crossTable.
            if (doc == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("痱㡶樸簺", 12));
            }
            if (crossTable == null)
            {
                throw new ArgumentNullException(PdfNamedAction.DecodeString("痱㡶樸簺", 12));
            }
            p_doc = doc;
            crossTableRef = crossTable;
            // Runs after p_doc and crossTableRef are assigned, so anything it reads through
            // Document or crossTableRef sees them.
            LoadAnnotations();
            // Every change to the page dictionary is forwarded to OnBeginSave through
            // p_dictBeginSave.
            Dictionary.AddChanged(p_dictBeginSave);
            Dictionary.AddChanging(p_dictBeginSave1);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the origin.
        /// </summary>
        /// <value>The origin.</value>
        internal override PointF Origin
        {
            // Takes the first two box numbers as the lower-left corner: [10 20 310 420] gives (10,
            // 20). Elements that are not NumericPrimitive become null through the as cast.
            get
            {
                PdfArray cropBox = Dictionary.ResolvePath(CrossTable,
                    PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽堽堷壧㙉嘳崩", 1),
                    PdfNamedAction.DecodeString("壧呃嚩Ⱖ堿堽Ⱖ堿堽堽堷壧㙉嘳崩", 1)) as PdfArray;
                float x = (cropBox.Element(0) as NumericPrimitive).FloatValue;
                float y = (cropBox.Element(1) as NumericPrimitive).FloatValue;
                PointF origin = new PointF(x, y);

                return origin;
            }
        }

        internal override PdfResources GetResources()
        {
            PdfResources resources = null;
            string resourcesKey = PdfNamedAction.DecodeString("奫堨媭", 1);

            // First call with a stored entry: wrap the stored dictionary directly without
            // consulting base.GetResources.
            if (Dictionary.HasName(resourcesKey) && !m_isNewCreated)
            {
                IStatusHolder value = Dictionary.GetValue(resourcesKey);
                PdfDictionary resDict = crossTableRef.ResolveReference(value) as PdfDictionary;
                resources = new PdfResources(resDict);
                // A direct dictionary is swapped inside the page dictionary; an indirect one is
                // swapped in the document's object table, so the existing reference now points at
                // the wrapper.
                if (object.ReferenceEquals(resDict, value))
                {
                    Dictionary.SetValue(resourcesKey, resources);
                }
                else
                {
                    crossTableRef.Document.PdfObjects.Replace(resDict, resources);
                }
                SetResources(resources);
            }
            else
            {
                resources = base.GetResources();
                // Counts as empty when either the items or the entries of the base result are
                // zero.
                bool isEmpty = resources.GetItems().Count == 0 || resources.GetEntries().Count == 0;

                // The stored entry, followed through a reference if needed, overrides that
                // verdict: a stored dictionary with entries makes the page use it.
                if (isEmpty && Dictionary.HasName(resourcesKey))
                {
                    if (Dictionary.GetValue(resourcesKey) is PdfDictionary)
                    {
                        isEmpty = (Dictionary.GetValue(resourcesKey) as PdfDictionary).GetEntries().Count == 0;
                    }
                    if (Dictionary.GetValue(resourcesKey) is PdfReference)
                    {
                        isEmpty = ((Dictionary.GetValue(resourcesKey) as PdfReference).ResolvedObject as PdfDictionary).GetEntries().Count == 0;
                    }
                }

                // Same wrapping as the first branch, built from the page's stored entry rather
                // than from the base result.
                if (!isEmpty)
                {
                    IStatusHolder value = Dictionary.GetValue(resourcesKey);
                    PdfDictionary resDict = crossTableRef.ResolveReference(value) as PdfDictionary;
                    resources = new PdfResources(resDict);
                    if (object.ReferenceEquals(resDict, value))
                    {
                        Dictionary.SetValue(resourcesKey, resources);
                    }
                    else
                    {
                        crossTableRef.Document.PdfObjects.Replace(resDict, resources);
                    }
                    SetResources(resources);
                }
                else if (Dictionary.HasName(resourcesKey))
                {
                    IStatusHolder value = Dictionary.GetValue(resourcesKey);
                    PdfDictionary temp;
                    if (value is PdfReference)
                    {
                        temp = (value as PdfReference).ResolvedObject as PdfDictionary;
                    }
                    else
                    {
                        temp = value as PdfDictionary;
                    }

                    if (temp.HasName(resourcesKey))
                    {
                        value = temp.GetValue(resourcesKey);
                        if (value is PdfReference)
                        {
                            value = (value as PdfReference).ResolvedObject;
                        }
                        temp = value as PdfDictionary;
                    }

                    if (temp != null && temp.HasName(resourcesKey))
                    {
                        value = temp.GetValue(resourcesKey);
                        if (value is PdfDictionary && (value as PdfDictionary).GetEntries().Count > 0)
                        {
                            Dictionary.SetValue(resourcesKey, value);
                            resources = new PdfResources((PdfDictionary)value);
                        }
                        else if (value is PdfReference)
                        {
                            Dictionary.SetValue(resourcesKey, value);
                            resources = new PdfResources((value as PdfReference).ResolvedObject as PdfDictionary);
                        }
                    }
                }
            }

            // From now on this page's calls go through the base-first path.
            m_isNewCreated = true;

            return resources;
        }

        /// <summary>        
        /// Gets the PageLayerDefine associated with a particular page
        /// containing its settings.
        /// </summary>
        [Obsolete("This property may be removed in the future, please use PdfDocument.Layers method instead.")]
        public List<PageLayerDefine> PageLayerDefines
        {
            get
            {
                // Document must be a LoadedPdfDocument; with the as cast any other type yields
                // null before ReaderHelper is read.
                if (m_pageLayerDefine == null)
                {
                    m_pageLayerDefine = new List<PageLayerDefine>();
                    DocumentHelper helper = (Document as LoadedPdfDocument).ReaderHelper;
                    List<PageLayerDefine> layers = helper.GetLayers();
                    PdfResources res = GetResources();
                    string propertiesKey = PdfNamedAction.DecodeString("奫堺堽堷壧㙉嘳崩", 5);

                    // Without the key, or when its value is not a PdfDictionary, the cached list
                    // stays empty.
                    if (res.HasName(propertiesKey))
                    {
                        PdfDictionary dictForXml = res.GetValue(propertiesKey) as PdfDictionary;
                        if (dictForXml != null)
                        {
                            foreach (PageLayerDefine pageLayerDefine in layers)
                            {
                                // Keeps the document's layer order and includes a layer only when
                                // its id is a key of that dictionary; each copy is marked
                                // displayed regardless of the source layer's state.
                                if (dictForXml.HasName(pageLayerDefine.LayerId))
                                {
                                    m_pageLayerDefine.Add(new PageLayerDefine(pageLayerDefine.LayerId, pageLayerDefine.LayerName, true));
                                }
                            }
                        }
                    }
                }
                return m_pageLayerDefine;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends a reference to the annotation's dictionary to the page's array and writes the
        /// array back; when the page has no such entry nothing is recorded, and calling twice adds
        /// two references.
        /// </summary>
        internal void SyncAnnotationDictionary(PdfAnnotation annotation)
        {
            string s = PdfNamedAction.DecodeString("奫錰娼嚸僪崺宫奬器娪娳", 5);
            if (Dictionary.HasName(s))
            {
                PdfArray array = crossTableRef.ResolveReference(Dictionary.GetValue(s)) as PdfArray;
                PdfReference reference = new PdfReference(annotation.Dictionary);
                array.Add(reference);
                array.MarkChanged();
                Dictionary.SetOrRemove(s, array);
            }
        }

        /// <summary>
        /// Sender and arguments are dropped; subscribers receive an empty EventArgs.
        /// </summary>
        void p_dictBeginSave(object sender, DocumentEventArgs z)
        {
            OnBeginSave(new EventArgs());
        }

        void p_dictBeginSave1(object sender, DocumentEventArgs z)
        {
        }

        /// <summary>
        /// Tokenizes the text with a sliding window of three tokens and stops at a marker token.
        /// For tokens A B 30 followed by the marker, strAngle becomes 30 and B is returned. Without
        /// the marker the second-to-last token is returned with angle 0, and fewer than two tokens
        /// return null.
        /// </summary>
        internal string ExtractTokenValue(string text, out float strAngle)
        {
            string ret = null;
            string p1 ,p2 , matrix;
            // Characters outside ASCII become '?' before lexing.
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            MemoryStream ms = new MemoryStream(bytes);

            try
            {
                PdfLexer2 parser = new PdfLexer2(ms);
                parser.Position = 0;
                p1 = parser.GetNextToken();
                p2 = parser.GetNextToken();
                matrix = null;
                strAngle = 0;

                while (p2 != null && p2 != string.Empty)
                {
                    // Shift the window: matrix is two tokens behind p2, p1 one behind.
                    matrix = p1;
                    p1 = p2;
                    p2 = parser.GetNextToken();
                    if (p2 == PdfNamedAction.DecodeString("", 18))
                    {
                        // The token just before the marker must be a number in invariant format,
                        // or Double.Parse throws.
                        strAngle = (float)Double.Parse(p1, System.Globalization.NumberStyles.Float,
                            System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    }
                }
                ret = matrix;
            }
            finally
            {
                // The finally block disposes the stream even when lexing or parsing throws.
                if (ms != null)
                    ms.Dispose();
            }
            return ret;
        }

        #endregion
    }
}

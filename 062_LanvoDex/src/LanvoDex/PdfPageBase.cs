using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Graphics;
using LanvoDex.Exporting;
using LanvoDex.Annotations;
using LanvoDex.Widget;
using LanvoDex.Actions;

namespace LanvoDex
{
    public abstract partial class PdfPageBase : IPdfWrapper
    {
        #region 变量
        private Color backgroundColor = Color.White;
        private Image backgroundImage;
        internal PdfSection CurrentSection = null;
        internal PageContentSink PageContent;

        private PdfDictionaryObject pageDictionary;

        private PdfResources pageTree;
#if LANVODEX_062_UNNAMED_DECLS // PdfPageNode: held nowhere; nothing reads this field
        private PdfPageNode pageNode;
#endif
        private PdfPageLayerCollection layers;
        private PdfAnnotationWidgetCollection widgetCollection;
        private PdfAnnotationCollection annotationCollection;
        internal static bool ContentsChanged = false;
        private List<PdfName> ResourceNames;
        internal List<IPdfPrimitive> ContentItems;
        private int[] pageIndices;
        private List<RectangleF> imageBounds;

        private PdfImageInfo[] imageInfos;
        private OperationCollection contentStream;
        private PdfPageResources pageResources = new PdfPageResources();
        private string currentResourceName;
        private List<long> fieldReferences;

        private DocumentContext renderer;
        private float rotationAngle;
        private bool convertedFromXps;
        private bool HasTextTransform;
        private byte[] contentBytes;
        private bool clientSizeCached;
        private SizeF clientSize;
        private string AccumulatedText;
        private int[] glyphIndices;


        #region 内容提取
        private Stack<Matrix> matrixStack;
        private Matrix currentTransform;
        private Matrix baseTransform;
        private bool isLayerVisible;
        private bool hasCurrentMatrix;
        private float WordSpacing;
        private float WordSpacingBase;
        private PdfFontResource TextFormatter;
        private float CharacterSpacing;
        private string fontName;
        private string fontFamily;
        private float XPosition;
        private float LineOriginX;
        private float PreviousOriginX;
        private float OriginY;
        private List<string> LineTexts;
        private List<float> xPositions;
        private List<float> LineHeights;
        private List<float> LineAscents;
        private List<float> LineDescents;
        private List<float> LineOffsets;
        private List<bool> LineFlags;
        private List<float> GlyphSpacings;
        private List<float> GlyphOffsets;
        private List<Font> fontList;
        private List<PdfFontResource> LineFormatters;
        private PointF LastPoint;
        private float PreviousScale;
        private System.Drawing.Graphics graphics;
        # endregion
        EventHandler beginSaveHandler;
        #endregion

        #region 属性
        internal abstract PointF Origin
        {
            get;
        }
        public abstract SizeF Size
        {
            get;
        }

        /// <summary>
        /// 获取当前页的Page字典
        /// </summary>
        internal PdfDictionaryObject PageDictionary
        {
            get
            {
                return pageDictionary;
            }
        }
        internal DocumentContext RenderPage
        {
            get
            {
                if (null == renderer)
                {
                    renderer = new DocumentContext(this);
                    //显式提取页面数据和图片数据
                    renderer.LoadLayers(this, false);
                }
                return renderer;
            }
        }
        /// <summary>
        /// 获取Page的唯一标识
        /// </summary>
        internal String PageID
        {
            get
            {
                return pageId;
            }
        }
        /// <summary>
        /// Determines if the current page is blank or not.
        /// </summary>
        /// <returns>If the current page is blank or not.</returns>
        public Boolean IsBlank() {
            return RenderPage.HasContent();
        }
        public RectangleF CropBox
        {
            get
            {
                RectangleF rect = RectangleF.Empty;
                if (Dictionary.ContainsKey("CropBox")) {
                    PdfBoxArray cropBoxArray = Dictionary.GetValue(CrossTable, "CropBox", "CropBox") as PdfBoxArray;
                    float startY = (cropBoxArray.GetItem(3) as PdfNumber).GetIndex();
                    if ((cropBoxArray.GetItem(3) as PdfNumber).GetIndex() == 0)
                    {
                        startY = (cropBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    }
                    float height = startY;
                    float x = (cropBoxArray.GetItem(0) as PdfNumber).GetIndex();
                    float y = (cropBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    float width = (cropBoxArray.GetItem(2) as PdfNumber).GetIndex();
                    rect = new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
                return rect;
            }


        }
        public RectangleF BleedBox
        {
            get
            {
                RectangleF rect = RectangleF.Empty;
                if (Dictionary.ContainsKey("BleedBox"))
                {
                    PdfBoxArray bleedBoxArray = Dictionary.GetValue(CrossTable, "BleedBox", "BleedBox") as PdfBoxArray;
                    float startY = (bleedBoxArray.GetItem(3) as PdfNumber).GetIndex();
                    if ((bleedBoxArray.GetItem(3) as PdfNumber).GetIndex() == 0)
                    {
                        startY = (bleedBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    }
                    float height = startY;
                    float x = (bleedBoxArray.GetItem(0) as PdfNumber).GetIndex();
                    float y = (bleedBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    float width = (bleedBoxArray.GetItem(2) as PdfNumber).GetIndex();
                    rect = new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
                return rect;
            }
        }
        /// <summary>
        /// 是否接受所有模板
        /// </summary>
        public bool AllowContainAllDocTemplates
        {
            get
            {
                return containsAllDocTemplates;
            }
            set
            {
                containsAllDocTemplates = value;
                DefaultLayer.ApplyPageOrigin(this);
            }
        }
        /// <summary>
        /// 是否接受左边列模板
        /// </summary>
        public bool AllowContainLeftDocTemplates
        {
            get
            {
                return containsLeftDocTemplates;
            }
            set
            {
                containsLeftDocTemplates = value;
                DefaultLayer.ApplyPageOrigin(this);

            }
        }
        /// <summary>
        /// 是否接受右边列模板
        /// </summary>
        public bool AllowContainRightDocTemplates
        {
            get
            {
                return containsRightDocTemplates;
            }
            set
            {
                containsRightDocTemplates = value;
                DefaultLayer.ApplyPageOrigin(this);

            }
        }
        /// <summary>
        /// 是否接受顶部模板
        /// </summary>
        public bool AllowContainTopDocTemplates
        {
            get
            {
                return containsTopDocTemplates;
            }
            set
            {
                containsTopDocTemplates = value;
                DefaultLayer.ApplyPageOrigin(this);

            }
        }

        /// <summary>
        /// 是否接受底部模板
        /// </summary>
        public bool AllowContainBottomDocTemplates
        {
            get
            {
                return containsBottomDocTemplates;
            }
            set
            {
                containsBottomDocTemplates = value;
                DefaultLayer.ApplyPageOrigin(this);

            }
        }

        public RectangleF MediaBox
        {
            get
            {
                RectangleF rect = RectangleF.Empty;
                if (Dictionary.ContainsKey("MediaBox"))
                {
                    PdfBoxArray mediaBoxArray= Dictionary.GetValue(CrossTable, "MediaBox", "MediaBox") as PdfBoxArray;
                    float startY = (mediaBoxArray.GetItem(3) as PdfNumber).GetIndex();
                    if ((mediaBoxArray.GetItem(3) as PdfNumber).GetIndex() == 0)
                    {
                        startY = (mediaBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    }
                    float height = startY;
                    float x = (mediaBoxArray.GetItem(0) as PdfNumber).GetIndex();
                    float y = (mediaBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    float width = (mediaBoxArray.GetItem(2) as PdfNumber).GetIndex();
                    rect = new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
                return rect;
            }
        }
        /// <summary>
        /// 获取Page字典的TrimBox属性
        /// </summary>
        public RectangleF TrimBox
        {
            get
            {
                RectangleF rect = RectangleF.Empty;
                if(Dictionary.ContainsKey("TrimBox"))
                {
                    PdfBoxArray trimBoxArray = Dictionary.GetValue(CrossTable, "TrimBox", "TrimBox") as PdfBoxArray;
                    float startY = (trimBoxArray.GetItem(3) as PdfNumber).GetIndex();
                    if ((trimBoxArray.GetItem(3) as PdfNumber).GetIndex() == 0)
                    {
                        startY = (trimBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    }
                    float height = startY;
                    float x = (trimBoxArray.GetItem(0) as PdfNumber).GetIndex();
                    float y = (trimBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    float width = (trimBoxArray.GetItem(2) as PdfNumber).GetIndex();
                    rect = new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
                return rect;
            }
        }
        public RectangleF ArtBox
        {
            get
            {
                RectangleF rect = RectangleF.Empty;
                if (Dictionary.ContainsKey("ArtBox"))
                {
                    PdfBoxArray artBoxArray= Dictionary.GetValue(CrossTable, "ArtBox", "ArtBox") as PdfBoxArray;
                    float startY = (artBoxArray.GetItem(3) as PdfNumber).GetIndex();
                    if ((artBoxArray.GetItem(3) as PdfNumber).GetIndex() == 0)
                    {
                        startY = (artBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    }
                    float height = startY;
                    float x = (artBoxArray.GetItem(0) as PdfNumber).GetIndex();
                    float y = (artBoxArray.GetItem(1) as PdfNumber).GetIndex();
                    float width = (artBoxArray.GetItem(2) as PdfNumber).GetIndex();
                    rect = new RectangleF(new PointF(x, y), new SizeF(width, height));
                }
                return rect;
            }
        }
        public PdfAnnotationCollection AnnotationsWidget
        {
            get
            {
                if (annotationCollection == null)
                {
                    if (this is PdfNewPage)
                    {
                        annotationCollection = new PdfAnnotationCollection(this as PdfNewPage);
                        Dictionary.SetProperty(PdfNamedAction.DecryptString("", 17), ((IPdfWrapper)annotationCollection).GetElement());
                    }
                    else
                    {
                        annotationCollection = new PdfAnnotationWidgetCollection(this);
                    }
                }
                return annotationCollection;
            }
            set
            {
                annotationCollection = value;
            }
        }
        /// <summary>
        /// 获取或设置当前页面的终止注释数据
        /// </summary>
        internal List<PdfDictionaryObject> TerminalAnnotation
        {
            get
            {
                return contentDictionaries;
            }
            set
            {
                contentDictionaries = value;
            }
        }
        /// <summary>
        /// 获取页面的图片信息
        /// </summary>
        public PdfImageInfo[] ImagesInfo
        {
            get
            {
                if (imageInfos == null)
                {
                    Image[] images = ExtractImages();
                    int imageIndex = 0;
                    int i = 0;
                    List<PdfImageInfo> extractedImages = new List<PdfImageInfo>();
                    PdfImageInfo imageInfo = null;
                    if (imageBounds == null)
                    {
                        for (int index = 0; index < images.Length; ++index)
                        {
                            imageInfo = new PdfImageInfo();
                            imageInfo.Bounds = new RectangleF();
                            imageInfo.Image = images[index];
                            imageInfo.Index = imageIndex;
                            imageIndex++;
                            i++;
                            extractedImages.Add(imageInfo);
                        }
                    }
                    else
                    {
                        foreach (RectangleF rect in imageBounds)
                        {
                            imageInfo = new PdfImageInfo();
                            if (imageInfos[imageIndex].IsImageExtracted)
                            {
                                Image image = images[i];
                                imageInfo.Bounds = rect;
                                imageInfo.Image = image;
                                imageInfo.Index = imageIndex;
                                imageIndex++;
                                i++;
                                extractedImages.Add(imageInfo);
                            }
                            else
                            {
                                imageInfo.Bounds = rect;
                                imageInfo.Image = null;
                                imageInfo.Index = imageIndex;
                                imageIndex++;
                                extractedImages.Add(imageInfo);
                            }
                        }
                    }
                    imageInfos = extractedImages.ToArray();
                    
                }
                return imageInfos;
            }
        }
        #region Canvas
        public PdfCanvas Canvas
        {
            get
            {
                return DefaultLayer.Graphics;
            }

        }
        #endregion


        public PdfSection Section
        {
            get
            {
                if (CurrentSection == null)
                {
                    CurrentSection = Document.Sections.Add(Document.PageSettings);
                }
                return CurrentSection;
            }
            internal set
            {
                CurrentSection = value;
            }
        }
        internal bool IsAddedToSection
        {
            get
            {
                return CurrentSection == null ? false : true;
            }
        }
        public virtual PdfDocumentBase Document
        {
            get
            {
                return CurrentSection == null ? null : CurrentSection.Parent.Document;
            }

        }
        #endregion
        public PdfPageLayerCollection PageLayers
        {
            get
            {
                if (layers == null||layers.Count==0)
                {
                    layers = new PdfPageLayerCollection(this);
                }
                return layers;
            }
        }
        /// <summary>
        /// 用q/Q包裹图层内容，使各图层的图形状态相互独立
        /// </summary>
        private void EnsureLayerSeparation()
        {
            PdfPageLayer layer = null;

            //定义判断字符
            byte saveChar = ((byte)'q');
            byte newLineChar = ((byte)'\n');
            byte restoreChar = ((byte)'Q');

            if (layers.Count == 1)
            {
                layer = layers[0];
                PdfStream stream = null;
                if (layer != null && ((IPdfWrapper)layer).GetElement() is PdfStream)
                {
                    stream = ((IPdfWrapper)layer).GetElement() as PdfStream;
                }
                //内容以Q结尾时整体包裹q和Q
                if (stream != null
                    && (stream.ToBytes()[stream.ToBytes().Length - 2] == restoreChar
                        || stream.ToBytes()[stream.ToBytes().Length - 1] == restoreChar))
                {
                    byte[] bytes = stream.ToBytes();
                    byte[] newBytes = new byte[bytes.Length + 4];
                    newBytes[0] = saveChar;
                    newBytes[1] = newLineChar;
                    bytes.CopyTo(newBytes, 2);
                    newBytes[newBytes.Length - 2] = newLineChar;
                    newBytes[newBytes.Length - 1] = restoreChar;
                    stream.SetBytes(newBytes);
                }
                return;
            }

            int streamCount = 0;
            bool isSaved = false;
            for (int i = 0; i < layers.Count; ++i)
            {
                layer = layers[i];
                PdfStream stream = null;
                if (layer == null || !(((IPdfWrapper)layer).GetElement() is PdfStream))
                {
                    continue;
                }
                stream = ((IPdfWrapper)layer).GetElement() as PdfStream;
                if (stream == null)
                {
                    continue;
                }
                streamCount++;
                int start = 0;
                if (streamCount == 1)
                {
                    //为第一个图层的开始添加q
                    if (stream.ToBytes()[0] == newLineChar)
                    {
                        start = 1;
                    }
                    if (stream.ToBytes()[start] == (byte)'B' && stream.ToBytes()[start + 1] == (byte)'T')
                    {
                        isSaved = false;
                    }
                    else if ((start == 0 && stream.ToBytes()[start] != saveChar)
                        || (start > 0 && stream.ToBytes()[start + 1] != saveChar))
                    {
                        isSaved = true;
                        byte[] bytes = stream.ToBytes();
                        byte[] newBytes = new byte[bytes.Length + 2];
                        newBytes[0] = newLineChar;
                        newBytes[1] = saveChar;
                        bytes.CopyTo(newBytes, 2);
                        stream.SetBytes(newBytes);
                    }
                }
                else if (isSaved && streamCount == layers.Count)
                {
                    //为最后一个图层的结束添加Q
                    isSaved = false;
                    byte[] bytes = stream.ToBytes();
                    byte[] newBytes = new byte[bytes.Length + 2];
                    bytes.CopyTo(newBytes, 0);
                    newBytes[newBytes.Length - 2] = newLineChar;
                    newBytes[newBytes.Length - 1] = restoreChar;
                    stream.SetBytes(newBytes);
                }
            }
        }
    }
}

/*
 * Holds the state for turning an HTML document, parsed into an XmlDocument, into paragraphs,
 * tables and lists of a body region, using stacks that track nested nodes, tables, row formats,
 * list styles and font colours as the walk goes deeper. The constructor builds the regexes and
 * empty stacks, and Dispose clears and drops them. The styled LoadFromHtml overload sets a
 * paragraph style and list style for the length of one load only. Linked stylesheets are read over
 * the network or from a file kept inside the base folder, and the properties lazily create the
 * current paragraph and the list style stack.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Text.RegularExpressions;
using System.Windows;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Resources;
using System.Xml.Schema;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Collections;
using System.Windows.Resources;

namespace WelriTec
{
    internal partial class HtmlXmlReader : XHtmlHelper, IDisposable
    {
        #region Resources namespaces
        private const string STRICT_SCHEMA = @"WelriTec.Resources.xhtml1-strict.xsd";
        private const string TRANSITIONAL_SCHEMA = @"WelriTec.Resources.xhtml1-transitional.xsd";
        private const string PICTURE_NOT_FOUND = @"WelriTec.Resources.picture_notfound.jpg";
        #endregion
        private const string emptyString = " ";
        private const float defaultListIndent = 35f;
        private const float defaultSpacing = 3f;
        private const float defaultBorderSpacing = 4.5f;
        /// <summary>
        /// CSS pixels are 1/96 inch and points 1/72 inch, so multiplying by this turns 20px into
        /// 15pt.
        /// </summary>
        private const float pixelToPoint = 0.75f;
        private const float defaultTabWidth = 36f;
        private const float defaultCellSpacing = 3f;
        private const float defaultBlockIndent = 36f;
        private readonly Regex linkMatchSearch;    
        private readonly Regex scriptMatchSearch;        
        private readonly Regex registerBookmarkSearch;
        internal XmlDocument xmlDoc;
        private Stack<NodeInfo> loop;
        private BodyRegionCollection bodyRegion;
        private Stack<BodyRegionCollection> bodyRegionStack;
        private List<Dictionary<string, string>> attributeStyleList;
        private string path;
        private Uri baseUri;
        private int tableCount;
        private bool isEndOfLoop;
        private Stack<ListStyle> listStyleStack;
        /// <summary>
        /// Fallback node that CurrentNode reads and writes only while the loop stack is empty.
        /// </summary>
        private NodeInfo curNode;
        private int currentListLevel;
        private Stack<Table> myTables;
        private   Stack<RowFormat> myRowFormats;
        private Paragraph currentParagraph;
        private Table currentTable;
        internal float currentIndent;
        private Stack<NodeInfo> ignoreList;

        Documents.HorizontalAlignment alignment;
        Documents.HorizontalAlignment divalignment;
        #region  
        bool isInParagraph;
        bool isLiParagraphFinished;
        bool isPFinished;
        bool isInTD;
        int textBoxLevel;
        private Stack<bool> renderAsParagraphStack;
        private NodeInfo currentLiNode;
        private bool isInHead;  
        private Stack<NodeInfo> preNodeStack;
        private Stack<bool> isBlockHasContentStack;
        private bool isChildBlockNode;
        private bool isBlockExistAfterSplit;
        private NodeInfo curSplitNode;
        private bool isNoTextContent;
        private Stack<NodeInfo> blockNodeForSplitStack;
        private Stack<bool> isBlockExistAfterSplitStack;
        public IParagraphStyle TextStyle;
        private ExpandObj expandObj;
        private bool isInAForDiv;
        private Documents.ListStyle listStyleForLevel;
        private CssStyleSheet cssStyles;
        private Stack<System.Drawing.Color> fontColorStack; 
        #endregion
        public HtmlXmlReader()
        {
            // linkMatchSearch splits text into the part before the next opening or closing a tag
            // and the rest; scriptMatchSearch takes a script body, stopping at its end tag or at
            // the next script start tag; registerBookmarkSearch matches an opening a tag in either
            // case.
            linkMatchSearch = new Regex(@"\s*(.*?)((?=<a\s|<A\s)|</a>)\s*(.*)");
            scriptMatchSearch = new Regex(@"\s*<script[^>]*>(.+?)((</script>)|(?=<script))(.*)");
            registerBookmarkSearch = new Regex(@"<(a|A)(.+?)>", RegexOptions.IgnoreCase);            
            loop = new Stack<NodeInfo>();
            bodyRegionStack = new Stack<BodyRegionCollection>();
            myTables = new Stack<Table>();
            currentListLevel = -1;
            curNode = new NodeInfo();
            ignoreList = new Stack<NodeInfo>();
            textBoxLevel = -1;
            renderAsParagraphStack = new Stack<bool>();
            preNodeStack = new Stack<NodeInfo>();
            isBlockHasContentStack = new Stack<bool>();
            blockNodeForSplitStack = new Stack<NodeInfo>();
            isBlockExistAfterSplitStack = new Stack<bool>();
            myRowFormats = new Stack<RowFormat>();
            cssStyles = new CssStyleSheet();
            fontColorStack = new Stack<System.Drawing.Color>();
        }

        /// <summary>
        /// Each stack and collection is cleared before being dropped so its elements are released
        /// with the reader; afterwards CurrentNode throws because loop is null, while
        /// ListStyleStack would build a fresh stack.
        /// </summary>
        public void Dispose()
        {
            xmlDoc = null;
            bodyRegion = null;
            currentParagraph = null;
            currentTable = null;
            path = null;
            baseUri = null;
            currentLiNode = null;
            TextStyle = null;
            expandObj = null;
            curNode = null;
            currentLiNode = null;
            curSplitNode = null;
            TextStyle = null;
            listStyleForLevel = null;
            if (loop != null)
            {
                loop.Clear();
                loop = null;
            }
            if (bodyRegionStack != null)
            {
                bodyRegionStack.Clear();
                bodyRegionStack = null;
            }
            if (myTables != null)
            {
                myTables.Clear();
                myTables = null;
            }
            if (attributeStyleList != null)
            {
                attributeStyleList.Clear();
                attributeStyleList = null;
            }
            if (listStyleStack != null)
            {
                listStyleStack.Clear();
                listStyleStack = null;
            }
            if (ignoreList != null)
            {
                ignoreList.Clear();
                ignoreList = null;
            }
            if (renderAsParagraphStack != null)
            {
                renderAsParagraphStack.Clear();
                renderAsParagraphStack = null;
            }
            if (preNodeStack != null)
            {
                preNodeStack.Clear();
                preNodeStack = null;
            }
            if (isBlockHasContentStack != null)
            {
                isBlockHasContentStack.Clear();
                isBlockHasContentStack = null;
            }
            if (blockNodeForSplitStack != null)
            {
                blockNodeForSplitStack.Clear();
                blockNodeForSplitStack = null;
            }
            if (isBlockExistAfterSplitStack != null)
            {
                isBlockExistAfterSplitStack.Clear();
                isBlockExistAfterSplitStack = null;
            }
            if (myRowFormats != null)
            {
                myRowFormats.Clear();
                myRowFormats = null;
            }
            if (cssStyles != null)
            {
                cssStyles.Clear();
                cssStyles = null;
            }
            if (fontColorStack != null)
            {
                fontColorStack.Clear();
                fontColorStack = null;
            }
        }

        /// <summary>
        /// A null style or list style leaves the field's current value in place for the inner load
        /// rather than clearing it.
        /// </summary>
        public void LoadFromHtml(IBody body, string html, int bodyType, int tableLevelCount, IParagraphStyle style,Documents.ListStyle listStyle)
        {
            if (style != null)
            {
                TextStyle = style;
            }
            if(listStyle!=null)
            {
                listStyleForLevel = listStyle;
            }
            this.LoadFromHtml(body, html, bodyType, tableLevelCount);
            // Both fields are reset after the load so a later call without a style does not
            // inherit this one.
            TextStyle = null;                      
            listStyleForLevel = null;
        }       
        private string ReadCssContent(XmlElement node)
        {
            string href = node.GetAttribute("");
            string charset = node.GetAttribute("");
            Uri uri = null;
            // An absolute, well-formed string is used as is; a relative one is resolved against
            // baseUri, and with no baseUri the uri stays null and the value is treated below as a
            // path under the base folder.
            if (Uri.IsWellFormedUriString(href, UriKind.Absolute))
            {
                uri = new Uri(href);
            }
            else if (baseUri != null)
            {
                uri = new Uri(baseUri, href);
            }
            if (uri != null && !uri.IsFile)
            {
                // Non-file URIs are downloaded and returned whole.
                using (WebClient client = new WebClient())
                {
                    using (Stream stream = client.OpenRead(uri))
                    {
                        // A non-empty charset picks the encoding by name, and Encoding.GetEncoding
                        // throws on a name it does not know; without one the reader detects the
                        // encoding from a byte order mark and otherwise reads UTF-8.
                        if (!string.IsNullOrEmpty(charset))
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(charset), true))
                            {
                                return reader.ReadToEnd();
                            }
                        }
                        using (StreamReader reader = new StreamReader(stream, true))
                        {
                            return reader.ReadToEnd();
                        }
                    }
                }
            }
            string filePath = null;
            // The Path property is the base folder, or the working directory when it is unset.
            string baseFolder = string.IsNullOrEmpty(Path) ? "." : Path;
            // When the value was resolved against a file baseUri, the folder of that base file
            // replaces Path as the allowed root.
            if (uri != null && baseUri != null && baseUri.IsFile)
            {
                baseFolder = System.IO.Path.GetDirectoryName(baseUri.LocalPath);
            }
            baseFolder = System.IO.Path.GetFullPath(baseFolder);
            // GetFullPath collapses ".." segments, so the folder check below sees where the path
            // really points.
            string fullPath = System.IO.Path.GetFullPath(uri != null
                ? uri.LocalPath
                : System.IO.Path.Combine(baseFolder, href));
            // For example, with base folder C:\site and value ../secret.css the full path is
            // C:\secret.css, which does not start with C:\site\ and is rejected.
            if (IsInsideFolder(fullPath, baseFolder) && File.Exists(fullPath))
            {
                filePath = fullPath;
            }
            // Paths outside the base folder and missing files both return null rather than
            // throwing.
            if (filePath == null)
            {
                return null;
            }
            using (Stream stream = File.OpenRead(filePath))
            {
                if (!string.IsNullOrEmpty(charset))
                {
                    using (StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(charset), true))
                    {
                        return reader.ReadToEnd();
                    }
                }
                using (StreamReader reader = new StreamReader(stream, true))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// The separator is appended before comparing so that C:\site2\a.css is not taken as inside
        /// C:\site; the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string fullPath, string folder)
        {
            string prefix = folder.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString())
                ? folder
                : folder + System.IO.Path.DirectorySeparatorChar;
            return fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase);
        }        

        #region  属性

        /// <summary>
        ///获取 或设置 html 存在的路径
        /// 读取外部的样式和图片需要根据这个路径
        /// </summary>
        protected string Path
        {
            get
            {
                return path;
            }
            set { path = value; }
        }

        /// <summary>
        /// XML 循环栈
        /// </summary>
        protected NodeInfo CurrentNode
        {
            // While nodes are on the loop stack the top one is the current node; otherwise the
            // fallback field is used, recreated if Dispose or a caller set it to null.
            get
            {
                if (loop.Count > 0)
                {
                    return loop.Peek();
                }
                if (curNode == null)
                {
                    curNode = new NodeInfo();
                }
                return curNode;
            }
            // With a non-empty stack the top entry is replaced, keeping the stack depth unchanged.
            set
            {
                if (loop.Count > 0)
                {
                    loop.Pop();
                    loop.Push(value);
                    return;
                }
                curNode = value;
            }
        }
        /// <summary>
        /// 获取当前段落
        /// </summary>
        protected Paragraph CurrentParagraph
        {
            // The paragraph is added to bodyRegion as soon as it is created, so merely reading
            // this property appends a paragraph; bodyRegion must already be set. Once the field is
            // set back to null, the next read starts a new paragraph.
            get
            {
                if (currentParagraph == null)
                {
                    currentParagraph = new Paragraph(bodyRegion.Document);
                    bodyRegion.Add(currentParagraph);
                    if (isInHead)
                        InitParagraphForHead();
                    if (isNoTextContent)
                        InitParagraphForNoText();
                    // The caller's style from LoadFromHtml is applied after the head and no-text
                    // setup.
                    if (TextStyle != null)
                        currentParagraph.ApplyStyle(TextStyle);
                }
                return currentParagraph;
            }
        }
        /// <summary>
        /// 有序列表
        /// </summary>
        private Stack<ListStyle> ListStyleStack
        {
            // Created on first use, so pushing works even after Dispose nulled the field.
            get
            {
                if (listStyleStack == null)
                {
                    listStyleStack = new Stack<ListStyle>();
                }
                return listStyleStack;
            }
        }
        /// <summary>
        ///有序列表
        /// </summary>
        private ListStyle CurrentListStyle
        {
            // Reads the field directly, so peeking never allocates a stack and returns null when
            // no list is open.
            get                
            {
                if (listStyleStack == null || listStyleStack.Count == 0)
                {
                    return null;
                }
                return listStyleStack.Peek();
            }
        }       
        #endregion       
    }
}

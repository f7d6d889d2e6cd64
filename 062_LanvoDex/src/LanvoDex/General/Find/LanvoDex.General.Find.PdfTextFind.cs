using System;
using System.Collections.Generic;
using LanvoDex.Graphics;
using System.Drawing;

namespace LanvoDex.General.Find
{
    /// <summary>
    /// Take some information about searched text and each text.
    /// </summary>
    public class PdfTextFind
    {
        #region Constructor
        internal PdfTextFind(string text)
        {
            _searchText = text;
        }
        internal PdfTextFind()
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the search text.
        /// </summary>
        public string SearchText
        {
            get { return _searchText; }
            internal set { _searchText = value; }
        }
        
        /// <summary>
        /// Gets the text matched.
        /// </summary>
        public string MatchText
        {
            get { return _matchValue;  }
            internal set { _matchValue = value; }
        }

        /// <summary>
        /// Gets the text surrounding the matched text.
        /// </summary>
        public string OuterText
        {
            get
            {
                return _outerText;
            }
            internal set
            {
                _outerText = value;
            }
        }

        /// <summary>
        /// Gets the line text in which this search text is.
        /// </summary>
        public string LineText
        {
            get
            {
                return _lineText;
            }
            internal set
            {
                _lineText = value;
            }
        }

        /// <summary>
        /// Gets the PDF page in which this text is searched.
        /// </summary>
        public PdfPageBase SearchPage
        {
            get
            {
                return _searchPage;
            }
            internal set
            {
                _searchPage = value;
            }
        }

        /// <summary>
        /// Gets the page index in document.
        /// </summary>
        public int SearchPageIndex
        {
            get
            {
                if (_searchResultIndex == -1)
                {
                    PdfDocumentBase doc = this.SearchPage.Document;
                    if (doc != null)
                    {
                        for (int i = 0; i < doc.Pages.Count; i++)
                        {
                            PdfPageBase page = doc.Pages[i];
                            if (this.SearchPage == page)
                            {
                                _searchResultIndex = i;
                                break;
                            }
                        }//end for
                    }
                }//end if

                return _searchResultIndex;
            }
        }

        /// <summary>
        /// Gets the position of located text
        /// </summary>
        public PointF Position
        {
            get
            {
                return this._positon;
            }
            internal set
            {
                _positon = value;
            }
        }

        /// <summary>
        /// Gets the size of located text 
        /// </summary>
        public SizeF Size
        {
            get
            {
                return this._size;
            }
            internal set
            {
                _size = value;
            }
        }

        /// <summary>
        /// Gets the bound rectangle of located text 
        /// </summary>
        public RectangleF Bounds
        {
            get
            {
                return this._rectangle;
            }
            internal set
            {
                _rectangle = value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Add highlight on the searched text,  default hightcolor is Yellow.
        /// </summary>
        public void ApplyHighLight()
        {
            ApplyHighLight(this._hightLightColer);
        }

        /// <summary>
        /// Add highlight on the searched text.
        /// </summary>
        /// <param name="highlightColor">HighlightColor.</param>
        public void ApplyHighLight(Color highlightColor)
        {
            if (_rectangle != RectangleF.Empty)
            {
                PdfCanvas canvas = this.SearchPage.Canvas;
                canvas.Save();
                canvas.SetTransparency(0.5f);
                PdfBrush brush = new PdfSolidBrush(new PdfRGBColor(highlightColor));
                canvas.DrawRectangle(brush, _rectangle);
                canvas.Restore();
            }
        }

        /// <summary>
        /// Replace the searched text with Newvalue.
        /// The background color is default.
        /// </summary>
        /// <param name="newvalue">New Value.</param>
        public void ApplyRecoverString(string newvalue)
        {
            ApplyRecoverString(newvalue, this._hightLightColer);
        }

        /// <summary>
        /// Replace the searched text with Newvalue.
        /// The textback color is different from background.
        /// </summary>
        /// <param name="newvalue">New Value.</param>
        /// <param name="backColor">The background color.</param>
        public void ApplyRecoverString(string newvalue,Color backColor)
        {
            if (_rectangle != RectangleF.Empty)
            {
                PdfCanvas canvas = this.SearchPage.Canvas;
                canvas.Save();
                PdfBrush backBrush = new PdfSolidBrush(new PdfRGBColor(backColor));
                canvas.DrawRectangle(backBrush, _rectangle);
                PdfBrush brush = new PdfSolidBrush(new PdfRGBColor(this._textback));
                LanvoDex.Graphics.PdfTrueTypeFont font = new LanvoDex.Graphics.PdfTrueTypeFont(this.font);
                canvas.DrawString(newvalue, font, brush, Position);
                canvas.Restore();

            }
        }

        #endregion


        #region Fields

        /// <summary>
        /// the text which is searched.
        /// </summary>
        string _searchText;
        /// <summary>
        /// the string actually matched.
        /// </summary>
        string _matchValue;
        /// <summary>
        /// text contain MatchText (outside).
        /// </summary>
        string _outerText;
        /// <summary>
        /// lineText in Page contain MatchText.
        /// </summary>
        string _lineText;
        /// <summary>
        /// Index of the searched page in the document, -1 until found.
        /// </summary>
        int _searchResultIndex = -1;
        /// <summary>
        /// The page which is searched.
        /// </summary>
        PdfPageBase _searchPage;
        /// <summary>
        /// Position of located text 
        /// </summary>
        PointF _positon;
        /// <summary>
        /// Size of located text 
        /// </summary>
        SizeF _size;
        /// <summary>
        /// Bound rectangle of located text
        /// </summary>
        RectangleF _rectangle;
        /// <summary>
        /// Default hightlight color
        /// </summary>
        Color _hightLightColer=Color.FromArgb(255, 255, 0);
        /// <summary>
        /// Default color which is used to draw text in ApplyRecoverString() method.
        /// </summary>
        Color _textback = Color.FromArgb(0, 0, 0);
        /// <summary>
        /// Font used to draw the replacement text.
        /// </summary>
        internal Font font;
        #endregion
    }

    /// <summary>
    /// Collection for PdfTextFind Class
    /// </summary>
    public class PdfTextFindCollection
    {
        #region Fields
        /// <summary>
        /// The collection for PdfTextFind object.
        /// </summary>
        List<PdfTextFind> _pdfTextFindCollection;

        #endregion

        #region Constructor
        public PdfTextFindCollection()
        {
            _pdfTextFindCollection = new List<PdfTextFind>();
        }

        public PdfTextFind[] Finds
        {
            get
            {
                if (_pdfTextFindCollection == null)
                {
                    _pdfTextFindCollection = new List<PdfTextFind>();
                }
                return _pdfTextFindCollection.ToArray();
            }
        }
        #endregion

        #region Methods
        //add find
        internal void Add(PdfTextFind find)
        {
            _pdfTextFindCollection.Add(find);
        }
        //add finds
        internal void AddRange(PdfTextFind[] finds)
        {
            _pdfTextFindCollection.AddRange(finds);
        }
        //Remove find
        internal void Remove(PdfTextFind find)
        {
            if (_pdfTextFindCollection.Contains(find))
            {
                _pdfTextFindCollection.Remove(find);
            }
        }
        //Clear all finds
        internal void Clear()
        {
            _pdfTextFindCollection.Clear();
        }

        #endregion
    }
}

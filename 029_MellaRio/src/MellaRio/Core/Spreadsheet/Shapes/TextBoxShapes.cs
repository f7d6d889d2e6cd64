// Written from their callers: the shapes that hold text (text box, oval; TextBoxShapeBase is the part the fill,
// VML and drawing writers read: text alignment, rotation, lock, inset mode, fill colour, the xfrm bounds and the
// body properties kept as read; the text with its fonts, RichText). The sheet's shape collection makes a text box for a rectangle/text object of an
// .xls file; the xlsx writer writes text boxes and ovals with TextBoxShapeWriter. Defaults as ECMA-376 gives them
// (fLocksText true, left/top aligned, horizontal text).
using System;
using System.Collections.Generic;
using System.Drawing;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public class TextBoxShapeBase : XlsShape, ITextBox
    {
        private CommentHAlignType m_hAlignment = CommentHAlignType.Left;
        private CommentVAlignType m_vAlignment = CommentVAlignType.Top;
        private TextRotationType m_textRotation = TextRotationType.LeftToRight;
        private bool m_isTextLocked = true;
        private Color m_fillColor = PresetColors.Transparent;
        private Rectangle m_coordinates2007 = new Rectangle(0, 1, 2076450, 1557338);
        private Dictionary<string, string> m_styleAttributes = new Dictionary<string, string>();
        private RichTextString m_richText;

        internal TextBoxShapeBase(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        [CLSCompliant(false)]
        internal TextBoxShapeBase(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
        }

        public CommentHAlignType HAlignment
        {
            get { return m_hAlignment; }
            set { m_hAlignment = value; }
        }

        public CommentVAlignType VAlignment
        {
            get { return m_vAlignment; }
            set { m_vAlignment = value; }
        }

        public TextRotationType TextRotation
        {
            get { return m_textRotation; }
            set { m_textRotation = value; }
        }

        public bool IsTextLocked
        {
            get { return m_isTextLocked; }
            set { m_isTextLocked = value; }
        }

        // The VML inset mode ("auto"/"custom") as read; null when not given.
        public string InsetMode { get; set; }

        // The fill colour; transparent when the shape has none of its own.
        public Color FillColor
        {
            get { return m_fillColor; }
            set { m_fillColor = value; }
        }

        // The shape's bounds as the drawing's a:xfrm gives them (offset and extent, EMU).
        public Rectangle Coordinates2007
        {
            get { return m_coordinates2007; }
            set { m_coordinates2007 = value; }
        }

        // The bodyPr attributes kept as read, written back as they were.
        public Dictionary<string, string> UnknownBodyProperties { get; set; }

        // Further VML style entries (name and value) kept as read, written back into the style attribute.
        internal Dictionary<string, string> acw
        {
            get { return m_styleAttributes; }
        }

        // The text of the shape with its fonts (made on first use).
        public IRichTextString RichText
        {
            get { return InnerRichText; }
        }

        internal RichTextString InnerRichText
        {
            get
            {
                if (m_richText == null)
                    m_richText = new RichTextString(AppImplementation, this);
                return m_richText;
            }
        }
    }

    public class XlsTextBoxShape : TextBoxShapeBase, ITextBoxLinkShape
    {
        internal XlsTextBoxShape(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        [CLSCompliant(false)]
        internal XlsTextBoxShape(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
        }

        // The cell the text is linked to, as a formula ("=A1"); null when the text is the box's own.
        public string FormulaLink { get; set; }

        // The a:fld id and type of the linked text field, kept as read (new ones are made when written).
        public string TextFieldId { get; set; }
        public string TextFieldType { get; set; }

        // The style references read with the box (TextBoxXmlParser), by element name, as XlsLineShape keeps its own.
        private Dictionary<string, FillFormat> m_styleProperties;

        internal new Dictionary<string, FillFormat> StyleProperties
        {
            get
            {
                if (m_styleProperties == null)
                    m_styleProperties = new Dictionary<string, FillFormat>();
                return m_styleProperties;
            }
            set { m_styleProperties = value; }
        }

        public bool HasStyleProperties
        {
            get
            {
                if (m_styleProperties != null && m_styleProperties.Count > 0)
                    return true;
                return false;
            }
        }
    }

    public class XlsOvalShape : XlsTextBoxShape
    {
        internal XlsOvalShape(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        [CLSCompliant(false)]
        internal XlsOvalShape(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
        }
    }
}

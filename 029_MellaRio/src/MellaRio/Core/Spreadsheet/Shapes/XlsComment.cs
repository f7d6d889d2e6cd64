// Written from its callers: the cell comment (note) shape. A text box that belongs to one cell (row and column
// 1-based), with its author and whether it is shown (MS-XLS 2.4.179 Note / NoteSh: row, col, fShow, idObj, stAuthor;
// ECMA-376 Part 1 18.7 comments: ref, authorId, text). The sheet's comment collection makes one per cell, the
// BIFF shape reader one per OBJ of type comment; the VML writer (CommentShapeRecord) and the comments part writer
// (WorksheetXmlWriter5.WriteComment) read it. ExcelCommentWrapper is the object the ExcelObjectFactory makes.
using System;
using System.Collections.Generic;

using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

namespace MellaRio.Core.Spreadsheet.Shapes
{
    public class XlsComment : TextBoxShapeBase, ICommentShape
    {
        private string m_author = string.Empty;
        // NoteSh.fShow: a note is hidden until shown.
        private bool m_isVisible;
        private int m_row;
        private int m_column;

        internal XlsComment(IApplicationContext application, object parent)
            : base(application, parent)
        {
            ShapeType = ExcelShapeType.Comment;
        }

        [CLSCompliant(false)]
        internal XlsComment(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
            ShapeType = ExcelShapeType.Comment;
        }

        public string Author
        {
            get { return m_author; }
            set { m_author = value; }
        }

        public bool IsVisible
        {
            get { return m_isVisible; }
            set { m_isVisible = value; }
        }

        public int Row
        {
            get { return m_row; }
            set { m_row = value; }
        }

        public int Column
        {
            get { return m_column; }
            set { m_column = value; }
        }

        // Takes the author, visibility, text box settings and text of another comment (run fonts mapped
        // through dicFontIndexes when given, as on a copy to another workbook); the cell stays this comment's.
        internal void CopyFrom(XlsComment source, Dictionary<int, int> dicFontIndexes)
        {
            if (source == null)
                throw new ArgumentNullException("source");

            m_author = source.Author;
            m_isVisible = source.IsVisible;
            AutoSize = source.AutoSize;
            HAlignment = source.HAlignment;
            VAlignment = source.VAlignment;
            TextRotation = source.TextRotation;
            IsTextLocked = source.IsTextLocked;
            FillColor = source.FillColor;

            RichTextString2 text = InnerRichText.TextObject;
            text.SetText(source.InnerRichText.Text);
            source.InnerRichText.TextObject.CopyRunsTo(text);
            if (dicFontIndexes == null)
                return;
            int font;
            for (int i = 0; i < text.GetRunCount(); i++)
            {
                if (dicFontIndexes.TryGetValue(text.GetRunFont(i), out font))
                    text.SetRunFont(i, font);
            }
        }
    }
}

namespace MellaRio
{
    using MellaRio.Core.Spreadsheet.Shapes;

    public class ExcelCommentWrapper : XlsComment
    {
        internal ExcelCommentWrapper(IApplicationContext application, object parent)
            : base(application, parent)
        {
        }

        [CLSCompliant(false)]
        internal ExcelCommentWrapper(IApplicationContext application, object parent, SpContainerRecord container, ExcelParseOptions options)
            : base(application, parent, container, options)
        {
        }
    }
}

/*
 * Holds a sheet's drawing shapes and builds each one from its parsed object type. CreateShape
 * builds the shape, registers it in the owning sheet's matching typed list or in the comments
 * collection, and returns it. Charts and unknown types are not registered. InitializeCollection
 * creates the comments collection for Worksheet owners, and it must have run before a comment
 * object is created.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal class SheetShapeCollection : CollectionBase2
{
    internal SheetShapeCollection(ExcelObjectFactory factory, object parent)
        : base((IApplicationContext)factory, parent)
    {
    }

    protected override void InitializeCollection()
    {
        // Base initialization runs before the m_sheet check. m_comments is assigned here only when
        // the owner is a Worksheet, and the otComment case below relies on it.
        base.InitializeCollection();
        if (m_sheet is Worksheet)
            m_comments = new CommentsCollection((ExcelObjectFactory)(object)ReservedHandle, this);
    }

    /// <summary>
    /// Returns null, and registers nothing, for any object type without a case. Line and MSO
    /// drawing types share the line class, and rectangle and text share the text box class.
    /// subRecords reaches only combo boxes and index only radio buttons.
    /// </summary>
    [CLSCompliant(false)]
    internal override XlsShape CreateShape(TObjType objType, SpContainerRecord container, ExcelParseOptions options, List<ObjSubRecord> subRecords, int index)
    {
        XlsShape shape = null;

        switch (objType)
        {
            case TObjType.otLine:
            case TObjType.otMSODrawing:
                XlsLineShape line = new XlsLineShape((IApplicationContext)(ExcelObjectFactory)(object)ReservedHandle, this, container, options);
                m_sheet.TypedLines.AddLine(line);
                shape = line;
                break;

            case TObjType.otRectangle:
            case TObjType.otText:
                XlsTextBoxShape textBox = new XlsTextBoxShape((IApplicationContext)(ExcelObjectFactory)(object)ReservedHandle, this, container, options);
                m_sheet.TypedTextBoxes.AddTextBox((ITextBoxShape)textBox);
                shape = textBox;
                break;

            // Charts are built but not added to any list on the sheet.
            case TObjType.otChart:
                shape = new MellaRio.Chart((ExcelObjectFactory)(object)ReservedHandle, this, container, options);
                break;

            // The cast with as means the insert depends on m_sheet.Pictures being an
            // XlsPicturesCollection.
            case TObjType.otPicture:
                shape = new ExcelPicture((ExcelObjectFactory)(object)ReservedHandle, this, container);
                (m_sheet.Pictures as XlsPicturesCollection).InsertPicture(shape as IPictureShape);
                break;

            case TObjType.otCheckBox:
                CommentShape checkBox = new CommentShape((IApplicationContext)(ExcelObjectFactory)(object)ReservedHandle, this, container, options);
                m_sheet.TypedCheckBoxes.AddCheckBox((ICheckBox)checkBox);
                shape = checkBox;
                break;

            case TObjType.otOptionBtn:
                MellaRio.RadioButton radioButton = new MellaRio.RadioButton((IApplicationContext)(ExcelObjectFactory)(object)ReservedHandle, this, container, options, index);
                m_sheet.TypedOptionButtons.AddRadioButton(radioButton);
                shape = radioButton;
                break;

            case TObjType.otComboBox:
                XlsComboBoxShape comboBox = new XlsComboBoxShape((IApplicationContext)(ExcelObjectFactory)(object)ReservedHandle, this, container, options, subRecords);
                m_sheet.TypedComboBoxes.AddComboBox((IComboBoxShape)comboBox);
                shape = comboBox;
                break;

            // Comments are built by the application host rather than constructed here, and are
            // added to m_comments rather than to a sheet list.
            case TObjType.otComment:
                shape = ((AppHost)AppImplementation).CreateXlsComment(this, container, options);
                m_comments.AddComment((ICommentShape)shape);
                break;
        }

        return shape;
    }
}

/*
 * Builds the shape objects for a sheet's drawing objects, choosing the class by object type. Each
 * new shape is also registered in the sheet's matching typed collection: text boxes, combo boxes,
 * pictures, check boxes, option buttons or comments. InitializeCollection sets up the comments
 * collection, but only for worksheets.
 */
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeCollection : ShapeDrawing
{
	internal ShapeCollection(SpreadsheetFactory application, object parent)
		: base((AppHost)application, parent)
	{
	}

	/// <summary>
	/// Initializes the collection.
	/// </summary>
	protected override void InitializeCollection()
	{
		// The base setup runs first, so that m_sheet can be checked after it.
		base.InitializeCollection();

		if (m_sheet is Worksheet)
		{
			// Only worksheets get a comments collection, which the comment case in CreateShape
			// adds to.
			commentsCollection = new CommentsCollection((SpreadsheetFactory)ReservedHandle, this);
		}
	}

	/// <summary>
	/// Creates shape by shape type.
	/// </summary>
	/// <param name="type">shape type.</param>
	/// <param name="record">MsoDrawing record.</param>
	/// <param name="options">Serialization options.</param>
	/// <param name="gsdRecords">SimpleDataRecords.</param>
	/// <returns>XlsShape instance.</returns>
	[System.CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType type, CommentOptions record, ExcelParseOptions options, List<ObjSubRecord> gsdRecords, int controlObjectIndex)
	{
		XlsShape shape = null;
		// Buttons, polygons, the reserved type and any type not listed here create no shape, so
		// the method returns null for them.
		switch (type)
		{
			case TObjType.otChart:
				shape = new Chart((SpreadsheetFactory)ReservedHandle, this, record, options);
				break;

			case TObjType.otText:
				XlsTextBoxShape textBox = new XlsTextBoxShape((SpreadsheetFactory)ReservedHandle, this, record, options);
				m_sheet.TypedTextBoxes.AddTextBox(textBox);
				shape = textBox;
				break;

			case TObjType.otButton:
				break;

			case TObjType.otComboBox:
				XlsComboBoxShape combo = new XlsComboBoxShape((SpreadsheetFactory)ReservedHandle, this, record, options, gsdRecords);
				m_sheet.TypedComboBoxes.AddComboBox(combo);
				shape = combo;
				break;

			// The pictures collection is cast to XlsPicturesCollection to reach its Add method.
			case TObjType.otPicture:
				shape = new ExcelPicture((SpreadsheetFactory)ReservedHandle, this, record);
				(m_sheet.Pictures as XlsPicturesCollection).Add(shape as IPictureShape);
				break;

			case TObjType.otPolygon:
				break;

			case TObjType.otReserved0:
				break;

			// Check boxes are built as TextBoxShape and then cast to ICheckBox to be registered.
			case TObjType.otCheckBox:
				TextBoxShape checkBox = new TextBoxShape((SpreadsheetFactory)ReservedHandle, this, record, options);
				m_sheet.TypedCheckBoxes.AddCheckBox((ICheckBox)checkBox);
				shape = checkBox;
				break;

			// Only option buttons receive controlObjectIndex.
			case TObjType.otOptionBtn:
				RadioButton optionBtn = new RadioButton((SpreadsheetFactory)ReservedHandle, this, record, options, controlObjectIndex);
				m_sheet.TypedOptionButtons.AddRadioButton(optionBtn);
				shape = optionBtn;
				break;

			case TObjType.otComment:
				// The comment shape comes from AppImplementation and relies on the comments
				// collection that InitializeCollection created.
				shape = AppImplementation.CreateCommentShape(this, record, options);
				this.commentsCollection.Add((ICommentShape)shape);
				break;
		}
		return shape;
	}
}

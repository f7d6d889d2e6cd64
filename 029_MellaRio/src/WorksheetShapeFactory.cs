/*
 * Builds the shape object for each drawing object read from a sheet, picking the class by object
 * type and, for most types, adding the new shape to the sheet's matching typed collection.
 * InitializeCollection creates a comments collection when the owning sheet is a Worksheet, and
 * CreateShape's comment case adds to that collection. Object types it does not handle yield null.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorksheetShapeFactory : ShapesCollectionBase
{
	internal WorksheetShapeFactory(NativeHandle handle, object parent)
		: base((ApplicationImplementation)handle, parent)
	{
	}
	protected override void InitializeCollection()
	{
		base.InitializeCollection();
		// The comments collection is assigned only when the sheet is a Worksheet; other sheet
		// kinds get none here.
		if (m_sheet is Worksheet)
			mComments = new CommentsCollection((NativeHandle)ReservedHandle, this);
	}

	[CLSCompliant(false)]
	internal override XlsShape CreateShape(TObjType objType,
											SpContainerRecord shapeRec, ExcelParseOptions options, List<ObjSubRecordBase> pivotViewShortData, int index)
	{
		XlsShape shape = null;

		// Apart from charts, each created shape is also added to the sheet's collection for its
		// kind before it is returned.
		switch (objType)
		{
			case TObjType.otChart:

				shape = new Chart((NativeHandle)ReservedHandle, this, shapeRec, options);

				break;

			case TObjType.otCheckBox:

				XlsCheckBoxShape checkObj = new XlsCheckBoxShape((ApplicationImplementation)ReservedHandle, this, shapeRec, options);
				m_sheet.TypedCheckBoxes.AddCheckBox(checkObj);
				shape = checkObj;


				break;

			case TObjType.otOptionBtn:

				// Only option buttons receive the index argument.
				RadioButton optionObj = new RadioButton((ApplicationImplementation)ReservedHandle, this, shapeRec,
																						   options, index);
				m_sheet.TypedOptionButtons.AddRadioButton(optionObj);
				shape = optionObj;
				break;

			case TObjType.otText:


				XlsTextBoxShape textBox = new XlsTextBoxShape((ApplicationImplementation)ReservedHandle, this, shapeRec, options);

				m_sheet.TypedTextBoxes.AddTextBox(textBox);
				shape = textBox;
				break;

			case TObjType.otComboBox:
				// Only combo boxes receive pivotViewShortData.
				XlsComboBoxShape comboObj = new XlsComboBoxShape((ApplicationImplementation)ReservedHandle, this, shapeRec,
																		  options, pivotViewShortData);
				m_sheet.TypedComboBoxes.AddComboBox(comboObj);
				shape = comboObj;
				break;
			case TObjType.otPicture:
				shape = new ExcelPicture((NativeHandle)ReservedHandle, this, shapeRec);
				(m_sheet.Pictures as XlsPicturesCollection).AddPicture(shape as IPictureShape);
				break;
			case TObjType.otComment:
				// Comments are created through the application object instead of being constructed
				// here.
				shape = AppImplementation.CreateComment(this, shapeRec, options);
				mComments.Add((ICommentShape)shape);
				break;

			// These types, and any type not listed in the switch, create no shape, so the caller
			// gets null.
			case TObjType.otButton:
			case TObjType.otPolygon:
			case TObjType.otReserved0:
				break;
		}

		return shape;
	}
}

/*
 * Writes the settings of worksheet drawing and form-control objects as child elements of a given
 * XML element. Each writer casts the incoming DrawingObject to one concrete type, reads its values
 * and adds children in a fixed order through AppendQualifiedElement with XmlPrefix. Text is set
 * through XmlHelper2, and numbers and enums are converted with EnumTextConverter2. Some children
 * are added with no text only when a flag is false, so their presence alone carries the value.
 * Several zero-based indexes are written one-based.
 */
using System;
using System.Text;
using System.Xml;

internal partial class SheetXmlWriter6
{
	/// <summary>
	/// A_1 must really be a FormulaRecord2, or the cast throws InvalidCastException. Children are
	/// written in this order: sheet index, row offset, column offset, format version, buffer
	/// capacity, the constant 15, optional formula text, first column, an optional flag, reference
	/// style, an optional column list and a trailing empty element.
	/// </summary>
	private void WriteColumnInfo(XmlElement A_0, DrawingObject A_1)
	{
		FormulaRecord2 formulaRecord = (FormulaRecord2)A_1;
		XmlElement xmlElement = null;
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(formulaRecord.GetSheetIndex()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(formulaRecord.GetRowOffset2()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(formulaRecord.GetColumnOffset2()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(formulaRecord.GetFormatVersion()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(formulaRecord.GetBufferCapacity()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(15));
		string formulaText = formulaRecord.GetFormulaText2();
		// When the formula text is null, no element is added, so every later child moves one place
		// earlier in the document.
		if (formulaText != null)
		{
			xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
			XmlHelper2.SetInnerText(xmlElement, formulaText);
		}
		// The stored index is zero-based and the written value is one-based, so 0 becomes "1".
		int num = formulaRecord.GetFirstColumnIndex() + 1;
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(num));
		// The empty element is added only when the record is not shared.
		if (!formulaRecord.IsShared())
		{
			AppendQualifiedElement(A_0, "", "", XmlPrefix);
		}
		// The reference style is always written, even when it is the default value.
		XmlHelper2.SetInnerText(AppendQualifiedElement(A_0, "", "", XmlPrefix), EnumTextConverter2.ToDisplayText(formulaRecord.GetReferenceStyle()));
		// The column list is written only when the style is not the default and at least one index
		// exists, so a null or empty list adds no element.
		if (formulaRecord.GetReferenceStyle() != default && formulaRecord.GetColumnIndexes() != null && formulaRecord.GetColumnIndexes().Count > 0)
		{
			// The first index seeds the builder so that commas fall only between entries. Each
			// index is cast to ushort and then increased by one, so [0, 4] becomes "1,5".
			StringBuilder stringBuilder = new StringBuilder(((ushort)formulaRecord.GetColumnIndexes()[0] + 1).ToString());
			for (int i = 1; i < formulaRecord.GetColumnIndexes().Count; i++)
			{
				stringBuilder.Append("," + ((ushort)formulaRecord.GetColumnIndexes()[i] + 1).ToString());
			}
			xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
			XmlHelper2.SetInnerText(xmlElement, stringBuilder.ToString());
		}
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, "");
	}

	/// <summary>
	/// Nothing is written when A_1 is null. Otherwise the alignment and then the kind are each
	/// added only when the value is not Unknown and the converter returns non-null text, so zero,
	/// one or two children can result.
	/// </summary>
	private void WriteTypedValue(XmlElement A_0, RangeSegmenter A_1)
	{
		if (A_1 == null)
		{
			return;
		}
		if (A_1.Alignment() != ItemKind.Unknown)
		{
			string text = EnumTextConverter2.ToText(A_1.Alignment());
			if (text != null)
			{
				XmlElement newChild = AppendQualifiedElement(A_0, "", "", XmlPrefix);
				XmlHelper2.SetInnerText(newChild, text);
			}
		}
		if (A_1.Kind() != ItemKind.Unknown)
		{
			string text2 = EnumTextConverter2.ToText(A_1.Kind());
			if (text2 != null)
			{
				XmlElement newChild = AppendQualifiedElement(A_0, "", "", XmlPrefix);
				XmlHelper2.SetInnerText(newChild, text2);
			}
		}
	}

	/// <summary>
	/// Each listed ShapeKind maps to a string and any other kind gives null, so callers can test
	/// for null to find an unhandled control kind.
	/// </summary>
	private string GetValueTypeName(DrawingObject A_0)
	{
		return A_0.Mode() switch
		{
			ShapeKind.Button => "", 
			ShapeKind.CheckBox => "", 
			ShapeKind.EditBox => "", 
			ShapeKind.Label => "", 
			ShapeKind.ScrollBar => "", 
			ShapeKind.Spinner => "", 
			ShapeKind.ListBox => "", 
			ShapeKind.GroupBox => "", 
			ShapeKind.OptionButton => "", 
			_ => null, 
		};
	}

	/// <summary>
	/// A_1 must be a ColumnRange2. Current, minimum, maximum, step, default value and the constant
	/// 15 are written in that fixed order.
	/// </summary>
	private void WriteMargins2(XmlElement A_0, DrawingObject A_1)
	{
		ColumnRange2 columnRange = (ColumnRange2)A_1;
		XmlElement xmlElement = null;
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(columnRange.Current()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(columnRange.Minimum()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(columnRange.Maximum()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(columnRange.Step()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(columnRange.DefaultValue()));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(15));
	}

	/// <summary>
	/// For four control kinds, one empty element is added when that kind's flag is false, and
	/// nothing is written otherwise. Every other kind writes nothing. The cast in each case relies
	/// on Mode() matching the object's real type.
	/// </summary>
	private void WriteRecordByKind(XmlElement A_0, DrawingObject A_1)
	{
		switch (A_1.Mode())
		{
		case ShapeKind.CheckBox:
		{
			VisibilityController visibilityController = (VisibilityController)A_1;
			if (!visibilityController.IsQueued())
			{
				AppendQualifiedElement(A_0, "", "", XmlPrefix);
			}
			break;
		}
		case ShapeKind.EditBox:
		{
			DataItem dataItem = (DataItem)A_1;
			if (!dataItem.GetLocked())
			{
				AppendQualifiedElement(A_0, "", "", XmlPrefix);
			}
			break;
		}
		case ShapeKind.GroupBox:
		{
			ChildCollector childCollector = (ChildCollector)A_1;
			if (!childCollector.Expanded())
			{
				AppendQualifiedElement(A_0, "", "", XmlPrefix);
			}
			break;
		}
		case ShapeKind.ScrollBar:
		{
			ColumnRange2 columnRange = (ColumnRange2)A_1;
			if (!columnRange.IsEnabled())
			{
				AppendQualifiedElement(A_0, "", "", XmlPrefix);
			}
			break;
		}
		}
	}

	/// <summary>
	/// A_1 must be a SharedString. Two constants come first, then the optional formula text, the
	/// index, an optional flag, the list items framed by two empty elements, and the default width.
	/// </summary>
	private void WriteStringList(XmlElement A_0, DrawingObject A_1)
	{
		SharedString sharedString = (SharedString)A_1;
		XmlElement xmlElement = null;
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(1));
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(15));
		string formulaText = sharedString.FormulaText();
		if (formulaText != null)
		{
			xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
			XmlHelper2.SetInnerText(xmlElement, formulaText);
		}
		// The index is made one-based and clamped at zero: -1 becomes 0, -5 becomes 0 and 2
		// becomes 3.
		int num2 = Math.Max(0, sharedString.Index3() + 1);
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(num2));
		if (!sharedString.IsHidden3())
		{
			AppendQualifiedElement(A_0, "", "", XmlPrefix);
		}
		// One element per list item is placed between two empty elements. When items is null, the
		// two empty elements are written next to each other.
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, "");
		if (sharedString.items != null)
		{
			int num = sharedString.items.Length;
			for (int i = 0; i < num; i++)
			{
				string value = sharedString.items[i];
				xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
				XmlHelper2.SetInnerText(xmlElement, value);
			}
		}
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, "");
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, EnumTextConverter2.ToInvariantString(sharedString.DefaultWidth()));
	}

	private void WriteViewState(XmlElement A_0, DrawingObject A_1)
	{
		VisibilityController visibilityController = (VisibilityController)A_1;
		// A default state writes nothing. Any other state adds exactly one element.
		if (visibilityController.GetState() == default)
		{
			return;
		}
		string text = "";
		if (visibilityController.GetState() == PriorityKind.Mixed)
		{
			text = "";
		}
		XmlElement xmlElement = null;
		xmlElement = AppendQualifiedElement(A_0, "", "", XmlPrefix);
		XmlHelper2.SetInnerText(xmlElement, text);
	}
}

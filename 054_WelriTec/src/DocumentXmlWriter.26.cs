using System;
using System.Text;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
	private string FormatTextWatermark(TextWatermark txtWatermark)
	{
		StringBuilder clientSizeInPx = new StringBuilder();
		clientSizeInPx.Append('"' );
		if(txtWatermark.ShapeWidthInPixels != -1)
		{
			// An explicit pixel width is divided by 20, so 2000 becomes 100.
			float clientWidth = txtWatermark.ShapeWidthInPixels / 20f;
			clientSizeInPx.Append(XmlConvert.ToString(clientWidth));
		}
		else
		{
			// With no explicit width (marked by -1), the width comes from ShapeSize scaled by a
			// fixed factor.
			clientSizeInPx.Append(XmlConvert.ToString(txtWatermark.ShapeSize.Width * 0.6934f));
		}
		
		clientSizeInPx.Append('"');
		clientSizeInPx.Append(ClipboardData.Space);
		if(txtWatermark.ShapeHeightInPixels != -1)
		{
			float clientHeight = txtWatermark.ShapeHeightInPixels / 20f;
			clientSizeInPx.Append(XmlConvert.ToString(clientHeight));
		}
		else
		{
			clientSizeInPx.Append(XmlConvert.ToString(txtWatermark.ShapeSize.Height * 0.67f));
		}
		clientSizeInPx.Append('"');
		clientSizeInPx.Append(ClipboardData.Space);
		// Diagonal layout adds one extra quote, so the string ends with two quotes instead of one.
		if(txtWatermark.Layout == WatermarkLayout.Diagonal)
		{
			clientSizeInPx.Append('"');
		}
		clientSizeInPx.Append('"');
		return clientSizeInPx.ToString();
	}

	private string FormatPictureWatermark(PictureWatermark picWatermark)
	{
		float scale;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(ClipboardData.Space);
		
		// Auto scaling fits the picture's larger side to the last section's client area as a
		// percentage. For example, a 300-high picture that is taller than wide, on a 600 client
		// height, gives 600/300*100 = 200 for both scales. Clearing ScalingAuto makes later calls
		// keep these stored scales.
		if(picWatermark.ScalingAuto)
		{
			if(picWatermark.WordPicture.Width < picWatermark.WordPicture.Height)
			{
				scale = this.msg.LastSection.PageSetup.ClientHeight/picWatermark.WordPicture.Height*100;
			}
			else
			{
				scale = this.msg.LastSection.PageSetup.ClientWidth/picWatermark.WordPicture.Width*100;
			}
			picWatermark.WordPicture.WidthScale = scale;
			picWatermark.WordPicture.HeightScale = scale;
			picWatermark.ScalingAuto = false;
		}
		
		float pictWidth;
		// Scaling of 0 or 100 keeps the raw size, and any other value multiplies by Scaling/100.
		if(picWatermark.Scaling == 0 || picWatermark.Scaling == 100)
		{
			pictWidth = picWatermark.WordPicture.Width;
		}
		else
		{
			pictWidth = picWatermark.WordPicture.Width*(picWatermark.Scaling/100);
		}
		// Spaces in the number's text are swapped for the Quote constant before a trailing Quote
		// is added.
		stringBuilder.Append(pictWidth.ToString().Replace(ClipboardData.Space, ClipboardData.Quote));
		stringBuilder.Append(ClipboardData.Quote);
		
		float pictHeight;
		if(picWatermark.Scaling == 0 || picWatermark.Scaling == 100)
		{
			pictHeight = picWatermark.WordPicture.Height;
		}
		else
		{
			pictHeight = picWatermark.WordPicture.Height*(picWatermark.Scaling/100);
		}
		stringBuilder.Append(pictHeight.ToString().Replace(ClipboardData.Space, ClipboardData.Quote));
		stringBuilder.Append(ClipboardData.Quote);
		return stringBuilder.ToString();
	}

	private void WriteField2(Field field)
	{
		// Fields for which IsExcludedFieldType returns false are only pushed here and produce no
		// output in this call.
		if(!IsExcludedFieldType(field.Type))
		{
			GetFieldStack().Push(field);
			return;
		}
		
		switch(field.Type)
		{
			case FieldType.FieldFileName:
				WriteParagraphItem(field);
				return;
			case FieldType.FieldNext:
				if(!field.ConvertedToText)
				{
					WriteFieldRun(field);
				}
				return;
			case FieldType.FieldIncludePicture:
				WriteParagraph(field);
				return;
			case FieldType.FieldAdvance:
			case FieldType.FieldAddressBlock:
				WriteSimpleField(field);
				return;
			case FieldType.FieldHyperlink:
				hasHyperlink = true;
				WriteFieldInstruction(field);
				return;
		}
		
		WriteFieldBegin(field);
		xmlWriter.WriteStartElement(ClipboardData.W, ClipboardData.InlineTag);
		WriteCharacterFormat3(field.CharacterFormat);
		if(!field.CharacterFormat.IsDeleteRevision)
		{
			xmlWriter.WriteStartElement(ClipboardData.W, ClipboardData.Text);
		}
		else
		{
			xmlWriter.WriteStartElement(ClipboardData.W, ClipboardData.delTextTag);
		}
		
		// Only the types listed here skip the xml:space preserve attribute.
		switch(field.Type)
		{
			case FieldType.FieldUnknown:
			case FieldType.FieldMacroButton:
			case FieldType.FieldPage:
			case FieldType.FieldIndex:
			case FieldType.FieldPageRef:
			case FieldType.FieldIndexEntry:
				break;
			default:
				xmlWriter.WriteAttributeString(ClipboardData.XmlSpace, ClipboardData.Xml, ClipboardData.X14Namespace, ClipboardData.Preserve);
				break;
		}
		
		// With no stored code, the instruction is assembled from the type name, the text-format
		// switch, the value and the formatting string.
		if(string.IsNullOrEmpty(field.Code))
		{
			string str = GetFieldTypeName(field.Type);
			xmlWriter.WriteString(str);
			string format = GetTextFormatSwitch(field.TextFormat);
			xmlWriter.WriteString(format);
			// A value that is exactly FieldEnd becomes SwitchQuote. A value with FieldEnd inside
			// it, but not at its start, is wrapped in SwitchQuote unless it already holds one or
			// the field is a formula or expression.
			if(field.Value == ClipboardData.FieldEnd)
			{
				field.m_fieldValue = SwitchQuote;
			}
			else if(field.Value != string.Empty
				&& field.Value.Contains(ClipboardData.FieldEnd)
				&& field.Value.Length > 1
				&& !field.Value.StartsWith(ClipboardData.FieldEnd)
				&& !field.Value.Contains(SwitchQuote)
				&& field.Type != FieldType.FieldFormula
				&& field.Type != FieldType.FieldExpression)
			{
				field.m_fieldValue = SwitchQuote + field.Value + SwitchQuote;
			}
			WriteFieldValue(field.Value);
			WriteFieldValue(field.m_formattingString);
		}
		else
		{
			xmlWriter.WriteString(CleanFieldText(field.Code));
		}
		// These close the text element and then the run element.
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	private void WriteFieldValue(string nestedField)
	{
		if(nestedField != null)
		{
			if(nestedField != string.Empty)
			{
				int num = nestedField.IndexOf('\u0001');

				if(num == -1)
				{
					xmlWriter.WriteString(nestedField);
				}
				else
				{
					xmlWriter.WriteString(nestedField.Substring(0,num));
				}
			}
		}
	}

	private string CleanFieldText(string str)
	{
		str = str.Replace('\u0001', ' ');
		str = str.Replace('\u000B', ' ');
		return str;
	}
}

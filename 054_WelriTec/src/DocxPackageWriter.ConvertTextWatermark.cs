using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	private string ConvertTextWatermark(TextWatermark A_0)
	{
		int num = 0;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(BookmarkStart.b("", num));
		if (A_0.ShapeWidthInPixels != -1)
		{
			float width = A_0.ShapeWidthInPixels / 20f;
			stringBuilder.Append(XmlConvert.ToString(width));
		}
		else
		{
			SizeF shapeSize2 = A_0.ShapeSize;
			stringBuilder.Append(XmlConvert.ToString(shapeSize2.Width * 0.6934f));
		}
		stringBuilder.Append(BookmarkStart.b("", num));
		if (A_0.ShapeHeightInPixels != -1)
		{
			float height = A_0.ShapeHeightInPixels / 20f;
			stringBuilder.Append(XmlConvert.ToString(height));
		}
		else
		{
			SizeF shapeSize = A_0.ShapeSize;
			stringBuilder.Append(XmlConvert.ToString(shapeSize.Height * 0.67f));
		}
		stringBuilder.Append(BookmarkStart.b("", num));
		if (A_0.Layout == WatermarkLayout.Diagonal)
		{
			stringBuilder.Append(BookmarkStart.b("", num));
		}
		stringBuilder.Append(BookmarkStart.b("", num));
		return stringBuilder.ToString();
	}

	private string ConvertPictureWatermark(PictureWatermark A_0)
	{
		int num4 = 4;
		StringBuilder stringBuilder = new StringBuilder();
		if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			stringBuilder.Append(BookmarkStart.b("", num4));
		}
		else
		{
			stringBuilder.Append(BookmarkStart.b("", num4));
			if (A_0.WordPicture.HorizontalAlignment == ShapeHorizontalAlignment.None)
			{
				stringBuilder.Append(BookmarkStart.b("", num4) + A_0.WordPicture.HorizontalPosition + BookmarkStart.b("", num4));
			}
			else
			{
				stringBuilder.Append(BookmarkStart.b("", num4));
				stringBuilder.Append(BookmarkStart.b("", num4) + FormatHorizontalAlignment(A_0.WordPicture.HorizontalAlignment));
			}
			if (A_0.WordPicture.VerticalAlignment == ShapeVerticalAlignment.None)
			{
				stringBuilder.Append(BookmarkStart.b("", num4) + A_0.WordPicture.VerticalPosition + BookmarkStart.b("", num4));
			}
			else
			{
				stringBuilder.Append(BookmarkStart.b("", num4));
				stringBuilder.Append(BookmarkStart.b("", num4) + FormatVerticalAlignment(A_0.WordPicture.VerticalAlignment));
			}
			stringBuilder.Append(BookmarkStart.b("", num4));
		}
		if (A_0.ScalingAuto)
		{
			float clientWidth = document.LastSection.PageSetup.ClientWidth;
			float scale = clientWidth / A_0.WordPicture.Width * 100f;
			if (A_0.WordPicture.Width < A_0.WordPicture.Height)
			{
				float clientHeight = document.LastSection.PageSetup.ClientHeight;
				scale = clientHeight / A_0.WordPicture.Height * 100f;
			}
			A_0.WordPicture.WidthScale = scale;
			A_0.WordPicture.HeightScale = scale;
			A_0.ScalingAuto = false;
		}
		float width;
		if (A_0.Scaling == 0f || A_0.Scaling == 100f)
		{
			width = A_0.WordPicture.Width;
		}
		else
		{
			width = A_0.WordPicture.Width * (A_0.Scaling / 100f);
		}
		stringBuilder.Append(width.ToString().Replace(BookmarkStart.b("", num4), BookmarkStart.b("", num4)));
		stringBuilder.Append(BookmarkStart.b("", num4));
		float height;
		if (A_0.Scaling == 0f || A_0.Scaling == 100f)
		{
			height = A_0.WordPicture.Height;
		}
		else
		{
			height = A_0.WordPicture.Height * (A_0.Scaling / 100f);
		}
		stringBuilder.Append(height.ToString().Replace(BookmarkStart.b("", num4), BookmarkStart.b("", num4)));
		if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			stringBuilder.Append(BookmarkStart.b("", num4));
		}
		else
		{
			stringBuilder.Append(BookmarkStart.b("", num4));
			stringBuilder.Append(BookmarkStart.b("", num4) + HorizontalOriginName(A_0.WordPicture.HorizontalOrigin));
			stringBuilder.Append(BookmarkStart.b("", num4) + VerticalOriginName(A_0.WordPicture.VerticalOrigin));
		}
		return stringBuilder.ToString();
	}

#if WELRITEC_DOCXPACKAGEWRITER_18_2_FIELD_COPY // WriteField2/WriteUntilSeparator stand built in .17.3
	private void WriteField2(Field A_0)
	{
		int num = 0;
		if (!IsExportableFieldType(A_0.Type))
		{
			FieldStack().Push(A_0);
			return;
		}
		FieldType fieldType = A_0.Type;
		switch (fieldType)
		{
		case FieldType.FieldAdvance:
		case FieldType.FieldAddressBlock:
			WriteAddressBlockField(A_0);
			return;
		case FieldType.FieldHyperlink:
			hasHyperlink = true;
			WriteField(A_0);
			return;
		case FieldType.FieldFileName:
			WriteFieldCode(A_0);
			return;
		case FieldType.FieldNext:
			if (!A_0.ConvertedToText)
			{
				WriteFieldResult(A_0);
			}
			return;
		case FieldType.FieldIncludePicture:
			WriteField3(A_0);
			return;
		}
		WriteFieldStart(A_0);
		writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		WriteCharacterProperties(A_0.CharacterFormat);
		if (A_0.CharacterFormat.IsDeleteRevision)
		{
			writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		}
		else
		{
			writer.aexu(BookmarkStart.b("", num), namespaceMap[BookmarkStart.b("", num)]);
		}
		if (A_0.Type != FieldType.FieldIndexEntry && A_0.Type != FieldType.FieldIndex && A_0.Type != FieldType.FieldUnknown && A_0.Type != FieldType.FieldPage && A_0.Type != FieldType.FieldPageRef && A_0.Type != FieldType.FieldMacroButton)
		{
			writer.aexs(BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num), BookmarkStart.b("", num));
		}
		if (string.IsNullOrEmpty(A_0.Code))
		{
			string text = GetFieldCode(A_0.Type);
			writer.aext(text);
			string text2 = GetTextFormatSwitch(A_0.TextFormat);
			writer.aext(text2);
			if (A_0.Value == BookmarkStart.b("", num))
			{
				A_0.m_fieldValue = Delimiter;
			}
			else if (A_0.Value != string.Empty && A_0.Value.Contains(BookmarkStart.b("", num)) && A_0.Value.Length > 1 && !A_0.Value.StartsWith(BookmarkStart.b("", num)) && !A_0.Value.Contains(Delimiter) && A_0.Type != FieldType.FieldFormula && A_0.Type != FieldType.FieldExpression)
			{
				A_0.m_fieldValue = Delimiter + A_0.Value + Delimiter;
			}
			WriteUntilSeparator(A_0.Value);
			WriteUntilSeparator(A_0.m_formattingString);
		}
		else
		{
			writer.aext(StripControlChars(A_0.Code));
		}
		writer.aexs();
		writer.aexs();
	}

	private string StripControlChars(string A_0)
	{
		A_0 = A_0.Replace('\u0001', ' ');
		A_0 = A_0.Replace('\v', ' ');
		return A_0;
	}

	private void WriteUntilSeparator(string A_0)
	{
		if (A_0 == null || A_0 == string.Empty)
		{
			return;
		}
		int num = A_0.IndexOf('\u0001');
		if (num != -1)
		{
			writer.aext(A_0.Substring(0, num));
		}
		else
		{
			writer.aext(A_0);
		}
	}
#endif
}

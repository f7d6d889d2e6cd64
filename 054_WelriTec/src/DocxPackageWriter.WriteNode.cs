using System.Collections.Generic;

internal partial class DocxPackageWriter: System.IDisposable
{
#if WELRITEC_DOCXPACKAGEWRITER33_GRADIENT_NODE // DrawingML gradient fill writer (flip, stops, lin, path/fillToRect, tileRect; twin DocumentFieldWriter.34 WriteTimingNode) over a node type declared nowhere, called by nothing
	private void WriteNode(DocumentNode node)
	{
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", 0), tagNames[WelriTec.BookmarkStart.b("", 1)]);
		if (node.GetToggleKind() != 0)
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 3), FormatToggleKind(node.GetToggleKind()));
		}

		if (node.IsFlagSet())
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 5));
		}
		else
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 4), WelriTec.BookmarkStart.b("", 6));
		}

		writer.WriteStartElement(WelriTec.BookmarkStart.b("", 7), tagNames[WelriTec.BookmarkStart.b("", 8)]);
		foreach (RunNode run in node.GetRuns())
		{
			WriteRun(run);
		}
		writer.WriteEndElement();

		if (node.GetInterval() != null)
		{
			writer.WriteStartElement(WelriTec.BookmarkStart.b("", 27), tagNames[WelriTec.BookmarkStart.b("", 28)]);
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 27), (node.GetInterval().GetMinutes() * 60000).ToString());

			if (node.GetInterval().IsEnabled())
			{
				writer.WriteAttribute(WelriTec.BookmarkStart.b("", 29), WelriTec.BookmarkStart.b("", 30));
			}
			else
			{
				writer.WriteAttribute(WelriTec.BookmarkStart.b("", 29), WelriTec.BookmarkStart.b("", 31));
			}
			writer.WriteEndElement();
		}

		if (node.GetAlignment() != null)
		{
			writer.WriteStartElement(WelriTec.BookmarkStart.b("", 9), tagNames[WelriTec.BookmarkStart.b("", 10)]);
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 9), FormatAlignmentKind(node.GetAlignment().GetKind()));
			writer.WriteStartElement(WelriTec.BookmarkStart.b("", 11), tagNames[WelriTec.BookmarkStart.b("", 12)]);

			if (node.GetAlignment().GetSecond() != 0)
			{
				writer.WriteAttribute(WelriTec.BookmarkStart.b("", 13), (node.GetAlignment().GetSecond() * 1000).ToString());
			}

			if (node.GetAlignment().GetFourth() != 0)
			{
				writer.WriteAttribute(WelriTec.BookmarkStart.b("", 17), (node.GetAlignment().GetFourth() * 1000).ToString());
			}

			if (node.GetAlignment().GetThird() != 0)
			{
				writer.WriteAttribute(WelriTec.BookmarkStart.b("", 15), (node.GetAlignment().GetThird() * 1000).ToString());
			}

			if (node.GetAlignment().GetFirst() != 0)
			{
				writer.WriteAttribute(WelriTec.BookmarkStart.b("", 14), (node.GetAlignment().GetFirst() * 1000).ToString());
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		writer.WriteStartElement(WelriTec.BookmarkStart.b("", 19), tagNames[WelriTec.BookmarkStart.b("", 20)]);

		if (node.GetMargins().GetSecond() != 0)
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 21), (node.GetMargins().GetSecond() * 1000).ToString());
		}

		if (node.GetMargins().GetFourth() != 0)
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 25), (node.GetMargins().GetFourth() * 1000).ToString());
		}

		if (node.GetMargins().GetThird() != 0)
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 23), (node.GetMargins().GetThird() * 1000).ToString());
		}

		if (node.GetMargins().GetFirst() != 0)
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 22), (node.GetMargins().GetFirst() * 1000).ToString());
		}

		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteRun(RunNode run)
	{
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", 33), tagNames[WelriTec.BookmarkStart.b("", 34)]);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", 33), (run.GetPosition() * 1000).ToString());
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", 35), tagNames[WelriTec.BookmarkStart.b("", 36)]);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", 35), FormatAlignmentKind(run.GetAlignmentKind()));

		if (run.GetExtent() != 255)
		{
			writer.WriteStartElement(WelriTec.BookmarkStart.b("", 37), tagNames[WelriTec.BookmarkStart.b("", 38)]);
			writer.WriteAttribute(WelriTec.BookmarkStart.b("", 37), (run.GetExtent() * 1000).ToString() + WelriTec.BookmarkStart.b("", 39));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private string FormatAlignmentKind(AlignmentKind2 kind)
	{
		switch (kind)
		{
			case AlignmentKind2.Right:
				return WelriTec.BookmarkStart.b("", 40);

			case AlignmentKind2.Center:
				return WelriTec.BookmarkStart.b("", 41);

			case AlignmentKind2.Decimal:
				return WelriTec.BookmarkStart.b("", 42);

			default:
				return WelriTec.BookmarkStart.b("", 43);
		}
	}

	private string FormatToggleKind(ToggleKind kind)
	{
		switch (kind)
		{
			case ToggleKind.Middle:
				return WelriTec.BookmarkStart.b("", 44);

			case ToggleKind.Bottom:
				return WelriTec.BookmarkStart.b("", 45);

			default:
				return WelriTec.BookmarkStart.b("", 46);
		}
	}
#endif

	private void WriteHyperlinkField(WelriTec.Fields.DocPicture picture)
	{
		WelriTec.Interface.IDocumentObject obj = picture;
		int count = 0; //how many siblings we have stepped back.

		while (count < 2)
		{
			obj = obj.PreviousSibling;
			if (obj == null)
				return;
			count++;
		}

		if (obj is WelriTec.Fields.Field)
		{
			WelriTec.Fields.Field field = obj as WelriTec.Fields.Field;
			if (field.Type == WelriTec.FieldType.FieldHyperlink)
			{
				writer.WriteStartElement(WelriTec.BookmarkStart.b("", 47), tagNames[WelriTec.BookmarkStart.b("", 48)]);
				writer.WriteAttribute(WelriTec.BookmarkStart.b("", 49), WelriTec.BookmarkStart.b("", 50), (string)null, tagNames[WelriTec.BookmarkStart.b("", 51)]);
				RegisterFieldValue(field);
				writer.WriteEndElement();
			}
		}
	}

	internal string ResolvePictureSource(WelriTec.Fields.DocPicture picture, bool isOleImage, WelriTec.Fields.DocOleObject oleObject)
	{
		string id = NextIdentifier();

		//Find the first owner
		WelriTec.Interface.IDocumentObject i;
		if (isOleImage)
		{
			i = ExportPicture(oleObject);
		}
		else
		{
			i = GetPictureContainer(picture);
		}

		MarkPictureKind(picture);

		if (i is WelriTec.HeaderFooter)
		{
			id = FindPictureKeyInHeaderFooter(i as WelriTec.HeaderFooter, picture);
		}
		else if (i.Owner is WelriTec.HeaderFooter)
		{
			WelriTec.HeaderFooter hf = i.Owner as WelriTec.HeaderFooter;
			id = FindPictureKeyInHeaderFooter(hf, picture);
		}
		else if (i is WelriTec.Section
			|| i is WelriTec.Fields.TextBox
			|| i is WelriTec.TableRow
			|| i is WelriTec.Documents.Paragraph
			|| i is WelriTec.Documents.SDTContent
			|| i is WelriTec.Documents.StructureDocumentTag)
		{
			id = FindOrAddPictureKey(GetBodyImages(), picture.ImageRecord);
		}
		else if (i is WelriTec.Fields.Footnote && (i as WelriTec.Fields.Footnote).FootnoteType== WelriTec.FootnoteType.Footnote)
		{
			id = FindOrAddPictureKey(GetFootnoteImages(), picture.ImageRecord);
		}
		else if( i is WelriTec.Fields.Footnote)
		{
			id = FindOrAddPictureKey(GetEndnoteImages(),picture.ImageRecord);
		}
		else if (i is WelriTec.Fields.Comment)
		{
			id = FindOrAddPictureKey(GetCommentImages(),picture.ImageRecord);
		}

		return id;
	}

	private string FindOrAddPictureKey(Dictionary<string, ImageData> pictures, ImageData image)
	{
		//是否存在相对应的value值
		if (pictures.ContainsValue(image))
		{
			//通过该方法获得相对应的key值
			foreach (string key in pictures.Keys)
			{
				//比较相对应的值
				if (image == pictures[key])
					return key;
			}
		}
		else
		{
			//获得id
			string id = NextIdentifier();
			pictures.Add(id, image);
			return id;
		}

		return string.Empty;
	}

	private void RegisterHeaderFooterPicture(string pictureKey, WelriTec.HeaderFooter headerFooter, ImageData image)
	{
		string iIndex = string.Empty;

		foreach (WelriTec.Documents.HeaderFooterType type in headerFooters.Keys)
		{
			Dictionary<string, WelriTec.HeaderFooter> list = headerFooters[type];
			foreach (string iDen in list.Keys)
			{
				if (list[iDen] == headerFooter)
				{
					iIndex = iDen;

					if (GetNestedParts().ContainsKey(iIndex))
					{
						Dictionary<string, ImageData> temp = GetNestedParts()[iIndex];
						temp.Add(pictureKey, image);
					}
					else
					{
						Dictionary<string, ImageData> temp = new Dictionary<string, ImageData>();
						temp.Add(pictureKey, image);
						GetNestedParts().Add(iIndex, temp);
					}
				}
			}
		}
	}

	private string FindPictureKeyInHeaderFooter(WelriTec.HeaderFooter headerFooter, WelriTec.Fields.DocPicture picture)
	{
		MarkPictureKind(picture);
		string id = string.Empty;
		string key = string.Empty;

		foreach (WelriTec.Documents.HeaderFooterType type in headerFooters.Keys)
		{
			Dictionary<string, WelriTec.HeaderFooter> list = headerFooters[type];
			foreach (string iDen in list.Keys)
			{
				if (list[iDen] == headerFooter)
				{
					key = iDen;

					//判断该headerfooter是不是已经存在
					//当HeaderFooter相同那么就不用生成该HeaderFooter的索引
					if (GetNestedParts().ContainsKey(key))
					{
						Dictionary<string, ImageData> temp = GetNestedParts()[key];
						id = FindOrAddPictureKey(temp, picture.ImageRecord);
					}
					else
					{
						Dictionary<string, ImageData> temp = new Dictionary<string, ImageData>();
						id = FindOrAddPictureKey(temp, picture.ImageRecord);
						GetNestedParts().Add(key, temp);
					}
				}
			}
		}

		return id;
	}

	private string FindHeaderFooterKey(WelriTec.HeaderFooter headerFooter)
	{
		foreach (WelriTec.Documents.HeaderFooterType type in headerFooters.Keys)
		{
			Dictionary<string, WelriTec.HeaderFooter> list = headerFooters[type];
			foreach (string iDen in list.Keys)
			{
				if (list[iDen] == headerFooter)
				{
					return iDen;
				}
			}
		}

		return null;
	}
}

using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Fields;
#pragma warning disable CS0465
#pragma warning disable CS1591
#pragma warning disable CS0649
#pragma warning disable CS0169

partial class DocxPackageWriter : IDisposable {
#if WELRITEC_DOCXPACKAGEWRITER342_GRADIENT_UNNAMED // the DrawingML gradient fill writer (stops, linear/path shade, tile rect, flip) over ContentNode2 (not reachable here), NumberingInfo and ShapeKind3.Shape/Circle, names no built file declares; called by no file
	private void ExportContent(ContentNode2 content) {
		writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
		if (content.ysm() != 0) {
			writer.aext(BookmarkStart.b("", 19), GetImageFormatName(content.ysm()));
		}
		writer.aext(BookmarkStart.b("", 19), content.ysk() ? BookmarkStart.b("", 19) : BookmarkStart.b("", 19));
		writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
		foreach (NumberingInfo item in content.ysl()) {
			ExportNumbering(item);
		}
		writer.aexs();
		if (content.ysn() != null) {
			writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
			writer.aext(BookmarkStart.b("", 19), (content.ysn().ysy() * 60000).ToString());
			string text = (content.ysn().ysz() ? BookmarkStart.b("", 19) : BookmarkStart.b("", 19));
			writer.aext(BookmarkStart.b("", 19), text);
			writer.aexs();
		}
		if (content.yso() != null) {
			writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
			writer.aext(BookmarkStart.b("", 19), GetShapeKindName(content.yso().ytf()));
			writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
			if (content.yso().yth() != 0) {
				writer.aext(BookmarkStart.b("", 19), (content.yso().yth() * 1000).ToString());
			}
			if (content.yso().ytj() != 0) {
				writer.aext(BookmarkStart.b("", 19), (content.yso().ytj() * 1000).ToString());
			}
			if (content.yso().yti() != 0) {
				writer.aext(BookmarkStart.b("", 19), (content.yso().yti() * 1000).ToString());
			}
			if (content.yso().ytg() != 0) {
				writer.aext(BookmarkStart.b("", 19), (content.yso().ytg() * 1000).ToString());
			}
			writer.aexs();
			writer.aexs();
		}
		writer.aexu(BookmarkStart.b("", 19), namespaceMap[BookmarkStart.b("", 19)]);
		if (content.ysp().ytp() != 0) {
			writer.aext(BookmarkStart.b("", 19), (content.ysp().ytp() * 1000).ToString());
		}
		if (content.ysp().ytr() != 0) {
			writer.aext(BookmarkStart.b("", 19), (content.ysp().ytr() * 1000).ToString());
		}
		if (content.ysp().ytq() != 0) {
			writer.aext(BookmarkStart.b("", 19), (content.ysp().ytq() * 1000).ToString());
		}
		if (content.ysp().yto() != 0) {
			writer.aext(BookmarkStart.b("", 19), (content.ysp().yto() * 1000).ToString());
		}
		writer.aexs();
		writer.aexs();
	}

	private void ExportNumbering(NumberingInfo item) {
		writer.aexu(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
		writer.aext(BookmarkStart.b("", 7), (item.yst() * 1000).ToString());
		item.ysv();
		writer.aexu(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
		writer.aext(BookmarkStart.b("", 7), ColorToString(item.ysv()));
		if (item.ysu() != byte.MaxValue) {
			writer.aexu(BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
			writer.aext(BookmarkStart.b("", 7), (item.ysu() * 1000).ToString() + BookmarkStart.b("", 7));
			writer.aexs();
		}
		writer.aexs();
		writer.aexs();
	}

	private string GetImageFormatName(FlipKind mode) {
		switch (mode) {
		case FlipKind.Horizontal:
			return BookmarkStart.b("", 19);
		case FlipKind.Vertical:
			return BookmarkStart.b("", 19);
		case FlipKind.Both:
			return BookmarkStart.b("", 19);
		default:
			return BookmarkStart.b("", 19);
		}
	}

	private string GetShapeKindName(ShapeKind3 kind) {
		switch (kind) {
		case ShapeKind3.Shape:
			return BookmarkStart.b("", 5);
		case ShapeKind3.Circle:
			return BookmarkStart.b("", 5);
		default:
			return BookmarkStart.b("", 5);
		}
	}
#endif

	private void ExportPictureFields(DocPicture picture) {
		IDocumentObject previousSibling = picture;
		for (int i = 0; i < 2; i++) {
			previousSibling = previousSibling.PreviousSibling;
			if (previousSibling == null) {
				return;
			}
		}
		Field field = previousSibling as Field;
		if (field == null) {
			return;
		}
		if (field.Type == FieldType.FieldHyperlink) {
			writer.aexu(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
			writer.aexs(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
			RegisterFieldValue(field);
			writer.aexs();
		}
	}

	internal string ResolveImageSource(DocPicture picture, bool isOleObject, DocOleObject oleObject) {
		string result = NextIdentifier();
		IDocumentObject container;
		if (isOleObject) {
			container = ExportPicture(oleObject);
		}
		else
		{
			container = GetPictureContainer(picture);
		}
		CheckPicture(picture);
		if (container is HeaderFooter) {
			return GetHeaderFooterImageKey(container as HeaderFooter, picture);
		}
		if (container.Owner != null && container.Owner is HeaderFooter) {
			HeaderFooter headerFooter = container.Owner as HeaderFooter;
			return GetHeaderFooterImageKey(headerFooter, picture);
		}
		if (container is Section || container is TextBox || container is TableRow || container is Paragraph || container is SDTContent || container is StructureDocumentTag) {
			result = GetOrAddImageKey(GetBodyImages(), picture.ImageRecord);
		}
		else if (container is Footnote) {
			if ((container as Footnote).FootnoteType != FootnoteType.Footnote) {
				result = GetOrAddImageKey(GetEndnoteImages(), picture.ImageRecord);
			}
			else
			{
				result = GetOrAddImageKey(GetFootnoteImages(), picture.ImageRecord);
			}
		}
		else if (container is Comment) {
			result = GetOrAddImageKey(GetCommentImages(), picture.ImageRecord);
		}
		return result;
	}

	private string GetOrAddImageKey(Dictionary<string, ImageReference> images, ImageReference image) {
		string result = string.Empty;
		if (!images.ContainsValue(image)) {
			result = NextIdentifier();
			images.Add(result, image);
			return result;
		}
		foreach (string key in images.Keys) {
			if (image == images[key]) {
				result = key;
				break;
			}
		}
		return result;
	}

	private void RegisterHeaderFooter(string key, HeaderFooter headerFooter, ImageReference image) {
		foreach (HeaderFooterType current in headerFootersByType.Keys) {
			Dictionary<string, HeaderFooter> dictionary = headerFootersByType[current];
			foreach (string partKey in dictionary.Keys) {
				if (dictionary[partKey] != headerFooter) {
					continue;
				}
				Dictionary<string, ImageReference> value = null;
				if (!PartEntryMap().ContainsKey(partKey)) {
					value = new Dictionary<string, ImageReference>();
					value.Add(key, image);
					PartEntryMap().Add(partKey, value);
				}
				else
				{
					value = PartEntryMap()[partKey];
					value.Add(key, image);
				}
			}
		}
	}

	private string GetHeaderFooterImageKey(HeaderFooter headerFooter, DocPicture picture) {
		CheckPicture(picture);
		string result = string.Empty;
		foreach (HeaderFooterType current in headerFootersByType.Keys) {
			Dictionary<string, HeaderFooter> dictionary = headerFootersByType[current];
			foreach (string partKey in dictionary.Keys) {
				if (dictionary[partKey] != headerFooter) {
					continue;
				}
				Dictionary<string, ImageReference> imageRecords;
				if (PartEntryMap().ContainsKey(partKey)) {
					imageRecords = PartEntryMap()[partKey];
					result = GetOrAddImageKey(imageRecords, picture.ImageRecord);
				}
				else
				{
					imageRecords = new Dictionary<string, ImageReference>();
					result = GetOrAddImageKey(imageRecords, picture.ImageRecord);
					PartEntryMap().Add(partKey, imageRecords);
				}
			}
		}
		return result;
	}

}

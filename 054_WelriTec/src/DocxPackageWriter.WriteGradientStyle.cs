/*
 * Writes a document's body and several formatting settings through the shared writer field,
 * looking up element names in namespaceMap. WriteSections wraps all sections in one "w:body"
 * aexu/aexs pair. Each section's regions are sent by type to the paragraph, structure tag or table
 * writers, and a last-section flag is passed on only to paragraphs. Permission start and end
 * markers share the aliasIndexes dictionary, so a start must be written before its matching end
 * for the end to appear. CheckPicture only sets flags, and the gradient and color methods turn
 * shading settings into writer calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	private void WriteGradientStyle(BackgroundGradient A_0)
	{
		int stringKey = 13;
		// Horizontal skips this switch and writes nothing here. DiagonalDown, FromCorner and
		// FromCenter share one call.
		if (A_0.ShadingStyle != GradientShadingStyle.Horizontal)
		{
			switch (A_0.ShadingStyle)
			{
			case GradientShadingStyle.Vertical:
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
				break;
			case GradientShadingStyle.DiagonalUp:
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
				break;
			case GradientShadingStyle.DiagonalDown:
			case GradientShadingStyle.FromCorner:
			case GradientShadingStyle.FromCenter:
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
				break;
			}
		}
		this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		// FromCorner takes precedence over ShadingVariant. A ShadingDown variant on any other
		// style writes nothing in this chain.
		if (A_0.ShadingStyle == GradientShadingStyle.FromCorner)
		{
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		else if (A_0.ShadingVariant == GradientShadingVariant.ShadingMiddle)
		{
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		else if (A_0.ShadingVariant == GradientShadingVariant.ShadingOut)
		{
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		else if (A_0.ShadingVariant == GradientShadingVariant.ShadingUp)
		{
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		if (A_0.ShadingStyle == GradientShadingStyle.FromCenter)
		{
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		else
		{
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
		}
		// Example: FromCorner with FocusLeft 1.0 and FocusTop 0.0 enters this block because
		// FocusLeft is not zero. It takes the FocusLeft branch, then the call at the end of the
		// block, and then the block below.
		if (A_0.ShadingStyle == GradientShadingStyle.FromCenter
			|| (A_0.ShadingStyle == GradientShadingStyle.FromCorner && (A_0.FocusLeft != 0.0 || A_0.FocusTop != 0.0)))
		{
			// FromCorner focus values are compared exactly with 1.0. With FocusLeft 0.5 and
			// FocusTop 0.5, none of the branches match, so only the call after them runs.
			if (A_0.ShadingStyle != GradientShadingStyle.FromCorner)
			{
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
			}
			else if (A_0.FocusLeft == 1.0 && A_0.FocusTop == 1.0)
			{
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
			}
			else if (A_0.FocusLeft == 1.0)
			{
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
			}
			else if (A_0.FocusTop == 1.0)
			{
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
			}
			// Every shading that enters this block reaches this call, with an empty value.
			this.writer.aext(BookmarkStart.b("", stringKey), "");
		}
		// The aexu call here is closed by the aexs call below, so the two calls in between fall
		// inside that pair. FromCenter reaches this block only with the ShadingDown variant.
		if (A_0.ShadingStyle == GradientShadingStyle.FromCorner
			|| (A_0.ShadingStyle == GradientShadingStyle.FromCenter && A_0.ShadingVariant == GradientShadingVariant.ShadingDown))
		{
			this.writer.aexu(BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)]);
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey));
			this.writer.aexs();
		}
	}

	private void WriteBackgroundColors(BackgroundGradient A_0)
	{
		int stringKey = 11;
		// System.Drawing Color equality also compares the stored name, so an ARGB white built with
		// FromArgb does not equal Color.White and is still written.
		if (A_0.Color2 != Color.White)
		{
			Color color = A_0.Color2;
			if (color.Name[0] == 'e')
			{
				Color color2 = A_0.Color2;
				// Example: a hypothetical Name "e00001a2" gives Substring(6) "a2", which parses to
				// 162, and Name[5] is '1', so the first branch is taken. int.Parse throws
				// FormatException if the tail is empty or not hex.
				int num = int.Parse(color2.Name.Substring(6), NumberStyles.HexNumber);
				Color color3 = A_0.Color2;
				if (color3.Name[5] == '1')
				{
					this.writer.aext(BookmarkStart.b("", stringKey), string.Concat(BookmarkStart.b("", stringKey), num, BookmarkStart.b("", stringKey)));
				}
				else
				{
					this.writer.aext(BookmarkStart.b("", stringKey), string.Concat(BookmarkStart.b("", stringKey), num, BookmarkStart.b("", stringKey)));
				}
			}
			else
			{
				// Any other name is written as the hex text returned by ColorToHex.
				this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey) + this.ColorToHex(A_0.Color2));
			}
		}
	}

	/// <summary>
	/// Only sets flags to true. Nothing in this code resets them, so one metafile or bitmap
	/// anywhere keeps its flag set.
	/// </summary>
	private void CheckPicture(DocPicture A_0)
	{
		if (A_0.IsMetaFile)
		{
			this.hasExtraParts = true;
		}
		else
		{
			this.hasBitmap = true;
		}
	}

	private void WriteSections()
	{
		// A document without sections throws before anything is written.
		if (this.document.Sections.Count == 0)
		{
			throw new Exception("Can not find 'section' element in word document");
		}
		this.writer.aexu("w:body", this.namespaceMap["w:body"]);
		// A manual enumerator loop that disposes the enumerator in the finally block, the same as
		// a foreach.
		IEnumerator enumerator = this.document.Sections.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Section section = (Section)enumerator.Current;
				this.WriteSection2(section);
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		this.writer.aexs();
	}

	private void WriteSection2(Section A_0)
	{
		bool isLastSection = false;
		if (A_0.NextSibling == null)
		{
			isLastSection = true;
		}
		// This changes the source document. A non-last section that is empty, or whose body ends
		// in a Table, gets a new paragraph appended before it is written.
		if (A_0.Body.ChildObjects.Count == 0 && !isLastSection)
		{
			A_0.AddParagraph();
		}
		if (A_0.Body.ChildObjects.LastItem is Table && !isLastSection)
		{
			A_0.AddParagraph();
		}
		this.WriteBodyRegions(A_0.Body.Items, isLastSection);
		if (isLastSection)
		{
			// Only the last section calls WriteSection, after its body has been written.
			this.WriteSection(A_0);
		}
	}

	internal void WriteBodyRegions(BodyRegionCollection A_0, bool A_1)
	{
		for (int i = 0; i < A_0.Count; i++)
		{
			this.WriteBodyRegion(A_0[i], A_1);
		}
	}

	/// <summary>
	/// A_1 is forwarded only to paragraphs. Structure tags and tables do not receive it, and any
	/// other object type is skipped silently.
	/// </summary>
	private void WriteBodyRegion(BodyRegion A_0, bool A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentException("element");
		}
		DocumentObjectType documentObjectType = A_0.DocumentObjectType;
		switch (documentObjectType)
		{
		case DocumentObjectType.Paragraph:
			this.WriteParagraph(A_0 as Paragraph, A_1);
			return;
		case DocumentObjectType.StructureDocumentTag:
			this.WriteStructureTag(A_0 as StructureDocumentTag);
			return;
		default:
			if (documentObjectType == DocumentObjectType.Table)
			{
				this.WriteTable(A_0 as Table);
				return;
			}
			return;
		}
	}

	private void WriteInlineStructureTag(StructureDocumentTagInline A_0)
	{
		// The content items go through WriteParagraphItems2, which adds its own "w:r" aexu/aexs
		// pair inside the one opened here.
		this.writer.aexu("w:r", this.namespaceMap["w:r"]);
		this.WriteSdtProperties(A_0.SDTProperties);
		if (A_0.BreakCharacterFormat != null)
		{
			this.writer.aexu("w:rPr", this.namespaceMap["w:rPr"]);
			this.WriteCharacterProperties(A_0.BreakCharacterFormat);
			this.writer.aexs();
		}
		this.WriteParagraphItems2(A_0.SDTContent.Items);
		this.writer.aexs();
	}

	internal void WritePermissionStart(PermissionStart A_0)
	{
		int stringKey = 8;
		string id = A_0.Id;
		// The id is mapped to a fresh number from NextListId. A repeated id overwrites the earlier
		// number, so a later WritePermissionEnd uses the newest one.
		int num = this.NextListId();
		if (this.aliasIndexes.ContainsKey(id))
		{
			this.aliasIndexes[id] = num;
		}
		else
		{
			this.aliasIndexes.Add(id, num);
		}
		this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)]);
		this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], num.ToString());
		// Negative column values mean no value is set, so nothing is written for them.
		if (A_0.ColumnFirst >= 0)
		{
			this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], A_0.ColumnFirst.ToString());
		}
		if (A_0.ColumnLast >= 0)
		{
			this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], A_0.ColumnLast.ToString());
		}
		// EditingGroup.None and DisplacedByCustomXml.None are omitted, as is a null or empty
		// Editor.
		if (A_0.EditorGroup != EditingGroup.None)
		{
			this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], this.EditingGroupName(A_0.EditorGroup));
		}
		if (A_0.DisplacedByCustomXml != DisplacedByCustomXml.None)
		{
			this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], this.DisplacedStateName(A_0.DisplacedByCustomXml));
		}
		if (!string.IsNullOrEmpty(A_0.Editor))
		{
			this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], A_0.Editor);
		}
		this.writer.aexs();
	}

	internal void WritePermissionEnd(PermissionEnd A_0)
	{
		int stringKey = 4;
		// An end whose id was never recorded by WritePermissionStart produces no output.
		if (this.aliasIndexes.ContainsKey(A_0.Id))
		{
			int num = this.aliasIndexes[A_0.Id];
			this.writer.aext(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)]);
			this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], num.ToString());
			if (A_0.DisplacedByCustomXml != DisplacedByCustomXml.None)
			{
				this.writer.aexs(BookmarkStart.b("", stringKey), BookmarkStart.b("", stringKey), this.namespaceMap[BookmarkStart.b("", stringKey)], this.DisplacedStateName(A_0.DisplacedByCustomXml));
			}
			this.writer.aexs();
		}
	}

	/// <summary>
	/// Any value not listed, including None, maps to an empty string.
	/// </summary>
	private string EditingGroupName(EditingGroup A_0)
	{
		switch (A_0)
		{
		case EditingGroup.Current:
			return "current";
		case EditingGroup.Administrators:
			return "administrators";
		case EditingGroup.Contributors:
			return "contributors";
		case EditingGroup.Editors:
			return "editors";
		case EditingGroup.Everyone:
			return "everyone";
		case EditingGroup.Owners:
			return "owners";
		}
		return "";
	}

	/// <summary>
	/// Prev maps to "end", Next maps to "next", and every other value maps to an empty string.
	/// </summary>
	private string DisplacedStateName(DisplacedByCustomXml A_0)
	{
		if (A_0 == DisplacedByCustomXml.Prev)
		{
			return "end";
		}
		if (A_0 != DisplacedByCustomXml.Next)
		{
			return "";
		}
		return "next";
	}

	/// <summary>
	/// Writes the whole collection inside one "w:r" aexu/aexs pair.
	/// </summary>
	private void WriteParagraphItems2(ParagraphItemCollection A_0)
	{
		this.writer.aexu("w:r", this.namespaceMap["w:r"]);
		this.WriteParagraphItems(A_0);
		this.writer.aexs();
	}
}

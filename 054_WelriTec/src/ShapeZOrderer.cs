/*
 * Collects a document's top-level shapes into main-body and header/footer lists and gives each
 * shape a temporary z-index by one of three schemes. RegisterShape has to run for every shape
 * before an Apply method is called. Each scheme sorts its list in place with ShapeZOrderComparer
 * and numbers the shapes in that order. The other fields hold the document, its stream, path,
 * format and shape tables.
 */
using System.Collections;
using System.IO;

using WelriTec;
using WelriTec.Fields.Shape;

internal class ShapeZOrderer
{
	private readonly ArrayList mainShapes = new ArrayList();

	private readonly ArrayList headerFooterShapes = new ArrayList();

	internal Document Document;

	internal Stream Stream;

	internal string FilePath;

	internal FileFormatInfo Format;

	internal CompoundStorage PendingHeaders = new CompoundStorage();

	internal CompoundStorage PendingShapes = new CompoundStorage();

	internal bool IsCompound;

	internal sprἛ InlineShapes = new sprἛ();

	internal sprἛ FloatingShapes = new sprἛ();

	internal sprἛ AnchoredShapes = new sprἛ();

	internal Hashtable ShapeIndex = new Hashtable();

	internal FieldTable FieldTable = new FieldTable();

	internal bool IsLegacy;

	internal bool IsSaved;

	internal spr᫄ ZOrderState;

	internal ShapeZOrderer(Document document, Stream stream, string filePath, FileFormatInfo format)
	{
		Document = document;
		Stream = stream;
		FilePath = filePath;
		Format = format;
	}

	internal FileFormat DocumentFormat()
	{
		return Format.ᜀ();
	}

	internal bool HasPendingShapes()
	{
		return PendingShapes.Count > 0;
	}

	/// <summary>
	/// Shapes that are not top-level are dropped here, so they never get a z-index from this class.
	/// </summary>
	internal void RegisterShape(ShapeBase shape, bool isHeaderFooter)
	{
		if (shape.IsTopLevel)
		{
			GetShapeList(isHeaderFooter).Add(shape);
		}
	}

	private ArrayList GetShapeList(bool isHeaderFooter)
	{
		if (isHeaderFooter)
		{
			return headerFooterShapes;
		}
		return mainShapes;
	}

	internal void ApplyZOrder()
	{
		AssignStackOrder(mainShapes);
		AssignStackOrder(headerFooterShapes);
	}

	/// <summary>
	/// Front shapes are numbered from 1 upward, then behind-text shapes count up from minus their
	/// number to -1; for sorted A front, B behind, C front, D behind this gives A=1, C=2, B=-2,
	/// D=-1. Inline shapes keep their value.
	/// </summary>
	private static void AssignStackOrder(ArrayList shapes)
	{
		if (shapes.Count == 0)
		{
			return;
		}
		shapes.Sort(new ShapeZOrderComparer());
		int zIndex = 1;
		int behindCount = 0;
		foreach (ShapeBase shape in shapes)
		{
			if (shape.IsInline)
			{
				continue;
			}
			if (shape.BehindText)
			{
				behindCount++;
			}
			else
			{
				shape.TempZIndex = zIndex++;
			}
		}
		zIndex = -behindCount;
		foreach (ShapeBase shape in shapes)
		{
			if (!shape.IsInline && shape.BehindText)
			{
				shape.TempZIndex = zIndex++;
			}
		}
	}

	internal void ApplyPseudoInlineZOrder()
	{
		AssignLayerOrder(mainShapes);
		AssignLayerOrder(headerFooterShapes);
	}

	/// <summary>
	/// Front and behind-text shapes get separate series that step by 1024 from a positive base and
	/// from its negative, so the first two front shapes get 251658240 and 251659264.
	/// </summary>
	private static void AssignLayerOrder(ArrayList shapes)
	{
		if (shapes.Count == 0)
		{
			return;
		}
		shapes.Sort(new ShapeZOrderComparer());
		int offset = 0;
		foreach (ShapeBase shape in shapes)
		{
			if (!shape.IsInline && !shape.BehindText)
			{
				shape.TempZIndex = 251658240 + offset;
				offset += 1024;
			}
		}
		offset = 0;
		foreach (ShapeBase shape in shapes)
		{
			if (!shape.IsInline && shape.BehindText)
			{
				shape.TempZIndex = -251658240 + offset;
				offset += 1024;
			}
		}
	}

	internal void ApplyBehindTextZOrder()
	{
		AssignFloatingOrder(mainShapes);
		AssignFloatingOrder(headerFooterShapes);
	}

	internal bool SupportsZOrder()
	{
		return false;
	}

	internal bool IsTemplate()
	{
		return DocumentFormat() == FileFormat.Docm || DocumentFormat() == FileFormat.Dotx || DocumentFormat() == FileFormat.Dotm;
	}

	/// <summary>
	/// Numbers every non-inline shape, behind text or not, and every pseudo-inline shape from 0 in
	/// one series.
	/// </summary>
	private static void AssignFloatingOrder(ArrayList shapes)
	{
		if (shapes.Count == 0)
		{
			return;
		}
		shapes.Sort(new ShapeZOrderComparer());
		int zIndex = 0;
		foreach (ShapeBase shape in shapes)
		{
			if (!shape.IsInline || shape.IsPseudoInline)
			{
				shape.TempZIndex = zIndex++;
			}
		}
	}
}

using System;
using System.Collections;
using System.IO;

using WelriTec;
using WelriTec.Fields.Shape;

internal partial class ShapeZOrderWriter
{
	internal ShapeZOrderWriter(Document doc, Stream stream, string path, FormatHandler options)
	{
		this.Document = doc;
		this.OutputStream = stream;
		this.FileName = path;
		this.Options = options;
	}

	internal Document Document;

	internal Stream OutputStream;

	internal string FileName;

	internal FormatHandler Options;

	internal IPackageItem Relations = new IPackageItem();

	internal IPackageItem PendingShapes = new IPackageItem();

	internal bool IsBodyOnly;

	internal bool HasHeaders;

	internal bool HasFootnotes;

	internal AttributeMap BodyFields = new AttributeMap();

	internal AttributeMap HeaderFields = new AttributeMap();

	internal AttributeMap FooterFields = new AttributeMap();

	internal IDictionaryView Context;

	internal Hashtable Bookmarks = new Hashtable();

#if SHAPEZORDERWRITER_RELATIONSHIPS_UNUSED // named by nothing
	internal ObjectList Relationships = new ObjectList();
#endif

	private readonly ArrayList primaryShapes = new ArrayList();

	private readonly ArrayList secondaryShapes = new ArrayList();

	internal FileFormat GetFileFormat()
	{
		return this.Options.Format;
	}

	internal bool HasPendingShapes()
	{
		return this.PendingShapes.Count > 0;
	}

	internal void AddShape(ShapeBase shape, bool primary)
	{
		if (shape.IsTopLevel)
		{
			this.GetShapeList(primary).Add(shape);
		}
	}

	private ArrayList GetShapeList(bool primary)
	{
		if (primary)
		{
			return this.primaryShapes;
		}
		return this.secondaryShapes;
	}

	internal void AssignZOrder()
	{
		ShapeZOrderWriter.AssignFloatingZOrder(this.primaryShapes);
		ShapeZOrderWriter.AssignFloatingZOrder(this.secondaryShapes);
	}

	/// <summary>
	/// Floating shapes before the first inline shape in sorted order get consecutive indices, with
	/// those behind text shifted below zero. With two shapes behind text and three in front, the
	/// indices run -2, -1, 0, 1, 2.
	/// </summary>
	private static void AssignFloatingZOrder(ArrayList shapes)
	{
		if (shapes.Count == 0)
		{
			return;
		}
		shapes.Sort(new ShapeZOrderComparer());
		int zIndex = 1;
		int behindCount = 0;
		foreach (object item in shapes)
		{
			ShapeBase shape = (ShapeBase)item;
			// Both loops stop at the first inline shape, so floating shapes sorted after it keep
			// their previous index.
			if (shape.IsInline)
			{
				break;
			}
			if (shape.BehindText)
			{
				behindCount++;
			}
		}
		zIndex = -behindCount;
		foreach (object item2 in shapes)
		{
			ShapeBase shape2 = (ShapeBase)item2;
			if (shape2.IsInline)
			{
				break;
			}
			shape2.TempZIndex = zIndex++;
		}
	}

	internal void ReorderAllShapes()
	{
		ShapeZOrderWriter.ReorderShapes(this.primaryShapes);
		ShapeZOrderWriter.ReorderShapes(this.secondaryShapes);
	}

	/// <summary>
	/// Floating shapes in front of text are numbered upward from 4026531840 and inline shapes
	/// upward from 268435456, each step 1024 apart. The uint sum cast to int makes the floating
	/// values negative.
	/// </summary>
	private static void ReorderShapes(ArrayList shapes)
	{
		if (shapes.Count == 0)
		{
			return;
		}
		shapes.Sort(new ShapeZOrderComparer());
		uint offset = 0U;
		foreach (object item in shapes)
		{
			ShapeBase shape = (ShapeBase)item;
			// The first loop stops at the first shape behind text, while the second covers only
			// the leading run of inline shapes.
			if (shape.BehindText)
			{
				break;
			}
			if (!shape.IsInline)
			{
				shape.TempZIndex = (int)(4026531840U + offset);
				offset += 1024U;
			}
		}
		offset = 0U;
		foreach (object item2 in shapes)
		{
			ShapeBase shape2 = (ShapeBase)item2;
			if (!shape2.IsInline)
			{
				break;
			}
			shape2.TempZIndex = (int)(268435456U + offset);
			offset += 1024U;
		}
	}

	internal void AssignListZOrder()
	{
		ShapeZOrderWriter.AssignInlineZOrder(this.primaryShapes);
		ShapeZOrderWriter.AssignInlineZOrder(this.secondaryShapes);
	}

	internal bool IsLegacyFormat()
	{
		return false;
	}

	internal bool IsMacroTemplate()
	{
		return this.GetFileFormat() == FileFormat.Docm || this.GetFileFormat() == FileFormat.Dotm || this.GetFileFormat() == FileFormat.Dotx;
	}

	/// <summary>
	/// Every inline or pseudo-inline shape gets an index from 0 in sorted order, with no stop at
	/// the first floating shape.
	/// </summary>
	private static void AssignInlineZOrder(ArrayList shapes)
	{
		if (shapes.Count == 0)
		{
			return;
		}
		shapes.Sort(new ShapeZOrderComparer());
		int zIndex = 0;
		foreach (object item in shapes)
		{
			ShapeBase shape = (ShapeBase)item;
			if (shape.IsInline || shape.IsPseudoInline)
			{
				shape.TempZIndex = zIndex++;
			}
		}
	}
}

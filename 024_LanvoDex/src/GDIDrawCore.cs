/*
 * Turns shape groups into drawable content. The group constructor builds text paths from triangle
 * shapes and blanks text that duplicates a nearby text of the same style. Format collects the
 * image shapes and mirrors those stored with a negative size. DrawVisitor walks a group,
 * rebuilding its top-level group tree on a stack and collecting images and paths under one shared
 * order counter. Both builders switch the SRGType fallback option on while they run and put the
 * previous value back afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class GDIDrawCore : TriangleShapeCoreSupportCore
{
	internal GDIDrawCore()
	{
	}

	/// <summary>
	/// True only when both styles match and the bounds count as neighbours under the second item's
	/// style.
	/// </summary>
	internal bool IsNeighboursText(TextPathCore first, TextPathCore second)
	{
		if (!SRGType.IsSameStyle(first.GetStyle(), second.GetStyle()))
		{
			return false;
		}
		return SRGType.IsNeighbour(first.GetBound(), second.GetBound(), second.GetStyle());
	}

	internal GDIDrawCore(ShapeCoreGroup shapeGroup)
	{
		// arrayList keeps the text items in shape order; arrayList2 pairs each bound with its item
		// for TextGroup.
		ArrayList arrayList = new ArrayList();
		TextGroup textGroup = new TextGroup();
		ArrayList arrayList2 = new ArrayList();
		// The previous fallback value is saved here and restored once every item has been handled.
		bool fallbackOption = SRGType.GetFallbackOption();
		SRGType.SetFallbackOption(true);
		ShapeCoreCollection shapeAry = shapeGroup;
		for (int i = 0; i < shapeAry.GetCount(); i++)
		{
			ShapeCoreAbstractive shape = shapeAry.GetShape(i);
			TriangleShapeCore triangleShapeCore = shape as TriangleShapeCore;
			// Shapes that are not triangles, or that have zero width, produce no text item.
			if (triangleShapeCore == null || !HasWidth(triangleShapeCore))
			{
				continue;
			}
			TextPathCore item = new TextPathCore(triangleShapeCore);
			RectangleF bound = item.GetBound();
			arrayList2.Add(new TextGroup.GroupInfo(RectangleF.FromLTRB(bound.Left, bound.Top, bound.Right, bound.Bottom), item));
			arrayList.Add(item);
		}
		textGroup.SetGroups(arrayList2);
		foreach (TextPathCore item2 in arrayList)
		{
			// Items with empty text are never added to Objects, including items blanked earlier in
			// this loop.
			if (item2.GetText().Length == 0)
			{
				continue;
			}
			if (item2.GetText().Trim(' ').Length > 0)
			{
				ArrayList arrayList3 = new ArrayList();
				RectangleF bound2 = item2.GetBound();
				// The result can include item2 itself, which is skipped below, so only a count
				// above one means there are other candidates.
				textGroup.CreateNewGroups(RectangleF.FromLTRB(bound2.Left, bound2.Top, bound2.Right, bound2.Bottom), arrayList3);
				if (arrayList3.Count > 1)
				{
					foreach (TextPathCore item3 in arrayList3)
					{
						if (item2 == item3)
						{
							continue;
						}
						// A neighbour is blanked when its trimmed text is not blank and occurs
						// inside this item's trimmed text. Otherwise this item is blanked when its
						// trimmed text occurs inside the neighbour's.
						if (!IsNeighboursText(item2, item3))
						{
							continue;
						}
						if (item3.GetText().Trim(' ').Length > 0 && item2.GetText().Trim(' ').IndexOf(item3.GetText().Trim(' ')) != -1)
						{
							// True when the neighbour comes earlier in shape order and still had
							// text, so it was already added to Objects and must also be removed
							// from there.
							bool processed = item3.GetText().Length > 0 && arrayList.IndexOf(item3) < arrayList.IndexOf(item2);
							item3.ClearText();
							if (processed)
							{
								Objects.Remove(item3);
							}
						}
						else if (item3.GetText().Trim(' ').IndexOf(item2.GetText().Trim(' ')) != -1)
						{
							// This item's text is covered by the neighbour's, so it is blanked and
							// no further neighbours are checked.
							item2.ClearText();
							break;
						}
					}
				}
			}
			Objects.Add(item2, true);
			// Only items blanked above fail this test; text made only of spaces is kept.
			if (item2.GetText() == "")
			{
				Objects.Remove(item2);
			}
		}
		SRGType.SetFallbackOption(fallbackOption);
	}

	/// <summary>
	/// Runs a DrawVisitor over the group; callers then read its GetDrawing and GetDrawingList
	/// results.
	/// </summary>
	internal static DrawVisitor CreateVisitor(ShapeCoreGroup shapeGroup)
	{
		DrawVisitor visitor = new DrawVisitor();
		((ShapeCoreAbstractive)shapeGroup).Accept(visitor);
		return visitor;
	}

	internal static GDIDrawCore Format(ShapeCoreGroup shapeGroup)
	{
		GDIDrawCore gDIDrawCore = new GDIDrawCore();
		bool fallbackOption = SRGType.GetFallbackOption();
		SRGType.SetFallbackOption(true);
		try
		{
		ShapeCoreCollection shapeAry = shapeGroup;
		// When the first shape is a group, only that group's children are scanned and the other
		// top-level shapes are ignored.
		if (shapeAry.GetCount() > 0 && shapeAry.GetShape(0) is GroupShapeCore)
		{
			shapeAry = shapeAry.GetShape(0) as ShapeCoreCollection;
		}
		for (int i = 0; i < shapeAry.GetCount(); i++)
		{
			ImageShapeCore imageShape = shapeAry.GetShape(i) as ImageShapeCore;
			if (imageShape == null)
			{
				continue;
			}
			RectangleF bounds = imageShape.GetBounds();
			// Empty bounds send the image through FlipImage, which returns it unchanged unless a
			// size component is negative.
			if (bounds.IsEmpty)
			{
				imageShape = FlipImage(imageShape);
			}
			gDIDrawCore.Append(new DistortableImageCore(imageShape));
		}
		}
		finally
		{
			SRGType.SetFallbackOption(fallbackOption);
		}
		return gDIDrawCore;
	}

	/// <summary>
	/// Maps the image type to a GDI+ save format; any type not listed falls back to PNG.
	/// </summary>
	private static ImageFormat GetImageFormat(LanvoDex.General.Paper.Word.Base.ImageTypeCore imageType)
	{
		switch (imageType)
		{
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Emf:
				return ImageFormat.Emf;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Wmf:
				return ImageFormat.Wmf;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Jpeg:
				return ImageFormat.Jpeg;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Png:
				return ImageFormat.Png;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Bmp:
				return ImageFormat.Bmp;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Gif:
				return ImageFormat.Gif;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Tiff:
				return ImageFormat.Tiff;
			default:
				return ImageFormat.Png;
		}
	}

	/// <summary>
	/// Same mapping for file formats; any value not listed also falls back to PNG.
	/// </summary>
	private static ImageFormat GetImageFormat(LanvoDex.General.Paper.Base.FileFormat fileFormat)
	{
		switch (fileFormat)
		{
			case LanvoDex.General.Paper.Base.FileFormat.Emf:
				return ImageFormat.Emf;
			case LanvoDex.General.Paper.Base.FileFormat.Wmf:
				return ImageFormat.Wmf;
			case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
				return ImageFormat.Jpeg;
			case LanvoDex.General.Paper.Base.FileFormat.Png:
				return ImageFormat.Png;
			case LanvoDex.General.Paper.Base.FileFormat.Bmp:
				return ImageFormat.Bmp;
			case LanvoDex.General.Paper.Base.FileFormat.Tiff:
				return ImageFormat.Tiff;
			case LanvoDex.General.Paper.Base.FileFormat.Gif:
				return ImageFormat.Gif;
			default:
				return ImageFormat.Png;
		}
	}

	private static ImageShapeCore FlipImage(ImageShapeCore imageShape)
	{
		SizeF size = imageShape.GetSize();
		bool widthNegative = size.Width < 0f;
		bool heightNegative = size.Height < 0f;
		// A negative width mirrors horizontally, a negative height vertically, and both together
		// equal a 180° turn. For example, size (-40, 20) gives RotateNoneFlipX and a new size of
		// (40, 20).
		RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
		if (widthNegative && heightNegative)
		{
			rotateFlipType = RotateFlipType.Rotate180FlipNone;
		}
		else if (heightNegative)
		{
			rotateFlipType = RotateFlipType.Rotate180FlipX;
		}
		else if (widthNegative)
		{
			rotateFlipType = RotateFlipType.RotateNoneFlipX;
		}
		if (rotateFlipType == RotateFlipType.RotateNoneFlipNone)
		{
			return imageShape;
		}
		// The bytes are decoded, flipped and re-encoded in the image's own format into a new shape
		// at the same location; the original shape is left as it was.
		using (Image image = Image.FromStream(new MemoryStream(imageShape.GetImageData())))
		{
			image.RotateFlip(rotateFlipType);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				image.Save(memoryStream, GetImageFormat(imageShape.GetImageType()));
				return new ImageShapeCore(imageShape.GetLocation(), new SizeF(Math.Abs(size.Width), Math.Abs(size.Height)), memoryStream.ToArray());
			}
		}
	}

	internal void AppendAll(GDIDrawCore other)
	{
		// Copies every item of every layer of other, in layer order and then item order.
		for (int i = 0; i < other.GetLayerCount(); i++)
		{
			for (int j = 0; j < other.GetLayer(i).GetCount(); j++)
			{
				Append(other.GetLayer(i).GetItem(j));
			}
		}
	}

	private bool HasWidth(TriangleShapeCore triangleShape)
	{
		return triangleShape.GetSize().Width != 0f;
	}

	internal partial class DrawVisitor : ShapeVisitor
	{
		/// <summary>
		/// Walks a shape group. The stack's bottom entry is a fresh root group; groups and paths
		/// are attached only when they sit directly under that root.
		/// </summary>
		public DrawVisitor()
		{
			drawing = new GDIDrawCore();
			drawingList = new DrawingList();
			groupStack = new Stack();
		}

		public override void Enter(ShapeCoreGroup shapeGroup)
		{
			GroupShapeCore groupShape = new GroupShapeCore();
			// The root gets an identity transform, so attached children keep their own
			// coordinates.
			groupShape.SetTransform(new MatrixCore(1f, 0f, 0f, 1f, 0f, 0f));
			groupStack.Push(groupShape);
		}

		public override void Leave(ShapeCoreGroup shapeGroup)
		{
			drawingList.Add(groupStack.Pop() as GroupShapeCore);
		}

		public override void Enter(GroupShapeCore groupShape)
		{
			// A stack depth of one means the top is the root, so only top-level groups join it;
			// nested groups are still pushed so their Leave calls pop in step.
			if (groupStack.Count == 1)
			{
				((GroupShapeCore)groupStack.Peek()).AddChild(groupShape);
			}
			groupStack.Push(groupShape);
		}

		public override void Leave(GroupShapeCore groupShape)
		{
			groupStack.Pop();
		}

		public override void Visit(ImageShapeCore imageShape)
		{
			// Images and paths share the pre-incremented index, so their numbers record one
			// combined visiting order.
			GetDrawing().Append(new DistortableImageCore(imageShape, ++index));
		}

		public override void Visit(PathShapeCore pathShape)
		{
			if (groupStack.Count == 1)
			{
				((GroupShapeCore)groupStack.Peek()).AddChild(pathShape);
			}
			// Every path is listed whatever its depth, even when it was not attached to the root
			// above.
			GetDrawingList().Add(pathShape, ++index);
		}

		public GDIDrawCore GetDrawing()
		{
			return drawing;
		}

		public DrawingList GetDrawingList()
		{
			return drawingList;
		}
	}
}

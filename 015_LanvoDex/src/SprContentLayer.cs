/*
 * Builds layout layers of text and image blocks from the top-level children of an SprDocument. The
 * document constructor wraps each paragraph with nonzero width as a TextFragment and indexes the
 * fragments by their bounds. It then empties overlapping same-font fragments whose trimmed text is
 * contained in a neighbour's, registering fragments with SprElementTracker and discarding emptied
 * ones. ExtractImages turns image children, or those of a leading group, into image blocks and
 * unflips images stored with negative sizes. ContentCollector is a visitor that Collect runs over
 * a document; it gathers images into a layer and text objects into a table, numbered by one shared
 * counter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal class SprContentLayer : SprLayoutBlock
{
	/// <summary>
	/// Starts true in both constructors and is changed only through Active.
	/// </summary>
	private bool active;

	internal SprContentLayer()
	{
		active = true;
	}

	internal override RectangleF Bounds
	{
		get
		{
			return base.Bounds;
		}
		set
		{
			base.Bounds = value;
		}
	}

	internal bool Active
	{
		get
		{
			return active;
		}
		set
		{
			active = value;
		}
	}

	/// <summary>
	/// The font comparison runs first, so overlap is never tested for fragments whose fonts differ;
	/// the overlap test receives only the second fragment's font.
	/// </summary>
	internal bool IsOverlappingDuplicate(TextFragment first, TextFragment second)
	{
		if (!SprLayoutHelper.FontsMatch(first.GetFont(), second.GetFont()))
		{
			return false;
		}
		return SprLayoutHelper.BoundsOverlap(first.GetBounds(), second.GetBounds(), second.GetFont());
	}

	/// <summary>
	/// Reads the first child range as three composites. For example, horizontal points
	/// (10,0),(60,0) give width 50, vertical points (0,80),(0,20) give height 60, and a corner
	/// second point of (10,20) yields the rectangle (10,20,50,60).
	/// </summary>
	private RectangleF GetFrameBounds(SprRange range)
	{
		if (range.GetCount() <= 0)
		{
			return RectangleF.Empty;
		}

		SprRange start = range.GetChild(0) as SprRange;
		// Fewer than three children cannot supply the width, height and corner composites.
		if (start.GetCount() < 3)
		{
			return RectangleF.Empty;
		}

		ArrayList horizontal = (start.GetChild(0) as SprComposite).GetPoints();
		float width = ((PointF)horizontal[1]).X - ((PointF)horizontal[0]).X;

		ArrayList vertical = (start.GetChild(1) as SprComposite).GetPoints();
		float height = ((PointF)vertical[0]).Y - ((PointF)vertical[1]).Y;

		ArrayList corner = (start.GetChild(2) as SprComposite).GetPoints();
		float x = ((PointF)corner[1]).X;
		float y = ((PointF)corner[1]).Y;

		// Only a rectangle with both sides zero is treated as empty; one zero side still returns a
		// rectangle.
		if (width == 0f && height == 0f)
		{
			return RectangleF.Empty;
		}

		return new RectangleF(x, y, width, height);
	}

	internal SprContentLayer(SprDocument document)
	{
		active = true;
		ArrayList fragments = new ArrayList();
		SprSpatialIndex index = new SprSpatialIndex();
		ArrayList entries = new ArrayList();
		// The current mode is saved so that it can be restored after all fragments are processed.
		bool previousMode = SprLayoutHelper.GetPreciseMode();
		SprLayoutHelper.SetPreciseMode(true);
		SprRange range = document;
		for (int i = 0; i < range.GetCount(); i++)
		{
			SprNode node = range.GetChild(i);
			SprParagraph paragraph = node as SprParagraph;
			// Non-paragraph children and zero-width paragraphs are never indexed, so they cannot
			// act as duplicates.
			if (paragraph == null || !HasWidth(paragraph))
			{
				continue;
			}
			TextFragment fragment = new TextFragment(paragraph);
			RectangleF bounds = fragment.GetBounds();
			entries.Add(new SprSpatialIndex.Entry(RectangleF.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), fragment));
			fragments.Add(fragment);
		}
		// The index is built from every fragment before any are compared, so queries also see
		// fragments that are cleared later.
		index.Build(entries);

		foreach (TextFragment fragment in fragments)
		{
			// A fragment emptied earlier as someone's neighbour is skipped here, so it is neither
			// registered nor discarded by this loop.
			if (fragment.GetText().Length == 0)
			{
				continue;
			}
			// Whitespace-only text skips duplicate removal but is still registered below and is
			// not discarded, since it is not "".
			if (fragment.GetText().Trim(new char[] { ' ' }).Length > 0)
			{
				ArrayList neighbours = new ArrayList();
				RectangleF bounds = fragment.GetBounds();
				index.Query(RectangleF.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom), neighbours);
				// Comparison needs at least two hits; the reference check below skips the
				// fragment's own entry when the query returns it.
				if (neighbours.Count > 1)
				{
					foreach (TextFragment other in neighbours)
					{
						if (ReferenceEquals(fragment, other) || !IsOverlappingDuplicate(fragment, other))
						{
							continue;
						}
						string text = fragment.GetText().Trim(new char[] { ' ' });
						// The neighbour is cleared when its trimmed text occurs inside this
						// fragment's trimmed text, and this fragment is cleared when the reverse
						// holds. With "abc" and "bc" in the same font overlapping, "bc" is emptied
						// and "abc" is kept. A fragment already cleared still takes part, because
						// its text was read before the loop.
						if (other.GetText().Trim(new char[] { ' ' }).Length > 0 && text.IndexOf(other.GetText().Trim(new char[] { ' ' })) != -1)
						{
							// An earlier fragment that still has text was already registered on
							// its own pass, so clearing it must also discard it. A later one is
							// only emptied here and is then skipped at the length check when its
							// turn comes. With two equal "ab" fragments, the first empties the
							// second.
							bool processed = other.GetText().Length > 0 && fragments.IndexOf(other) < fragments.IndexOf(fragment);
							other.ClearText();
							if (processed)
							{
								SprElementTracker.Discard(other);
							}
						}
						else if (other.GetText().Trim(new char[] { ' ' }).IndexOf(text) != -1)
						{
							// Once this fragment is emptied, its scan ends; it is then registered
							// and immediately discarded below.
							fragment.ClearText();
							break;
						}
					}
				}
			}
			SprElementTracker.SetRegistered(fragment, true);
			if (fragment.GetText() == "")
			{
				SprElementTracker.Discard(fragment);
			}
		}
		// No try block surrounds the loops, so the mode is restored only when processing
		// completes.
		SprLayoutHelper.SetPreciseMode(previousMode);
	}

	/// <summary>
	/// Accept drives the collector's Begin, Visit and End callbacks; the caller reads Layer and
	/// TextObjects from the returned collector.
	/// </summary>
	internal static ContentCollector Collect(SprDocument document)
	{
		ContentCollector collector = new ContentCollector();
		document.Accept(collector);
		return collector;
	}

	internal static SprContentLayer ExtractImages(SprDocument document)
	{
		SprContentLayer layer = new SprContentLayer();
		bool previousMode = SprLayoutHelper.GetPreciseMode();
		SprLayoutHelper.SetPreciseMode(true);
		try
		{
		SprRange range = document;
		// Only the first child is checked: when it is a group, the scan moves into that group
		// instead of the document's own children.
		if (range.GetCount() > 0 && range.GetChild(0) is SprGroup)
		{
			range = range.GetChild(0) as SprRange;
		}
		for (int i = 0; i < range.GetCount(); i++)
		{
			SprNode node = range.GetChild(i);
			SprImage image = node as SprImage;
			if (image == null)
			{
				continue;
			}
			RectangleF clip = image.GetClipBounds();
			// Only images with an empty clip are normalized; clipped images keep their size as
			// given.
			if (clip.IsEmpty)
			{
				image = NormalizeImage(image);
			}
			layer.AddElement(new SprImageBlock(image));
		}
		}
		finally
		{
			SprLayoutHelper.SetPreciseMode(previousMode);
		}
		return layer;
	}

	/// <summary>
	/// GDI+ formats for the image types; PICT and any unlisted type are mapped to PNG.
	/// </summary>
	private static ImageFormat ToImageFormat(LanvoDex.General.Paper.Word.Base.ImageTypeCore imageType)
	{
		switch (imageType)
		{
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Emf:
				return ImageFormat.Emf;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Wmf:
				return ImageFormat.Wmf;
			case LanvoDex.General.Paper.Word.Base.ImageTypeCore.Pict:
				return ImageFormat.Png;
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

	private static ImageFormat ToImageFormat(LanvoDex.General.Paper.Base.FileFormat fileFormat)
	{
		switch (fileFormat)
		{
			case LanvoDex.General.Paper.Base.FileFormat.Emf:
				return ImageFormat.Emf;
			case LanvoDex.General.Paper.Base.FileFormat.Wmf:
				return ImageFormat.Wmf;
			case LanvoDex.General.Paper.Base.FileFormat.MacPICT:
				return ImageFormat.Png;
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

	private static SprImage NormalizeImage(SprImage image)
	{
		// For example, a size of (-40, 30) selects a horizontal flip and yields an image of size
		// (40, 30) at the same location.
		bool flipX = image.GetSize().Width < 0f;
		bool flipY = image.GetSize().Height < 0f;
		RotateFlipType rotateFlip = RotateFlipType.RotateNoneFlipNone;
		if (flipX && flipY)
		{
			rotateFlip = RotateFlipType.Rotate180FlipNone;
		}
		else if (flipY)
		{
			// A 180-degree rotation followed by a horizontal flip amounts to a vertical flip.
			rotateFlip = RotateFlipType.Rotate180FlipX;
		}
		else if (flipX)
		{
			rotateFlip = RotateFlipType.RotateNoneFlipX;
		}

		if (rotateFlip == RotateFlipType.RotateNoneFlipNone)
		{
			return image;
		}

		SprImage result;
		// The bytes are decoded, transformed and encoded again in the format derived from the
		// image type.
		using (Image bitmap = Image.FromStream(new MemoryStream(image.GetData())))
		{
			bitmap.RotateFlip(rotateFlip);
			using (MemoryStream stream = new MemoryStream())
			{
				bitmap.Save(stream, ToImageFormat(image.GetImageType()));
				SizeF size = image.GetSize();
				result = new SprImage(image.GetLocation(), new SizeF(Math.Abs(size.Width), Math.Abs(size.Height)), stream.ToArray());
			}
		}
		return result;
	}

	internal void Append(SprContentLayer other)
	{
		// Elements are copied in row order and then column order, which keeps the source layer's
		// reading order.
		for (int row = 0; row < other.GetRowCount(); row++)
		{
			for (int column = 0; column < other.GetRow(row).GetElementCount(); column++)
			{
				AddElement(other.GetRow(row).GetElement(column));
			}
		}
	}

	/// <summary>
	/// Only an exact zero width is rejected; a negative width passes.
	/// </summary>
	private bool HasWidth(SprParagraph paragraph)
	{
		return paragraph.GetSize().Width != 0f;
	}

	/// <summary>
	/// Groups are tracked on a stack whose bottom is a synthetic root, so BeginDocument must come
	/// before any group or text callback, and EndDocument must come last.
	/// </summary>
	internal class ContentCollector : SprContentVisitor
	{
		private SprContentLayer layer;

		private SprTextObjectTable textObjects;

		private Stack groups;

		/// <summary>
		/// Shared by images and text objects and pre-incremented, so visiting image, text, image
		/// gives the numbers 1, 2, 3.
		/// </summary>
		private int objectIndex;

		public override void BeginDocument(SprDocument document)
		{
			SprGroup root = new SprGroup();
			// The identity matrix leaves the coordinates of attached children unchanged.
			root.SetMatrix(new SprMatrix(1f, 0f, 0f, 1f, 0f, 0f));
			groups.Push(root);
		}

		public override void EndDocument(SprDocument document)
		{
			// After balanced group callbacks, only the root remains, and it becomes the root of
			// the text-object table.
			textObjects.SetRoot(groups.Pop() as SprGroup);
		}

		public override void BeginGroup(SprGroup group)
		{
			// Only groups directly under the root are attached here; nested groups are pushed but
			// not added to any parent by this class.
			if (groups.Count == 1)
			{
				((SprGroup)groups.Peek()).AddChild(group);
			}
			groups.Push(group);
		}

		public override void EndGroup(SprGroup group)
		{
			groups.Pop();
		}

		public override void VisitImage(SprImage image)
		{
			Layer.AddElement(new SprImageBlock(image, ++objectIndex));
		}

		public override void VisitTextObject(SprTextObject textObject)
		{
			if (groups.Count == 1)
			{
				((SprGroup)groups.Peek()).AddChild(textObject);
			}
			// Text objects at any depth are added to the table, but only those at top level are
			// attached to the root.
			TextObjects.Add(textObject, ++objectIndex);
		}

		public SprContentLayer Layer
		{
			get
			{
				return layer;
			}
		}

		public SprTextObjectTable TextObjects
		{
			get
			{
				return textObjects;
			}
		}

		public ContentCollector()
		{
			layer = new SprContentLayer();
			textObjects = new SprTextObjectTable();
			groups = new Stack();
		}
	}
}

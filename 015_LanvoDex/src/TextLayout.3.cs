/*
 * Turns page content into a layout of text and image elements. The PageContent constructor makes a
 * TextElement for each ClipPath with nonzero width and indexes them all in a LineGrouper. It then
 * clears text that is repeated between aligned, overlapping elements and removes the emptied
 * elements through LineHelper. FromDocument collects ImageData nodes and first mirrors any image
 * whose size is negative. ContentSink is a visitor: it adds images to its own TextLayout, records
 * text paths in a ContentMap and numbers both from one shared counter. Both builders turn on the
 * global ElementColumns flag while they work and then set it back to its earlier value.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class TextLayout : ElementGroup
{
	internal TextLayout() : base()
	{
		isLocked= true;
	}

	internal override RectangleF ContentBounds()
	{
		return base.ContentBounds();
	}

	internal override void Bounds(RectangleF A_0)
	{
		base.Bounds(A_0);
	}

	internal bool IsLocked()
	{
		return isLocked;
	}
	internal void SetLocked(bool A_0)
	{
		isLocked= A_0;
	}

	/// <summary>
	/// Two elements count as aligned only if their orientations match and their bounds lie on one
	/// line, judged in A_1's orientation.
	/// </summary>
	internal bool IsAligned(TextElement A_0, TextElement A_1)
	{
		if (!ElementColumns.SameOrientation(A_0.Orientation(), A_1.Orientation()))
		{
			return false;
		}
		return ElementColumns.OnSameLine(A_0.Bounds(), A_1.Bounds(), A_1.Orientation());
	}
	/// <summary>
	/// Reads the first entry as a collection of at least three point collections. Width is x1 minus
	/// x0 of the first, height is y0 minus y1 of the second, and the origin is point 1 of the
	/// third. For example, (10,0),(60,0) / (0,30),(0,5) / (…),(10,5) gives (10,5,50,25). Returns
	/// Empty if there are no entries, fewer than three collections, or both sizes are zero.
	/// </summary>
	private RectangleF GetFrameBounds(Collection A_0)
	{
		Collection l_0;
		float l_1;
		float l_2;
		float l_3;
		float l_4;
		RectangleF l_5;
		if (A_0.Count() > 0)
		{
			l_0= A_0[0] as Collection;
			if (l_0.Count() >= 3)
			{
				l_5= RectangleF.Empty;
			}
			else
			{
				return RectangleF.Empty;
			}
			System.Collections.ArrayList l_6= (l_0[0] as PointCollection).Points();
			l_4= ((PointF)l_6[1]).X - ((PointF)l_6[0]).X;
			System.Collections.ArrayList l_7= (l_0[1] as PointCollection).Points();
			l_3= ((PointF)l_7[0]).Y - ((PointF)l_7[1]).Y;
			System.Collections.ArrayList l_8= (l_0[2] as PointCollection).Points();
			l_2= ((PointF)l_8[1]).X;
			l_1= ((PointF)l_8[1]).Y;
			if ((l_4 == 0) && (l_3 == 0))
			{
				return RectangleF.Empty;
			}
			l_5= new RectangleF(l_2, l_1, l_4, l_3);
		}
		else
		{
			return RectangleF.Empty;
		}
		return l_5;
	}

	internal TextLayout(PageContent A_0) : base()
	{
		isLocked= true;
		ArrayList l_0= new ArrayList();
		LineGrouper l_1= new LineGrouper();
		ArrayList l_2= new ArrayList();
		// The flag is saved here and restored after the loop.
		bool l_3= ElementColumns.IsEnabled();
		ElementColumns.SetEnabled(true);
		Collection l_4= A_0;
		for (int l_5 = 0; l_5 < l_4.Count(); l_5++)
		{
			ClipPath l_7;
			ContentNode l_6= l_4[l_5];
			if (((l_7= l_6 as ClipPath) != null)
				&& (this.HasWidth(l_7)))
			{
				TextElement l_9= new TextElement(l_7);
				l_2.Add(new LineGrouper.LineGroup(RectangleF.FromLTRB(l_9.Bounds().Left, l_9.Bounds().Top, l_9.Bounds().Right, l_9.Bounds().Bottom), l_9));
				l_0.Add(l_9);
			}
		}
		// Every group must be collected before Build so that Query sees all elements.
		l_1.Build(l_2);
		foreach (TextElement l_8 in l_0)
		{
			// Empty labels skip both the comparison and the removal. Whitespace-only labels skip
			// the comparison but still go through Adjust.
			if (l_8.Label().Length == 0)
			{
				continue;
			}
			if (l_8.Label().Trim(' ').Length > 0)
			{
				ArrayList l_10= new ArrayList();
				l_1.Query(RectangleF.FromLTRB(l_8.Bounds().Left, l_8.Bounds().Top, l_8.Bounds().Right, l_8.Bounds().Bottom), l_10);
				// At least two overlapping hits are needed before any comparison runs.
				if (l_10.Count > 1)
				{
					foreach (TextElement l_9 in l_10)
					{
						if ((l_8 != l_9) && (this.IsAligned(l_8, l_9)))
						{
							string l_11 = l_8.Label().Trim(' ');
							// A neighbour whose trimmed label occurs inside this element's trimmed
							// label is cleared, so text repeated inside an aligned fragment is
							// kept only once. When instead this element's trimmed label occurs
							// inside the neighbour's, this element is cleared and then removed
							// below.
							if (l_9.Label().Trim(' ').Length > 0 && l_11.IndexOf(l_9.Label().Trim(' ')) != -1)
							{
								// An earlier neighbour has already passed through Adjust, so it
								// needs an explicit Remove. A later one that is cleared here is
								// skipped by the empty-label check when the outer loop reaches it.
								bool l_12 = l_9.Label().Length > 0 && l_0.IndexOf(l_9) < l_0.IndexOf(l_8);
								l_9.ClearText();
								if (l_12)
								{
									LineHelper.Remove(l_9);
								}
							}
							else if (l_9.Label().Trim(' ').IndexOf(l_11) != -1)
							{
								l_8.ClearText();
								// Once this element is cleared, the remaining neighbours need no
								// comparison.
								break;
							}
						}
					}
				}
			}
			// An element that ends up with an empty label is taken out of the line structure.
			LineHelper.Adjust(l_8, true);
			if (l_8.Label() == "")
			{
				LineHelper.Remove(l_8);
			}
		}
		ElementColumns.SetEnabled(l_3);
	}

	/// <summary>
	/// Walks the page with a ContentSink. The returned sink holds the images in Layout() and the
	/// text paths in Output().
	/// </summary>
	internal static ContentSink BuildContent(PageContent A_0)
	{
		ContentSink l_0= new ContentSink();
		((ContentNode)A_0).Accept(l_0);
		return l_0;
	}

	internal static TextLayout FromDocument(PageContent A_0)
	{
		TextLayout l_0= new TextLayout();
		bool l_1= ElementColumns.IsEnabled();
		ElementColumns.SetEnabled(true);
		try
		{
		Collection l_2= A_0;
		// If the first node is a BoxContainer, its children are scanned instead of the top level.
		if ((l_2.Count() > 0) && (l_2[0] is BoxContainer))
		{
			l_2= l_2[0] as Collection;
		}
		for (int l_4 = 0; l_4 < l_2.Count(); l_4++)
		{
			ImageData l_5;
			if ((l_5= l_2[l_4] as ImageData) != null)
			{
				// Only images with empty clip bounds go through normalization.
				if (l_5.ClipBounds().IsEmpty)
				{
					l_5= NormalizeImage(l_5);
				}
				l_0.AddElement((LayoutNode)new ContainerElement(l_5));
			}
		}
		}
		finally
		{
			// Restores the flag even if decoding an image throws.
			ElementColumns.SetEnabled(l_1);
		}
		return l_0;
	}

	/// <summary>
	/// Maps the image type to a GDI+ save format. Pict and unknown values fall back to Png.
	/// </summary>
	private static ImageFormat ToImageFormat(LanvoDex.General.Paper.Word.Base.ImageTypeCore A_0)
	{
		switch (A_0)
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
	/// <summary>
	/// Same mapping for FileFormat. MacPICT and unknown values become Png.
	/// </summary>
	private static ImageFormat ToImageFormat(LanvoDex.General.Paper.Base.FileFormat A_0)
	{
		switch (A_0)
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
	/// <summary>
	/// A negative width or height marks a mirrored image. Width only flips X. Height only uses
	/// Rotate180FlipX, which equals a vertical flip. Both negative rotates 180. For example, size
	/// (-40,20) is flipped on X and comes back as size (40,20) at the same location, re-encoded in
	/// the format given by ImageType.
	/// </summary>
	private static ImageData NormalizeImage(ImageData A_0)
	{
		bool l_0;
		bool l_1;
		System.Drawing.RotateFlipType l_2;
		System.Drawing.Image l_3;
		ImageData l_5;
		if ((A_0.Size().Width < 0)
			|| (A_0.Size().Height < 0))
		{
			l_0= A_0.Size().Width < 0;
			l_1= A_0.Size().Height < 0;
			if ((l_0)
				&& (!l_1))
			{
				l_2= RotateFlipType.RotateNoneFlipX;
			}
			else if ((!l_0)
				&& (l_1))
			{
				l_2= RotateFlipType.Rotate180FlipX;
			}
			else
			{
				l_2= RotateFlipType.Rotate180FlipNone;
			}
			// The decoded image is disposed once its re-encoded bytes have been copied out.
			using (l_3= Image.FromStream(new MemoryStream(A_0.Data())))
			{
				l_3.RotateFlip(l_2);
				using (MemoryStream l_4 = new MemoryStream())
				{
					ImageFormat l_6= ToImageFormat(A_0.ImageType());
					l_3.Save(l_4, l_6);
					l_5= new ImageData(A_0.Location(), new SizeF(Math.Abs(A_0.Size().Width), Math.Abs(A_0.Size().Height)), l_4.ToArray());
				}
			}
		}
		else
		{
			l_5= A_0;
		}
		return l_5;
	}

	/// <summary>
	/// Appends each element of A_0 in column order, and within each column in index order.
	/// </summary>
	internal void CopyItemsFrom(TextLayout A_0)
	{
		int l_1;
		for (int l_0 = 0; l_0 < A_0.ColumnCount(); l_0++)
		{
			for (l_1 = 0; l_1 < A_0[l_0].Count(); l_1++)
			{
				this.AddElement(A_0[l_0][l_1]);
			}
		}
	}

	private bool HasWidth(ClipPath A_0)
	{
		return !(A_0.Extent().Width == 0f);
	}

	internal partial class ContentSink : ContentVisitor
	{
		/// <summary>
		/// Pushes a root container with an identity transform. PushState and DrawText attach items
		/// to it only while it is the sole entry on the stack.
		/// </summary>
		public override void SaveState(PageContent A_0)
		{
			BoxContainer l_0= new BoxContainer();
			l_0.SetTransform(new TransformMatrix((float)(1), (float)(0), (float)(0), 1, 0, 0));
			stateStack.Push(l_0);
		}

		public override void RestoreState(PageContent A_0)
		{
			// Pops the container opened by SaveState and hands it to the content map.
			output.Properties(stateStack.Pop() as BoxContainer);
		}

		public override void PushState(BoxContainer A_0)
		{
			// Only top-level containers are added to the root. Nested ones are just pushed.
			if (stateStack.Count == 1)
			{
				((BoxContainer)(stateStack.Peek())).Add(A_0);
			}
			stateStack.Push(A_0);
		}

		public override void PopState(BoxContainer A_0)
		{
			stateStack.Pop();
		}

		public override void DrawImage(ImageData A_0)
		{
			// Images and text share itemIndex, so indices reflect the combined drawing order.
			Layout().AddElement((LayoutNode)new ContainerElement(A_0, ++itemIndex));
		}

		public override void DrawText(BrushedPath A_0)
		{
			int l_0;
			if (stateStack.Count == 1)
			{
				((BoxContainer)(stateStack.Peek())).Add(A_0);
			}
			ContentMap l_1= Output();
			BrushedPath l_2= A_0;
			// The counter is incremented before use, the same way as in DrawImage.
			itemIndex = l_0 = itemIndex + 1;
			l_1.AddEntry(l_2, l_0);
		}

		public TextLayout Layout()
		{
			return layout;
		}
		public ContentMap Output()
		{
			return output;
		}

		/// <summary>
		/// Starts with an empty layout, map and stack. SaveState must run before anything is
		/// attached to a root.
		/// </summary>
		public ContentSink() : base()
		{
			layout= new TextLayout();
			output= new ContentMap();
			stateStack= new Stack();
		}
	}
}

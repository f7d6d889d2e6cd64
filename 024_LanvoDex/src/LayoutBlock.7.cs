internal partial class LayoutBlock : spr᭭
{
	/// <summary>
	/// New blocks start enabled; GetEnabled and SetEnabled only read and write this iwu flag.
	/// </summary>
	internal LayoutBlock()
	{
		iwu = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool GetEnabled()
	{
		return iwu;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void SetEnabled(bool value)
	{
		iwu = value;
	}

	/// <summary>
	/// The second comparison runs only when the first one, on the two nga() values, passes;
	/// otherwise the result is false without looking at the rectangles from ᜆ().
	/// </summary>
	internal bool IsSameLine(sprẻ first, sprẻ second)
	{
		if (sprỄ.ᜀ(first.nga(), second.nga()))
		{
			return sprỄ.ᜀ(first.ᜆ(), second.ᜆ(), second.nga());
		}
		return false;
	}

	/// <summary>
	/// Two passes: the first gathers every top-level sprᷳ with a non-zero width into items and into
	/// the rectangle-keyed index, and the second compares each item against the index hits for its
	/// own rectangle.
	/// </summary>
	internal LayoutBlock(Document document)
	{
		iwu = true;
		System.Collections.ArrayList items = new System.Collections.ArrayList();
		sprῆ index = new sprῆ();
		System.Collections.ArrayList entries = new System.Collections.ArrayList();
		// The value read here is put back at the end of the constructor.
		bool previous = sprỄ.ᜀ();
		sprỄ.ᜀ(true);
		ElementCollection collection = document;
		int i = 0;
		while (i < collection.ᜋ())
		{
			Node key = collection.ᜀ(i);
			sprᷳ source = key as sprᷳ;
			if (source != null && HasWidth(source))
			{
				sprẻ item = new sprẻ(source);
				entries.Add(new sprῆ.lg(System.Drawing.RectangleF.FromLTRB(item.ᜆ().Left, item.ᜆ().Top, item.ᜆ().Right, item.ᜆ().Bottom), item));
				items.Add(item);
			}
			i++;
		}
		// The index is filled once with every entry before any lookup, so a lookup also finds
		// items that come later in the document.
		index.ᜁ(entries);
		foreach (sprẻ item in items)
		{
			// Items with empty text skip the BoundsProvider calls below as well as the comparison.
			if (item.ᜋ().Length == 0)
			{
				continue;
			}
			// Text made only of spaces is not compared, but it still reaches the BoundsProvider
			// calls below.
			if (item.ᜋ().Trim(' ').Length > 0)
			{
				System.Collections.ArrayList overlapping = new System.Collections.ArrayList();
				index.ᜀ(System.Drawing.RectangleF.FromLTRB(item.ᜆ().Left, item.ᜆ().Top, item.ᜆ().Right, item.ᜆ().Bottom), overlapping);
				// A single hit is skipped; the ReferenceEquals checks below ignore the item itself
				// if the lookup returns it.
				if (overlapping.Count > 1)
				{
					foreach (sprẻ other in overlapping)
					{
						// A fragment whose trimmed text is contained in this one, lies on the same
						// line and overlaps it is cleared. For example "Total 12" clears an
						// overlapping "12" on that line, whichever of the two comes first.
						if (!ReferenceEquals(item, other) && IsSameLine(item, other) && other.ᜋ().Trim(' ').Length > 0 && item.ᜋ().Trim(' ').IndexOf(other.ᜋ().Trim(' ')) != -1)
						{
							other.nfz();
						}
						else if (!ReferenceEquals(item, other) && IsSameLine(item, other) && other.ᜋ().Trim(' ').IndexOf(item.ᜋ().Trim(' ')) != -1)
						{
							item.nfz();
							// Once the item itself is cleared, it is not compared with the
							// remaining hits.
							break;
						}
					}
				}
			}
			BoundsProvider.ᜀ(item, true);
			// This checks the text as it is now, after any clearing above, not as it was when the
			// item was collected.
			if (item.ᜋ() == "")
			{
				BoundsProvider.ᜅ(item);
			}
		}
		sprỄ.ᜀ(previous);
	}

	/// <summary>
	/// The renderer is returned after the walk, so callers read its Root and TextSink results.
	/// </summary>
	internal static RenderVisitor CreateRenderer(Document document)
	{
		RenderVisitor renderer = new RenderVisitor();
		document.ᜀ(renderer);
		return renderer;
	}

	/// <summary>
	/// Only images are taken. If the first child is a sprᷘ, only that child's children are scanned
	/// and the other top-level nodes are ignored.
	/// </summary>
	internal static LayoutBlock Parse(Document document)
	{
		LayoutBlock block = new LayoutBlock();
		bool previous = sprỄ.ᜀ();
		sprỄ.ᜀ(true);
		// The finally block puts the earlier value back even if Flip or an image constructor
		// throws.
		try
		{
		ElementCollection collection = document;
		if (collection.ᜋ() > 0 && collection.ᜀ(0) is sprᷘ)
		{
			collection = collection.ᜀ(0) as ElementCollection;
		}
		for (int i = 0; i < collection.ᜋ(); i++)
		{
			ImageElement image = collection.ᜀ(i) as ImageElement;
			if (image != null)
			{
				if (image.ᜂ().IsEmpty)
				{
					image = Flip(image);
				}
				block.ᜀ(new sprἈ(image));
			}
		}
		}
		finally
		{
			sprỄ.ᜀ(previous);
		}
		return block;
	}

	/// <summary>
	/// Any type not listed here is encoded as Png.
	/// </summary>
	private static System.Drawing.Imaging.ImageFormat ToImageFormat(LanvoDex.General.Paper.Word.Base.ImageTypeCore type)
	{
		return type switch
		{
			LanvoDex.General.Paper.Word.Base.ImageTypeCore.Emf => System.Drawing.Imaging.ImageFormat.Emf, 
			LanvoDex.General.Paper.Word.Base.ImageTypeCore.Wmf => System.Drawing.Imaging.ImageFormat.Wmf, 
			LanvoDex.General.Paper.Word.Base.ImageTypeCore.Bmp => System.Drawing.Imaging.ImageFormat.Bmp, 
			LanvoDex.General.Paper.Word.Base.ImageTypeCore.Jpeg => System.Drawing.Imaging.ImageFormat.Jpeg, 
			LanvoDex.General.Paper.Word.Base.ImageTypeCore.Gif => System.Drawing.Imaging.ImageFormat.Gif, 
			LanvoDex.General.Paper.Word.Base.ImageTypeCore.Tiff => System.Drawing.Imaging.ImageFormat.Tiff, 
			_ => System.Drawing.Imaging.ImageFormat.Png, 
		};
	}

	private static System.Drawing.Imaging.ImageFormat ToImageFormat(LanvoDex.General.Paper.Base.FileFormat format)
	{
		return format switch
		{
			LanvoDex.General.Paper.Base.FileFormat.Emf => System.Drawing.Imaging.ImageFormat.Emf, 
			LanvoDex.General.Paper.Base.FileFormat.Wmf => System.Drawing.Imaging.ImageFormat.Wmf, 
			LanvoDex.General.Paper.Base.FileFormat.Bmp => System.Drawing.Imaging.ImageFormat.Bmp, 
			LanvoDex.General.Paper.Base.FileFormat.Jpeg => System.Drawing.Imaging.ImageFormat.Jpeg, 
			LanvoDex.General.Paper.Base.FileFormat.Gif => System.Drawing.Imaging.ImageFormat.Gif, 
			LanvoDex.General.Paper.Base.FileFormat.Tiff => System.Drawing.Imaging.ImageFormat.Tiff, 
			_ => System.Drawing.Imaging.ImageFormat.Png, 
		};
	}

	/// <summary>
	/// A negative width mirrors the picture left to right, and a negative height mirrors it top to
	/// bottom. Rotate180FlipX gives that vertical mirror, and Rotate180 mirrors both ways. For
	/// example, a size of (-100, 50) selects RotateNoneFlipX and yields a new element of size (100,
	/// 50).
	/// </summary>
	private static ImageElement Flip(ImageElement source)
	{
		System.Drawing.RotateFlipType rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipNone;
		bool flipX = source.ᜊ().Width < 0f;
		bool flipY = source.ᜊ().Height < 0f;
		if (!flipX && !flipY)
		{
			return source;
		}
		if (flipX && flipY)
		{
			rotateFlipType = System.Drawing.RotateFlipType.Rotate180FlipNone;
		}
		else if (flipY)
		{
			rotateFlipType = System.Drawing.RotateFlipType.Rotate180FlipX;
		}
		else if (flipX)
		{
			rotateFlipType = System.Drawing.RotateFlipType.RotateNoneFlipX;
		}
		using System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(source.ᜉ()));
		image.RotateFlip(rotateFlipType);
		using System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
		// The result is encoded in the format mapped from source.ᜋ(), so its bytes keep that
		// format.
		image.Save(memoryStream, ToImageFormat(source.ᜋ()));
		return new ImageElement(source.ᜁ(), new System.Drawing.SizeF(System.Math.Abs(source.ᜊ().Width), System.Math.Abs(source.ᜊ().Height)), memoryStream.ToArray());
	}

	/// <summary>
	/// This adds the inner children of every top-level entry of source, one by one, flattening two
	/// levels into this block.
	/// </summary>
	internal void AppendChildren(LayoutBlock source)
	{
		for (int i = 0; i < source.dxn(); i++)
		{
			for (int j = 0; j < source.ᜀ(i).ᜌ(); j++)
			{
				ᜀ(source.ᜀ(i).ᜀ(j));
			}
		}
	}

	private bool HasWidth(sprᷳ source)
	{
		// Only zero counts as no width; negative widths pass.
		return source.dfk().Width != 0f;
	}
}

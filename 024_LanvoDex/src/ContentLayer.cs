/*
 * Turns a container's content into layers of items. The sprᰬ constructor wraps each run of
 * non-zero width as spr᭱ and puts all their bounds into a spatial index. It then queries that
 * index for each run with non-blank text, calls jiz() on overlapping matching runs whose trimmed
 * text is contained in another's, and reports items to dos. FromImages builds a layer from the
 * image children, re-encoding images whose size is negative. Collect walks a container with
 * ContentCollector, which stacks groups and numbers images and drawings in one shared visit order.
 * Both builders set the sprṚ flag to true while they work and put back its earlier value
 * afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

using LanvoDex.General.Paper.Word.Base;
using LanvoDex.General.Paper.Word.Convert;

using LanvoDex.General.Paper.Base;

internal class ContentLayer : sprᬹ
{
	internal ContentLayer()
	{
	}

	/// <summary>
	/// Two items match only when sprṚ.ᜀ accepts both their jja() values and their ᜆ() bounds,
	/// compared using A_1's jja().
	/// </summary>
	internal bool Matches(spr᭱ A_0, spr᭱ A_1)
	{
		return sprṚ.ᜀ(A_0.jja(), A_1.jja()) && sprṚ.ᜀ(A_0.ᜆ(), A_1.ᜆ(), A_1.jja());
	}

	internal ContentLayer(sprᰬ A_0)
	{
		ArrayList arrayList = new ArrayList();
		sprᶍ index = new sprᶍ();
		ArrayList arrayList2 = new ArrayList();
		// Saves the global sprṚ flag so it can be restored once every run has been processed.
		bool num = sprṚ.ᜀ();
		sprṚ.ᜀ(true);
		sprឈ container = A_0;
		for (int i = 0; i < container.ᜊ(); i++)
		{
			cm child = container.ᜀ(i);
			sprṹ run = child as sprṹ;
			// Children that are not runs, and runs whose mzt() width is exactly 0, never enter the
			// index or the list.
			if (run == null || !HasWidth(run))
			{
				continue;
			}
			spr᭱ textItem = new spr᭱(run);
			arrayList2.Add(new sprᶍ.hm(RectangleF.FromLTRB(textItem.ᜆ().Left, textItem.ᜆ().Top, textItem.ᜆ().Right, textItem.ᜆ().Bottom), textItem));
			arrayList.Add(textItem);
		}
		// The index is built in one step from all pairs, and it must be complete before the
		// overlap queries below.
		index.ᜁ(arrayList2);
		foreach (spr᭱ item in arrayList)
		{
			// Runs with empty text skip both the duplicate check and the calls to dos.
			if (item.ᜋ().Length == 0)
			{
				continue;
			}
			if (item.ᜋ().Trim(' ').Length > 0)
			{
				ArrayList arrayList3 = new ArrayList();
				index.ᜀ(RectangleF.FromLTRB(item.ᜆ().Left, item.ᜆ().Top, item.ᜆ().Right, item.ᜆ().Bottom), arrayList3);
				// The query also returns the item itself, so only a count above 1 means some other
				// run overlaps.
				if (arrayList3.Count > 1)
				{
					foreach (spr᭱ item2 in arrayList3)
					{
						if (ReferenceEquals(item, item2) || !Matches(item, item2))
						{
							continue;
						}
						string text = item.ᜋ().Trim(' ');
						// An overlapping, matching run whose trimmed text lies inside this one
						// counts as a duplicate; when this run's trimmed text lies inside the
						// other's, this run is the duplicate.
						if (item2.ᜋ().Trim(' ').Length > 0 && text.IndexOf(item2.ᜋ().Trim(' ')) != -1)
						{
							// This is true when item2 still has text and comes earlier in the
							// list, so dos.ᜀ has already seen it; for example, with "Hello" first
							// and "Hello world" second, processing the second finds "Hello" inside
							// it, and jiz() is followed by dos.ᜅ.
							bool processed = item2.ᜋ().Length > 0 && arrayList.IndexOf(item2) < arrayList.IndexOf(item);
							item2.jiz();
							if (processed)
							{
								dos.ᜅ(item2);
							}
						}
						else if (item2.ᜋ().Trim(' ').IndexOf(text) != -1)
						{
							// This run's text is inside the other run's text, so jiz() is called
							// on this run, and the break stops the scan at the first such match.
							item.jiz();
							break;
						}
					}
				}
			}
			// Every run with non-empty text reaches dos.ᜀ, even after jiz(); when its text is then
			// "", dos.ᜅ follows.
			dos.ᜀ(item, true);
			if (item.ᜋ() == "")
			{
				dos.ᜅ(item);
			}
		}
		sprṚ.ᜀ(num);
	}

	internal static ContentCollector Collect(sprᰬ A_0)
	{
		ContentCollector obj = new ContentCollector();
		// A_0.ᜀ walks the container and calls back the collector's overloads, which fill its
		// Images and Drawings.
		A_0.ᜀ(obj);
		return obj;
	}

	internal static ContentLayer FromImages(sprᰬ A_0)
	{
		ContentLayer layer = new ContentLayer();
		bool num = sprṚ.ᜀ();
		sprṚ.ᜀ(true);
		try
		{
		sprឈ container = A_0;
		// When the first child is a group, only that group's direct children are scanned instead
		// of the container's.
		if (container.ᜊ() > 0 && container.ᜀ(0) is sprᵿ)
		{
			container = container.ᜀ(0) as sprឈ;
		}
		for (int j = 0; j < container.ᜊ(); j++)
		{
			sprឞ image = container.ᜀ(j) as sprឞ;
			if (image == null)
			{
				continue;
			}
			RectangleF rectangleF = image.ᜂ();
			// Only images with empty ᜂ() bounds are passed to Normalize; the rest are added
			// unchanged.
			if (rectangleF.IsEmpty)
			{
				image = Normalize(image);
			}
			layer.ᜀ(new sprẝ(image));
		}
		}
		finally
		{
			sprṚ.ᜀ(num);
		}
		return layer;
	}

	/// <summary>
	/// Pict maps to Png, and any type not listed also falls back to Png.
	/// </summary>
	private static ImageFormat ToImageFormat(ImageTypeCore A_0)
	{
		switch (A_0)
		{
		case ImageTypeCore.Emf:
			return ImageFormat.Emf;
		case ImageTypeCore.Wmf:
			return ImageFormat.Wmf;
		case ImageTypeCore.Pict:
			return ImageFormat.Png;
		case ImageTypeCore.Jpeg:
			return ImageFormat.Jpeg;
		case ImageTypeCore.Png:
			return ImageFormat.Png;
		case ImageTypeCore.Bmp:
			return ImageFormat.Bmp;
		case ImageTypeCore.Gif:
			return ImageFormat.Gif;
		case ImageTypeCore.Tiff:
			return ImageFormat.Tiff;
		default:
			return ImageFormat.Png;
		}
	}

	private static ImageFormat ToImageFormat(FileFormat A_0)
	{
		switch (A_0)
		{
		case FileFormat.Emf:
			return ImageFormat.Emf;
		case FileFormat.Wmf:
			return ImageFormat.Wmf;
		case FileFormat.MacPICT:
			return ImageFormat.Png;
		case FileFormat.Jpeg:
			return ImageFormat.Jpeg;
		case FileFormat.Png:
			return ImageFormat.Png;
		case FileFormat.Bmp:
			return ImageFormat.Bmp;
		case FileFormat.Tiff:
			return ImageFormat.Tiff;
		case FileFormat.Gif:
			return ImageFormat.Gif;
		default:
			return ImageFormat.Png;
		}
	}

	/// <summary>
	/// Negative width gives RotateNoneFlipX, negative height gives Rotate180FlipX, and both
	/// negative give Rotate180FlipNone. For example, width -10 and height 5 flips along X and gives
	/// a new image of size 10 by 5 that keeps ᜁ() and is re-encoded in the format taken from ᜋ().
	/// </summary>
	private static sprឞ Normalize(sprឞ A_0)
	{
		bool flag = A_0.ᜊ().Width < 0f;
		bool flag2 = A_0.ᜊ().Height < 0f;
		RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
		if (flag && flag2)
		{
			rotateFlipType = RotateFlipType.Rotate180FlipNone;
		}
		else if (flag2)
		{
			rotateFlipType = RotateFlipType.Rotate180FlipX;
		}
		else if (flag)
		{
			rotateFlipType = RotateFlipType.RotateNoneFlipX;
		}
		if (rotateFlipType == RotateFlipType.RotateNoneFlipNone)
		{
			// With no negative dimension, the same instance is returned and the bytes are not
			// decoded.
			return A_0;
		}
		using (Image image = Image.FromStream(new MemoryStream(A_0.ᜉ())))
		{
			image.RotateFlip(rotateFlipType);
			using (MemoryStream memoryStream = new MemoryStream())
			{
				image.Save(memoryStream, ToImageFormat(A_0.ᜋ()));
				return new sprឞ(A_0.ᜁ(), new SizeF(Math.Abs(A_0.ᜊ().Width), Math.Abs(A_0.ᜊ().Height)), memoryStream.ToArray());
			}
		}
	}

	internal void Append(ContentLayer A_0)
	{
		// Copies every entry of every group in A_0 into this layer, keeping their order.
		for (int i = 0; i < A_0.dpa(); i++)
		{
			for (int j = 0; j < A_0.ᜀ(i).ᜌ(); j++)
			{
				ᜀ(A_0.ᜀ(i).ᜀ(j));
			}
		}
	}

	private bool HasWidth(sprṹ A_0)
	{
		return A_0.mzt().Width != 0f;
	}

	internal class ContentCollector : sprᵞ
	{
		private ContentLayer images;

		private sprុ drawings;

		private Stack groups;

		private int order;

		/// <summary>
		/// Starts a walk by pushing a root group with the identity matrix; the matching ᜁ(sprᰬ)
		/// pops it into drawings, so these two calls must be paired.
		/// </summary>
		public override void ᜀ(sprᰬ A_0)
		{
			sprᵿ item = new sprᵿ();
			item.ᜀ(new sprὊ(1f, 0f, 0f, 1f, 0f, 0f));
			groups.Push(item);
		}

		public override void ᜁ(sprᰬ A_0)
		{
			drawings.ᜀ(groups.Pop() as sprᵿ);
		}

		public override void ᜀ(sprᵿ A_0)
		{
			// Only groups and drawings met directly under the root (stack depth 1) are attached to
			// it; deeper groups are pushed for pairing with ᜁ(sprᵿ) only.
			if (groups.Count == 1)
			{
				((sprᵿ)groups.Peek()).ᜁ(A_0);
			}
			groups.Push(A_0);
		}

		public override void ᜁ(sprᵿ A_0)
		{
			groups.Pop();
		}

		public override void ᜀ(sprឞ A_0)
		{
			// The counter is pre-incremented and shared with drawings, so numbers start at 1 and
			// interleave; for example, an image, a drawing and an image get 1, 2 and 3.
			Images.ᜀ(new sprẝ(A_0, ++order));
		}

		public override void ᜀ(spr᪘ A_0)
		{
			if (groups.Count == 1)
			{
				((sprᵿ)groups.Peek()).ᜁ(A_0);
			}
			Drawings.ᜀ(A_0, ++order);
		}

		public ContentLayer Images
		{
			get
			{
				return images;
			}
		}

		public sprុ Drawings
		{
			get
			{
				return drawings;
			}
		}

		public ContentCollector()
		{
			images = new ContentLayer();
			drawings = new sprុ();
			groups = new Stack();
		}
	}
}

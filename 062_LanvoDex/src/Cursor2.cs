/*
 * Turns a page's content into element groups. One constructor collects text words that have a
 * width into a spatial partitioner and clears words whose trimmed text is contained in an
 * overlapping neighbour with a matching layout. Create collects the page's images, rebuilding any
 * with a negative width or height as flipped bitmaps. Recorder is a visitor that keeps nested
 * DocumentNodes on a stack, adds images to a new Cursor2 and registers shapes in a collection,
 * numbering both with one shared counter. Both builders save the value from sprᝓ.ᜀ(), pass true
 * while they work and pass the saved value back afterwards.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Word.Base;

internal partial class Cursor2 : ElementGroup2
{
	internal Cursor2()
	{
		this.isEnabled = true;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal bool Source()
	{
		return this.isEnabled;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal void Enabled(bool value)
	{
		this.isEnabled = value;
	}

	/// <summary>
	/// Two words are compared by text only when their nhm() values agree under sprᝓ.ᜀ and their
	/// bounds agree under sprᝓ.ᜀ, with other's nhm() as the third argument.
	/// </summary>
	internal bool MatchesLayout(sprᬀ word, sprᬀ other)
	{
		return sprᝓ.ᜀ(word.nhm(), other.nhm()) && sprᝓ.ᜀ(word.Bounds(), other.Bounds(), other.nhm());
	}

	internal Cursor2(sprỎ page)
	{
		this.isEnabled = true;

		var list = new ArrayList();
		var helperForMarginAndBound = new RectanglePartitioner();
		var all = new ArrayList();

		var flag = sprᝓ.ᜀ();
		sprᝓ.ᜀ(true);

		ContentGroup document = page;
		for (var i = 0; i < document.GetCount(); i++)
		{
			var element = document.ᜀ(i);
			var iPaperSpan = element as TextElement2;
			if (iPaperSpan == null)
			{
				continue;
			}
			if (!this.HasWidth(iPaperSpan))
			{
				continue;
			}
			var word = new sprᬀ(iPaperSpan);
			all.Add(new RectanglePartitioner.lq(RectangleF.FromLTRB(word.Bounds().Left, word.Bounds().Top, word.Bounds().Right, word.Bounds().Bottom), word));
			list.Add(word);
		}
		// Every word rectangle is loaded before any query, so a word can find overlapping
		// neighbours that come later in the list as well as earlier ones.
		helperForMarginAndBound.ᜁ(all);
		foreach (sprᬀ word in list)
		{
			// Empty words, including neighbours cleared by an earlier word, are skipped entirely
			// and never reach GeometryUtil.
			if (word.Text().Length == 0)
			{
				continue;
			}
			// Whitespace-only words skip the overlap check but still pass through GeometryUtil
			// below.
			if (word.Text().Trim(new[] { ' ' }).Length > 0)
			{
				var list4 = new ArrayList();
				helperForMarginAndBound.ᜀ(RectangleF.FromLTRB(word.Bounds().Left, word.Bounds().Top, word.Bounds().Right, word.Bounds().Bottom), list4);
				// A single hit is not examined. Inside the loop the word itself is skipped by
				// reference.
				if (list4.Count > 1)
				{
					foreach (sprᬀ word2 in list4)
					{
						if (ReferenceEquals(word, word2))
						{
							continue;
						}
						if (!this.MatchesLayout(word, word2))
						{
							continue;
						}
						var a = word.Text().Trim(new[] { ' ' });
						// A neighbour is cleared when its trimmed text occurs inside this word's
						// trimmed text, and this word is cleared when the reverse holds. For
						// example, "ab" overlapping "abc" is cleared in either order.
						if (word2.Text().Trim(new[] { ' ' }).Length == 0 || a.IndexOf(word2.Text().Trim(new[] { ' ' })) == -1)
						{
							// A neighbour whose trimmed text is empty also lands here, because
							// "".IndexOf(a) is -1 for a non-empty a. Once this word is cleared,
							// break stops it from being compared with any further neighbours.
							if (word2.Text().Trim(new[] { ' ' }).IndexOf(a) != -1)
							{
								word.nhl();
								break;
							}
							continue;
						}
						word2.nhl();
					}
				}
			}
			GeometryUtil.ᜀ(word, true);
			// A word that was cleared in the loop above is now empty, so it is also passed to
			// GeometryUtil.ᜅ.
			if (word.Text() == "")
			{
				GeometryUtil.ᜅ(word);
			}
		}

		sprᝓ.ᜀ(flag);
	}

	/// <summary>
	/// The page accepts the visitor, so the returned recorder's Page() and Canvas() hold the
	/// collected images and shapes.
	/// </summary>
	internal static Cursor2.Recorder CreateRecorder(sprỎ page)
	{
		var recorder = new Cursor2.Recorder();
		page.Accept(recorder);
		return recorder;
	}

	internal static Cursor2 Create(sprỎ page)
	{
		var cursor = new Cursor2();
		var flag = sprᝓ.ᜀ();
		sprᝓ.ᜀ(true);
		try
		{
		ContentGroup group = page;
		// Only one leading DocumentNode is unwrapped. Its children are scanned instead of the
		// page's own elements.
		if (group.GetCount() > 0 && group.ᜀ(0) is DocumentNode)
		{
			group = group.ᜀ(0) as ContentGroup;
		}
		for (var count = 0; count < group.GetCount(); count++)
		{
			var element = group.ᜀ(count);
			var image = element as ImageElement;
			if (image == null)
			{
				continue;
			}
			// NormalizeFlip returns the image unchanged unless its width or height is negative.
			if (image.Bounds().IsEmpty)
			{
				image = NormalizeFlip(image);
			}
			cursor.AddElement(new sprẎ(image));
		}
		}
		finally
		{
			sprᝓ.ᜀ(flag);
		}
		return cursor;
	}

	private static ImageFormat ToImageFormat(ImageTypeCore imageTypeCore)
	{
		switch (imageTypeCore)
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
		}
		return ImageFormat.Png;
	}

	private static ImageFormat ToImageFormat(FileFormat fileFormat)
	{
		switch (fileFormat)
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
			case FileFormat.Gif:
				return ImageFormat.Gif;
			case FileFormat.Tiff:
				return ImageFormat.Tiff;
		}
		return ImageFormat.Png;
	}

	/// <summary>
	/// Both sizes negative gives a 180° rotation. Only the height negative gives Rotate180FlipX,
	/// which is a vertical flip. Only the width negative gives a horizontal flip. For example, a
	/// size of (-40, 30) flips on X and comes back as (40, 30) at the same location.
	/// </summary>
	private static ImageElement NormalizeFlip(ImageElement element)
	{
		bool flipX = element.Size().Width < 0f;
		bool flipY = element.Size().Height < 0f;
		RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
		if (flipX && flipY)
		{
			rotateFlipType = RotateFlipType.Rotate180FlipNone;
		}
		else if (flipY)
		{
			rotateFlipType = RotateFlipType.Rotate180FlipX;
		}
		else if (flipX)
		{
			rotateFlipType = RotateFlipType.RotateNoneFlipX;
		}
		if (rotateFlipType == RotateFlipType.RotateNoneFlipNone)
		{
			return element;
		}
		Image image = Image.FromStream(new MemoryStream(element.Data()));
		ImageElement result;
		try
		{
			image.RotateFlip(rotateFlipType);
			byte[] array;
			using (var stream = new MemoryStream())
			{
				// PICT and unrecognised formats are re-encoded as PNG.
				image.Save(stream, ToImageFormat(element.Format()));
				array = stream.ToArray();
			}
			result = new ImageElement(element.Location(), new SizeF(Math.Abs(element.Size().Width), Math.Abs(element.Size().Height)), array);
		}
		finally
		{
			if (image != null)
			{
				image.Dispose();
			}
		}
		return result;
	}

	/// <summary>
	/// Appends every element of each of the other group's columns, in order, without clearing this
	/// group first.
	/// </summary>
	internal void CopyFrom(Cursor2 other)
	{
		for (var i = 0; i < other.ColumnCount(); i++)
		{
			for (var j = 0; j < ((ElementGroup2)other).GetItemAt(i).ᜌ(); j++)
			{
				((ElementGroup2)this).AddElement(((ElementGroup2)other).GetItemAt(i).ᜀ(j));
			}
		}
	}

	/// <summary>
	/// Only an exactly zero width is rejected; negative widths pass.
	/// </summary>
	private bool HasWidth(TextElement2 span)
	{
		return span.dgh().Width != 0f;
	}

	internal partial class Recorder : sprẸ
	{
		public override void Enter(sprỎ page)
		{
			var node = new DocumentNode();
			// The root node's parent is the identity matrix. Exit(sprỎ) pops this node and hands
			// it to canvas.Style, so Enter and Exit calls must pair up.
			node.SetParent(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
			this.stack.Push(node);
		}

		public override void Exit(sprỎ page)
		{
			this.canvas.Style(this.stack.Pop() as DocumentNode);
		}

		public override void Enter(DocumentNode node)
		{
			// Only nodes directly under the root, at stack depth 1, are attached to it. Deeper
			// nodes are pushed but not added anywhere.
			if (this.stack.Count == 1)
			{
				((DocumentNode)this.stack.Peek()).Add3(node);
			}
			this.stack.Push(node);
		}

		public override void Exit(DocumentNode node)
		{
			this.stack.Pop();
		}

		public override void Enter(ImageElement image)
		{
			// The counter is pre-incremented and shared with shapes, so the first element visited
			// gets 1. Images are added whatever their depth.
			this.Page().AddElement(new sprẎ(image, ++this.index));
		}

		public override void Enter(sprḖ shape)
		{
			if (this.stack.Count == 1)
			{
				((DocumentNode)this.stack.Peek()).Add3(shape);
			}
			this.Canvas().Register(shape, ++this.index);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public Cursor2 Page()
		{
			return this.page;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public ElementCollection Canvas()
		{
			return this.canvas;
		}

		/// <summary>
		/// The page, counter and stack keep growing across walks, so each page gets a new recorder
		/// from CreateRecorder.
		/// </summary>
		public Recorder()
		{
			this.page = new Cursor2();
			this.canvas = new ElementCollection();
			this.stack = new Stack();
		}
	}
}

/*
 * Builds page-level element groups from a document. The constructor that takes a document gathers
 * visible frames of nonzero width and indexes their bounds in a BlockBuilder. It then strips text
 * that duplicates an aligned, overlapping frame, and normalizes or removes what remains. Load
 * instead collects the document's image elements, correcting mirrored images whose bounds are
 * empty. Both switch ElementStore tracking on for their work and then put back the earlier
 * setting. The nested ContentVisitor, run through CreateVisitor, keeps a stack of graphics states
 * rooted at a page state and numbers images and text polygons with one shared counter.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Word.Base;

internal class PageRenderer : ElementGroup
{
	private bool enabled;

	internal PageRenderer()
	{
		this.enabled = true;
	}

	internal override RectangleF Extent
	{
		get
		{
			return base.Extent;
		}
	}

	internal override RectangleF Bounds
	{
		set
		{
			base.Bounds = value;
		}
	}

	internal bool GetEnabled()
	{
		return this.enabled;
	}

	internal void SetEnabled(bool value)
	{
		this.enabled = value;
	}

	/// <summary>
	/// Two items count as aligned only when their rotations match; the same-line test then applies
	/// the second item's rotation to both bounds. It is virtual, so a subclass may override the
	/// rule.
	/// </summary>
	internal virtual bool AreAligned(ArrayType first, ArrayType second)
	{
		bool result;
		if (!ElementStore.HaveSameRotation(first.GetRotation(), second.GetRotation()))
		{
			result = false;
		}
		else
		{
			result = ElementStore.AreOnSameLine(first.GetBounds(), second.GetBounds(), second.GetRotation());
		}
		return result;
	}

	/// <summary>
	/// Reads the frame from the first child container, which needs at least three point
	/// collections. Width is the X span of the first collection's first two points, height is the
	/// second collection's first Y minus its second Y, and the origin is the third collection's
	/// second point. For example, X values 10 and 60, Y values 80 and 20 and point (10,20) give
	/// (10, 20, 50, 60). Empty is returned when children are missing or both sizes are zero.
	/// </summary>
	private RectangleF GetFrameBounds(ElementContainer container)
	{
		if (container.ChildCount() > 0)
		{
			ElementContainer inner = container.GetChild(0) as ElementContainer;
			if (inner.ChildCount() >= 3)
			{
				ArrayList arrayList = ((PointCollection)inner.GetChild(0)).GetPoints();
				float width = ((PointF)arrayList[1]).X - ((PointF)arrayList[0]).X;
				ArrayList arrayList2 = ((PointCollection)inner.GetChild(1)).GetPoints();
				float height = ((PointF)arrayList2[0]).Y - ((PointF)arrayList2[1]).Y;
				ArrayList arrayList3 = ((PointCollection)inner.GetChild(2)).GetPoints();
				float x = ((PointF)arrayList3[1]).X;
				float y = ((PointF)arrayList3[1]).Y;
				if (width != 0f || height != 0f)
				{
					return new RectangleF(x, y, width, height);
				}
				return RectangleF.Empty;
			}
			return RectangleF.Empty;
		}
		return RectangleF.Empty;
	}

	internal PageRenderer(Document2 document)
	{
		this.enabled = true;
		ArrayList arrayList = new ArrayList();
		BlockBuilder blockBuilder = new BlockBuilder();
		ArrayList arrayList2 = new ArrayList();
		// Tracking is forced on while frames are changed and set back to its earlier value at the
		// end.
		bool flag = ElementStore.GetTracking();
		ElementStore.SetTracking(true);
		ElementContainer container = document;
		int num = 0;
		while (num < container.ChildCount())
		{
			ContentElement element = container.GetChild(num);
			ElementFrame frame = element as ElementFrame;
			// Hidden frames and zero-width frames take no part in either the index or the
			// duplicate pass.
			if (frame != null && !frame.IsHidden() && this.HasWidth(frame))
			{
				ArrayType item = new ArrayType(frame);
				// Each index entry carries the item itself, so query results can be compared by
				// reference with the list members below.
				arrayList2.Add(new BlockBuilder.BlockEntry(RectangleF.FromLTRB(item.GetBounds().Left, item.GetBounds().Top, item.GetBounds().Right, item.GetBounds().Bottom), item));
				arrayList.Add(item);
			}
			num++;
		}
		// The index must be built before any query in the loop below.
		blockBuilder.Build(arrayList2);
		IEnumerator enumerator = arrayList.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ArrayType current = (ArrayType)enumerator.Current;
				// Items with no text are skipped entirely, while all-space text skips only the
				// duplicate search and still reaches Normalize.
				if (current.GetText().Length == 0)
				{
					continue;
				}
				if (current.GetText().Trim(new char[]
				{
					' '
				}).Length > 0)
				{
					ArrayList arrayList3 = new ArrayList();
					// A result count of one means only the current item came back, so there is
					// nothing to compare.
					blockBuilder.Query(RectangleF.FromLTRB(current.GetBounds().Left, current.GetBounds().Top, current.GetBounds().Right, current.GetBounds().Bottom), arrayList3);
					if (arrayList3.Count > 1)
					{
						IEnumerator enumerator2 = arrayList3.GetEnumerator();
						try
						{
							while (enumerator2.MoveNext())
							{
								ArrayType other = (ArrayType)enumerator2.Current;
								if (current == other)
								{
									continue;
								}
								if (this.AreAligned(current, other))
								{
									// Equal trimmed texts pass the first test, so the current item
									// keeps its text and the other is cleared; another item whose
									// text is all spaces trims to an empty string and is cleared
									// too.
									string value = current.GetText().Trim(new char[]
									{
										' '
									});
									// A frame whose trimmed text is contained in an aligned,
									// overlapping frame's text is cleared; with "Total 42" and
									// "42" on one line, the "42" frame loses its text, whichever
									// comes first.
									if (value.IndexOf(other.GetText().Trim(new char[]
									{
										' '
									})) != -1)
									{
										// processed is true when the other item still had text and
										// comes earlier in the list, so its own outer-loop turn is
										// over; only then is it removed here, while a later item
										// is only cleared.
										bool processed = other.GetText().Length > 0 && arrayList.IndexOf(other) < arrayList.IndexOf(current);
										other.ClearText();
										if (processed)
										{
											ElementHelper2.Remove(other);
										}
									}
									else if (other.GetText().Trim(new char[]
									{
										' '
									}).IndexOf(value) != -1)
									{
										// When the other text contains this one, the current item
										// gives way and the search stops, since its text is now
										// empty.
										current.ClearText();
										break;
									}
								}
							}
						}
						finally
						{
							IDisposable disposable = enumerator2 as IDisposable;
							if (disposable != null)
							{
								disposable.Dispose();
							}
						}
					}
				}
				// Normalize runs on every item that gets this far, and the item is removed when
				// its text ends up empty, as it does after giving way.
				ElementHelper2.Normalize(current, true);
				if (current.GetText() == "")
				{
					ElementHelper2.Remove(current);
				}
			}
		}
		finally
		{
			IDisposable disposable2 = enumerator as IDisposable;
			if (disposable2 != null)
			{
				disposable2.Dispose();
			}
		}
		ElementStore.SetTracking(flag);
	}

	/// <summary>
	/// Runs a fresh visitor over the document and returns it; callers read the images through
	/// GetRenderer and the states and polygons through GetOutput.
	/// </summary>
	internal static PageRenderer.ContentVisitor CreateVisitor(Document2 document)
	{
		PageRenderer.ContentVisitor contentVisitor = new PageRenderer.ContentVisitor();
		document.Accept(contentVisitor);
		return contentVisitor;
	}

	/// <summary>
	/// Unwraps one leading GraphicsState, then wraps each direct image child of that container in
	/// an ImageNode, first passing images with empty bounds through NormalizeOrientation.
	/// </summary>
	internal static PageRenderer Load(Document2 document)
	{
		PageRenderer renderer = new PageRenderer();
		bool flag = ElementStore.GetTracking();
		ElementStore.SetTracking(true);
		try
		{
		ElementContainer container = document;
		if (container.ChildCount() > 0)
		{
			if (container.GetChild(0) is GraphicsState)
			{
				container = (container.GetChild(0) as ElementContainer);
			}
		}
		int num = 0;
		while (num < container.ChildCount())
		{
			ContentElement element = container.GetChild(num);
			ImageElement image = element as ImageElement;
			if (image != null)
			{
				RectangleF rectangleF = image.GetBounds();
				if (rectangleF.IsEmpty)
				{
					image = PageRenderer.NormalizeOrientation(image);
				}
				renderer.AddElement(new ImageNode(image));
			}
			num++;
		}
		}
		finally
		{
			// The finally block restores the tracking setting even when loading throws.
			ElementStore.SetTracking(flag);
		}
		return renderer;
	}

	/// <summary>
	/// PICT has no GDI+ ImageFormat, so it and any unlisted type map to PNG.
	/// </summary>
	private static System.Drawing.Imaging.ImageFormat GetImageFormat(ImageTypeCore imageType)
	{
		System.Drawing.Imaging.ImageFormat result;
		switch (imageType)
		{
		case ImageTypeCore.Emf:
			result = System.Drawing.Imaging.ImageFormat.Emf;
			break;
		case ImageTypeCore.Wmf:
			result = System.Drawing.Imaging.ImageFormat.Wmf;
			break;
		case ImageTypeCore.Pict:
			result = System.Drawing.Imaging.ImageFormat.Png;
			break;
		case ImageTypeCore.Jpeg:
			result = System.Drawing.Imaging.ImageFormat.Jpeg;
			break;
		case ImageTypeCore.Gif:
			result = System.Drawing.Imaging.ImageFormat.Gif;
			break;
		case ImageTypeCore.Png:
			result = System.Drawing.Imaging.ImageFormat.Png;
			break;
		case ImageTypeCore.Bmp:
			result = System.Drawing.Imaging.ImageFormat.Bmp;
			break;
		case ImageTypeCore.Tiff:
			result = System.Drawing.Imaging.ImageFormat.Tiff;
			break;
		default:
			result = System.Drawing.Imaging.ImageFormat.Png;
			break;
		}
		return result;
	}

	/// <summary>
	/// Same mapping keyed by FileFormat, with MacPICT and unlisted values also mapped to PNG.
	/// </summary>
	private static System.Drawing.Imaging.ImageFormat GetImageFormat(FileFormat fileFormat)
	{
		System.Drawing.Imaging.ImageFormat result;
		switch (fileFormat)
		{
		case FileFormat.Bmp:
			result = System.Drawing.Imaging.ImageFormat.Bmp;
			break;
		case FileFormat.Wmf:
			result = System.Drawing.Imaging.ImageFormat.Wmf;
			break;
		case FileFormat.Jpeg:
			result = System.Drawing.Imaging.ImageFormat.Jpeg;
			break;
		case FileFormat.Tiff:
			result = System.Drawing.Imaging.ImageFormat.Tiff;
			break;
		case FileFormat.Gif:
			result = System.Drawing.Imaging.ImageFormat.Gif;
			break;
		case FileFormat.Emf:
			result = System.Drawing.Imaging.ImageFormat.Emf;
			break;
		case FileFormat.Png:
			result = System.Drawing.Imaging.ImageFormat.Png;
			break;
		case FileFormat.MacPICT:
			result = System.Drawing.Imaging.ImageFormat.Png;
			break;
		default:
			result = System.Drawing.Imaging.ImageFormat.Png;
			break;
		}
		return result;
	}

	/// <summary>
	/// A negative width or height marks a mirrored image. Width alone flips horizontally, height
	/// alone uses Rotate180FlipX, which equals a vertical flip, and both give a half turn. The data
	/// is decoded, transformed, re-encoded and wrapped in a new element at the same location with
	/// absolute sizes; for example, size (-100, 50) gives RotateNoneFlipX and size (100, 50). With
	/// neither negative, the source is returned as is.
	/// </summary>
	private static ImageElement NormalizeOrientation(ImageElement source)
	{
		bool flag = source.GetSize().Width < 0f;
		bool flag2 = source.GetSize().Height < 0f;
		RotateFlipType rotateFlipType = RotateFlipType.RotateNoneFlipNone;
		if (flag)
		{
			if (flag2)
			{
				rotateFlipType = RotateFlipType.Rotate180FlipNone;
			}
			else
			{
				rotateFlipType = RotateFlipType.RotateNoneFlipX;
			}
		}
		else if (flag2)
		{
			rotateFlipType = RotateFlipType.Rotate180FlipX;
		}
		ImageElement result;
		if (rotateFlipType == System.Drawing.RotateFlipType.RotateNoneFlipNone)
		{
			result = source;
		}
		else
		{
			System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(source.GetData()));
			try
			{
				image.RotateFlip(rotateFlipType);
				using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
				{
					image.Save(memoryStream, PageRenderer.GetImageFormat(source.GetFormat()));
					result = new ImageElement(source.GetLocation(), new SizeF(Math.Abs(source.GetSize().Width), Math.Abs(source.GetSize().Height)), memoryStream.ToArray());
				}
			}
			finally
			{
				if (image != null)
				{
					image.Dispose();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Adds every element of every row of the other renderer to this one, in row order and then
	/// element order.
	/// </summary>
	internal void AppendChildren(PageRenderer other)
	{
		int num = 0;
		while (num < other.Count())
		{
			int num2 = 0;
			while (num2 < other.GetRow(num).ElementCount())
			{
				this.AddElement(other.GetRow(num).GetElement(num2));
				num2++;
			}
			num++;
		}
	}

	private bool HasWidth(ElementFrame frame)
	{
		return 0f != frame.GetSize().Width;
	}

	internal class ContentVisitor : ContentVisitorBase
	{
		/// <summary>
		/// renderer receives the ImageNodes, while output receives the finished page state and the
		/// numbered polygons.
		/// </summary>
		private PageRenderer renderer;

		private ContentWriter output;

		/// <summary>
		/// Stack of open graphics states, whose bottom entry is the page root pushed by BeginPage.
		/// </summary>
		private Stack states;

		/// <summary>
		/// Sequence number shared by images and text, so visiting an image, a polygon and then an
		/// image numbers them 1, 2 and 3.
		/// </summary>
		private int counter;

		public override void BeginPage(Document2 document)
		{
			GraphicsState graphicsState = new GraphicsState();
			graphicsState.SetTransform(new AxisTransform(1f, 0f, 0f, 1f, 0f, 0f));
			this.states.Push(graphicsState);
		}

		/// <summary>
		/// Pops the page root and hands it to the output, which relies on every VisitGroup having
		/// been matched by an EndGroup.
		/// </summary>
		public override void EndPage(Document2 document)
		{
			this.output.AddState(this.states.Pop() as GraphicsState);
		}

		public override void VisitGroup(GraphicsState state)
		{
			// A count of one means only the page root is open, so only top-level groups are
			// attached to the root; deeper groups are pushed without being attached here.
			if (this.states.Count == 1)
			{
				((GraphicsState)this.states.Peek()).AddChild(state);
			}
			// Every group is pushed, even when it is not attached, so the pop in EndGroup stays
			// paired.
			this.states.Push(state);
		}

		public override void EndGroup(GraphicsState state)
		{
			this.states.Pop();
		}

		public override void VisitImage(ImageElement image)
		{
			// The counter is incremented first, so the first number handed out is 1.
			int num = this.counter = this.counter + 1;
			this.GetRenderer().AddElement(new ImageNode(image, num));
		}

		public override void VisitText(AxisPolygon polygon)
		{
			// Text polygons follow the same top-level rule as groups before being numbered into
			// the output.
			if (this.states.Count == 1)
			{
				((GraphicsState)this.states.Peek()).AddChild(polygon);
			}
			ContentWriter contentWriter = this.GetOutput();
			int num = this.counter = this.counter + 1;
			contentWriter.AddPolygon(polygon, num);
		}

		public PageRenderer GetRenderer()
		{
			return this.renderer;
		}

		public ContentWriter GetOutput()
		{
			return this.output;
		}

		/// <summary>
		/// The stack starts empty, so BeginPage must push the root before EndPage can pop it.
		/// </summary>
		public ContentVisitor()
		{
			this.renderer = new PageRenderer();
			this.output = new ContentWriter();
			this.states = new System.Collections.Stack();
		}
	}
}

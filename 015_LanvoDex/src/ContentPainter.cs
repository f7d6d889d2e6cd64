/*
 * Rebuilds a list of content blocks and renders them. Each block can be passed through
 * GraphicsStateWalker, which copies its element tree into a new Block and adjusts it along the
 * way. It multiplies group and page-flip matrices into text runs and paths, rounds font sizes to
 * half points, recomputes text widths and redraws images into new bitmaps under the current
 * transform. RenderItems feeds every rebuilt or unchanged block to an ItemWalker, reports progress
 * after each one, and finally renders the walker's root into the drawing commands. Out-of-memory
 * and argument failures are retried: bitmap allocation shrinks its size, and ProcessBlock asks the
 * settings' context to recover the block.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using LanvoDex.Actions;

internal class ContentPainter
{
	/// <summary>
	/// Multicast progress delegate, null while nobody is subscribed; it is changed only through the
	/// compare-exchange loops in AddProgressChanged and RemoveProgressChanged.
	/// </summary>
	private ValueChangedHandler progressChanged;

	internal ContentPainter()
	{
		// The call is static, so its effect is not tied to this painter instance.
		TextFlow.SetLayoutEnabled(true);
	}

	/// <summary>
	/// Runs a fresh walker over one block. If the walk fails with OutOfMemoryException or
	/// ArgumentException and a context exists, it asks the context for a replacement block at the
	/// same index and tries again with one retry fewer. Starting from 5, recovery happens with 4,
	/// 3, 2, 1, 0 and -1, and the throw only comes at -1. That gives up to seven walks in total.
	/// Any other exception, or no context, rethrows at once.
	/// </summary>
	private Block ProcessBlock(Block block, int index, TextSettings settings, int retries)
	{
		Block result;
		try
		{
			GraphicsStateWalker walker = new GraphicsStateWalker();
			walker.options = settings;
			// With a context present, bitmap allocation does not shrink on failure, so the
			// exception reaches the catch below and the whole block is recovered instead.
			walker.canRetry = settings.Context == null;
			result = walker.PopResult(block);
		}
		catch (Exception ex)
		{
			if (retries < 0 || settings.Context == null || !(ex is OutOfMemoryException || ex is ArgumentException))
			{
				throw;
			}
			result = ProcessBlock((Block)((RenderContext4)settings.Context).RecoverBlock(index, ex), index, settings, retries - 1);
		}
		return result;
	}

	/// <summary>
	/// Items must all be Block instances, or the foreach cast throws. The index is incremented
	/// before use, so it is 1-based: the first block is recovered as index 1 and reported as
	/// progress 1 of items.Count.
	/// </summary>
	public void RenderItems(ArrayList items, IDrawingCommands commands, TextSettings settings)
	{
		ItemWalker walker = new ItemWalker(settings);
		int index = 0;
		foreach (Block block in items)
		{
			index++;
			Block result = block;
			// Without Trimming, blocks are appended exactly as given and no walker runs.
			if (settings.Trimming)
			{
				result = ProcessBlock(block, index, settings, 5);
			}
			walker.Append(result);
			ReportProgress(index, items.Count);
		}
		// Checked after all items are appended, so a missing root is an error even when commands
		// is null and nothing would be drawn.
		if (walker.GetRoot() == null)
		{
			throw new InvalidOperationException(PdfNamedAction.GetString("", 14));
		}
		// A null commands argument still walks and validates every block but skips the final
		// render.
		if (commands != null)
		{
			walker.GetRoot().Render(commands);
		}
	}

	/// <summary>
	/// Raises the event with the 1-based position and the total count; it does nothing when there
	/// are no subscribers.
	/// </summary>
	private void ReportProgress(int current, int total)
	{
		if (progressChanged != null)
		{
			progressChanged(this, new ProgressEventArgs(current, total));
		}
	}

	/// <summary>
	/// Lock-free subscribe: it combines the handler into a snapshot and swaps it in only if the
	/// field still holds that snapshot. If another thread changed the field in between,
	/// CompareExchange returns the newer value and the loop retries from it, so a concurrent add or
	/// remove is not lost.
	/// </summary>
	public void AddProgressChanged(ValueChangedHandler handler)
	{
		ValueChangedHandler current = progressChanged;
		ValueChangedHandler previous;
		do
		{
			previous = current;
			ValueChangedHandler combined = (ValueChangedHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref progressChanged, combined, previous);
		}
		while ((object)current != previous);
	}

	/// <summary>
	/// Same compare-exchange loop as AddProgressChanged, using Delegate.Remove. A handler that is
	/// not subscribed leaves the list unchanged, and removing the last handler sets the field back
	/// to null.
	/// </summary>
	public void RemoveProgressChanged(ValueChangedHandler handler)
	{
		ValueChangedHandler current = progressChanged;
		ValueChangedHandler previous;
		do
		{
			previous = current;
			ValueChangedHandler remaining = (ValueChangedHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref progressChanged, remaining, previous);
		}
		while ((object)current != previous);
	}

	/// <summary>
	/// Visitor that builds a copy of the visited tree. The top of elements is the container that
	/// receives new children: begin visits push a copy and end visits pop it. The transforms stack
	/// gets one matrix per open group. pageHeight and currentBlock come from VisitPoint, so that
	/// visit must come first.
	/// </summary>
	internal class GraphicsStateWalker : ElementVisitor2
	{
		/// <summary>
		/// Each failed bitmap allocation shrinks both sides to about two thirds, truncated:
		/// 3000x2000 becomes 2000x1333.
		/// </summary>
		private const float ShrinkFactor = 0.6666667f;

		private float pageHeight;

		internal TextSettings options;

		private Block currentBlock;

		private Stack elements = new Stack();

		private Stack transforms = new Stack();

		/// <summary>
		/// When false, AllocateBitmap rethrows on the first failure instead of shrinking.
		/// </summary>
		internal bool canRetry = true;

		public GraphicsStateWalker()
		{
		}

		/// <summary>
		/// After a balanced walk only the root Block pushed by VisitPoint remains. A non-Block on
		/// top raises ArgumentException, which ProcessBlock treats as recoverable. An empty stack
		/// makes Pop throw InvalidOperationException, which it does not recover.
		/// </summary>
		public Block PopResult(Block block)
		{
			block.Accept(this);
			Block result = elements.Pop() as Block;
			if (result == null)
			{
				throw new ArgumentException(PdfNamedAction.GetString("", 13));
			}
			return result;
		}

		/// <summary>
		/// The new root has the source's size and starts empty. It stays on the stack because
		/// VisitPointEnd does nothing, so PopResult can take it.
		/// </summary>
		public override void VisitPoint(Block block)
		{
			currentBlock = new Block(block.Width(), block.Height());
			elements.Push(currentBlock);
			pageHeight = block.Height();
		}

		public override void VisitPointEnd(Block block)
		{
		}

		/// <summary>
		/// An identity matrix is pushed for groups without one, so the transforms depth always
		/// matches the group depth. The copy keeps the same matrix reference and clip, joins the
		/// current container, and then becomes the container for the group's children.
		/// </summary>
		public override void VisitGroupBegin(DrawingElement element)
		{
			TransformMatrix transform;
			if (element.Source() != null)
			{
				transform = element.Source();
			}
			else
			{
				transform = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			}
			transforms.Push(transform);
			DrawingElement copy = new DrawingElement();
			copy.Next(element.Source());
			copy.Fill(element.Clip());
			((ElementBase)elements.Peek()).Add((IDrawable)copy);
			elements.Push(copy);
		}

		/// <summary>
		/// The Count check keeps an unbalanced end from throwing on the transforms stack, but the
		/// elements stack is still popped unconditionally.
		/// </summary>
		public override void VisitGroupEnd(DrawingElement element)
		{
			if (transforms.Count > 0)
			{
				transforms.Pop();
			}
			elements.Pop();
		}

		/// <summary>
		/// Stack enumeration runs from the most recently pushed, innermost group outward, and each
		/// matrix is appended in that order. An empty stack yields identity.
		/// </summary>
		private TransformMatrix GetCombinedTransform()
		{
			TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			foreach (TransformMatrix transform in transforms)
			{
				result.Multiply(transform, MatrixOrder.Append);
			}
			return result;
		}

		/// <summary>
		/// A vertical mirror is prepended to the run's own matrix. In Pinned mode the page flip (y
		/// to pageHeight minus y) is then appended; otherwise the open groups' combined matrix is
		/// appended. A run without a matrix gets just the page flip or just the combined matrix.
		/// </summary>
		public override void VisitTextLine(TextRun5 run)
		{
			if (run.Source() != null)
			{
				run.Source().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
				if (options.Pinned)
				{
					run.Source().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
				}
				else
				{
					run.Source().Multiply(GetCombinedTransform(), MatrixOrder.Append);
				}
			}
			else if (options.Pinned)
			{
				run.SetTransform(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight));
			}
			else
			{
				run.SetTransform(GetCombinedTransform());
			}

			TransformMatrix transform = run.Source();
			PointF location = transform.TransformPoint(run.Location());
			// Average of the absolute x and y scale times the nominal size: M11 = 2, M22 = -1 and
			// size 10 give (2 + 1) / 2 * 10 = 15.
			float fontSize = (Math.Abs(transform.M11()) + Math.Abs(transform.M22())) / 2f * run.Font().Size();
			FontMetrics2 font;
			if (options.Dirty && run.Font().Family() != null)
			{
				font = new FontMetrics2(fontSize, run.Font().Style(), run.Font().Family());
			}
			else
			{
				font = NamedActionCache.Instance().CreateFont(run.Font().FamilyName(), fontSize, run.Font().Style());
			}

			// Rounds to the nearest half point: 12.2 becomes 12, 12.6 becomes 12.5 and 12.8
			// becomes 13. A zero size returns before this, so such a run is dropped from the
			// output.
			float wholeSize = (float)Math.Floor(font.Size());
			float originalSize = font.Size();
			float fraction = font.Size() - wholeSize;
			if (font.Size() == 0f)
			{
				return;
			}
			if (fraction <= 0.25)
			{
				font.SetSize(wholeSize);
			}
			else if (fraction <= 0.75)
			{
				font.SetSize(wholeSize + 0.5f);
			}
			else
			{
				font.SetSize(wholeSize + 1f);
			}

			// With explicit spacing, the width is summed per character. A non-positive stored
			// width is measured with the run's unscaled font, which assumes the text has at least
			// formatter.Count characters. Spacing on the first character moves the start right by
			// |M11 * spacing|, and spacing on the last character widens it.
			if (run.Spacing() != null)
			{
				FormatterBase formatter = new FormatterBase(run.Spacing());
				float totalWidth = 0f;
				for (int i = 0; i < formatter.Count(); i++)
				{
					float charWidth;
					float width = formatter.GetWidth(i);
					if (width > 0f)
					{
						charWidth = width;
					}
					else
					{
						FontMetrics2 runFont = run.Font();
						char character = run.Text()[i];
						charWidth = runFont.MeasureStringSize(character.ToString()).Width;
					}
					float spacing = formatter.GetSpacing(i);
					if (spacing != 0f)
					{
						if (i == 0)
						{
							location = new PointF(location.X + Math.Abs(transform.M11() * spacing), location.Y);
						}
						if (i == formatter.Count() - 1)
						{
							charWidth += spacing;
						}
					}
					totalWidth += charWidth;
				}
				// Scales the width by the rounding change: original 12.2 rounded to 12 gives 1 -
				// 0.2 / 12, about 0.983.
				float ratio = 1f - (originalSize - font.Size()) / font.Size();
				run.SetSize(new SizeF(Math.Abs(transform.M11() * totalWidth * ratio), run.Size().Height));
			}
			else
			{
				// The measured size replaces the stored one when the stored size is zero in either
				// direction, or when the measured width is more than twice the stored width.
				// Stored 40x10 against measured 90x12 becomes 90x12, and against measured 60x25 it
				// becomes 40x25 because only the height ratio exceeds 2.
				SizeF measured = font.MeasureStringSize(run.Text());
				if (run.Size().Width == 0f || run.Size().Height == 0f)
				{
					run.SetSize(measured);
				}
				else if (measured.Width / run.Size().Width > 2f)
				{
					run.SetSize(measured);
				}
				else if (measured.Height / run.Size().Height > 2f)
				{
					run.SetSize(new SizeF(run.Size().Width, measured.Height));
				}
			}

			// The copy uses the rounded font and shifted location, takes its clip from the
			// enclosing group if the top of the stack is one, and goes to the root block rather
			// than the current container.
			TextRun5 copy = new TextRun5(font, run.Brush(), run.Pen(), location, run.Text(), run.Size(), run.Mode());
			DrawingElement group = elements.Peek() as DrawingElement;
			if (group != null)
			{
				copy.SetClip(group.Clip());
			}
			currentBlock.Add((IDrawable)copy);
		}

		/// <summary>
		/// The copy gets identity when the source has no matrix. Only Pinned mode changes it
		/// further, appending the page flip; group matrices are not combined in. It stays the
		/// container until EndTransform.
		/// </summary>
		public override void VisitTransform(GraphicsPath2 path)
		{
			GraphicsPath2 copy = new GraphicsPath2(path.Points());
			copy.SetBrush(path.Brush());
			copy.SetPen(path.Pen());
			copy.SetClip(path.Clip());
			copy.SetTransform(path.Source());
			if (copy.Source() == null)
			{
				copy.SetTransform(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
			}
			if (options.Pinned)
			{
				copy.Source().Multiply(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
			}
			((ElementBase)elements.Peek()).Add((IDrawable)copy);
			elements.Push(copy);
		}

		public override void EndTransform(GraphicsPath2 path)
		{
			elements.Pop();
		}

		/// <summary>
		/// Copies only the closed flag; the children arrive through later visits while this copy is
		/// on top.
		/// </summary>
		public override void VisitLinkBegin(PathSegment3 segment)
		{
			PathSegment3 copy = new PathSegment3();
			copy.IsClosed(segment.IsClosed());
			((ElementBase)elements.Peek()).Add((IDrawable)copy);
			elements.Push(copy);
		}

		public override void VisitLinkEnd(PathSegment3 segment)
		{
			elements.Pop();
		}

		/// <summary>
		/// Shapes and Bezier paths are added as the same instances, not copies.
		/// </summary>
		public override void VisitShape(PointSequence shape)
		{
			((ElementBase)elements.Peek()).Add((IDrawable)shape);
		}

		public override void VisitPath(BezierSegment path)
		{
			((ElementBase)elements.Peek()).Add((IDrawable)path);
		}

		/// <summary>
		/// After a shrunken allocation, multiplies scale by actual over requested size so callers
		/// can draw into the smaller bitmap. A 3000x2000 request that shrank once gives ratios
		/// 2000/3000 and 1333/2000.
		/// </summary>
		private Bitmap CreateBitmap(int width, int height, PixelFormat format, TransformMatrix scale, int retries)
		{
			int actualWidth = width;
			int actualHeight = height;
			Bitmap bitmap = AllocateBitmap(ref actualWidth, ref actualHeight, format, retries);
			if (actualWidth != width || actualHeight != height)
			{
				scale.Multiply(new TransformMatrix((float)actualWidth / (float)width, 0f, 0f, (float)actualHeight / (float)height, 0f, 0f));
			}
			return bitmap;
		}

		/// <summary>
		/// Recursive retry that leaves the final size in width and height. Starting with 5 retries
		/// it makes up to six attempts and five shrinks. A size truncated to zero fails again with
		/// ArgumentException and uses up the retries.
		/// </summary>
		private Bitmap AllocateBitmap(ref int width, ref int height, PixelFormat format, int retries)
		{
			Bitmap bitmap;
			try
			{
				bitmap = new Bitmap(width, height, format);
			}
			catch (Exception ex)
			{
				if (!canRetry || retries <= 0 || !(ex is OutOfMemoryException || ex is ArgumentException))
				{
					throw;
				}
				width = (int)(width * ShrinkFactor);
				height = (int)(height * ShrinkFactor);
				bitmap = AllocateBitmap(ref width, ref height, format, retries - 1);
			}
			return bitmap;
		}

		/// <summary>
		/// Values within 0.02 of zero become zero; the cosine of 89 degrees, about 0.0175, snaps to
		/// 0.
		/// </summary>
		private float SnapToZero(float value)
		{
			if (Math.Abs(value) < 0.02)
			{
				value = 0f;
			}
			return value;
		}

		/// <summary>
		/// Keeps only the linear part, snapped, so the exact-zero tests in DrawRotatedImage work
		/// despite small floating-point errors.
		/// </summary>
		private TransformMatrix NormalizeRotation(TransformMatrix transform)
		{
			return new TransformMatrix(SnapToZero(transform.M11()), SnapToZero(transform.M12()), SnapToZero(transform.M21()), SnapToZero(transform.M22()), 0f, 0f);
		}

		/// <summary>
		/// Pinned mode goes straight to DrawScaledImage. Otherwise an axis-aligned transform gets a
		/// vertical-flip correction unless its signs are negative x with positive y.
		/// </summary>
		public void DrawRotatedImage(ImageElement image)
		{
			if (options.Pinned)
			{
				DrawScaledImage(image);
				return;
			}
			try
			{
				TransformMatrix transform = GetCombinedTransform();
				TransformMatrix correction = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				TransformMatrix rotation = NormalizeRotation(transform);
				if (rotation.M12() == 0f && rotation.M21() == 0f && ((rotation.M11() > 0f && rotation.M22() > 0f) || (rotation.M11() < 0f && rotation.M22() < 0f) || (rotation.M11() > 0f && rotation.M22() < 0f)))
				{
					correction = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
				}

				// Off-diagonal terms are negated. Dividing by the image size maps the image
				// rectangle to unit-scale extents, with y inverted.
				Matrix matrix = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
				matrix.Multiply(new Matrix(correction.M11(), correction.M12(), correction.M21(), correction.M22(), 0f, 0f));
				matrix.Multiply(new Matrix(1f / image.Size().Width, 0f, 0f, -1f / image.Size().Height, 0f, 0f));
				RectangleF bounds = new RectangleF(0f, 0f, image.Size().Width, image.Size().Height);
				PointF[] corners = new PointF[]
				{
					new PointF(bounds.Left, bounds.Top),
					new PointF(bounds.Right, bounds.Top),
					new PointF(bounds.Left, bounds.Bottom),
					new PointF(bounds.Right, bounds.Bottom)
				};
				float minX = 0f;
				float minY = 0f;
				float maxX = 0f;
				float maxY = 0f;
				// Without correction or scaling, this bounding box gives the placed width and
				// height. Starting min and max at zero is harmless because corner (0,0) maps to
				// the origin under a matrix with no offset.
				Matrix rotationOnly = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
				rotationOnly.TransformPoints(corners);
				foreach (PointF point in corners)
				{
					minX = Math.Min(minX, point.X);
					minY = Math.Min(minY, point.Y);
					maxX = Math.Max(maxX, point.X);
					maxY = Math.Max(maxY, point.Y);
				}
				float width = Math.Abs(maxX - minX);
				float height = Math.Abs(maxY - minY);

				corners = new PointF[]
				{
					new PointF(bounds.Left, bounds.Top),
					new PointF(bounds.Right, bounds.Top),
					new PointF(bounds.Left, bounds.Bottom),
					new PointF(bounds.Right, bounds.Bottom)
				};
				matrix.TransformPoints(corners);
				minX = 0f;
				minY = 0f;
				maxX = 0f;
				maxY = 0f;
				foreach (PointF point in corners)
				{
					minX = Math.Min(minX, point.X);
					minY = Math.Min(minY, point.Y);
					maxX = Math.Max(maxX, point.X);
					maxY = Math.Max(maxY, point.Y);
				}
				float spanX = Math.Abs(maxX - minX);
				float spanY = Math.Abs(maxY - minY);
				// Makes the bitmap's longer side match the image's longer side. Image 200x100 with
				// spans 1 and 0.5 gives scale 200 and a 200x100 bitmap. roundX and roundY stretch
				// the drawing to fill the pixels added by Ceiling: a width of 99.5 becomes 100
				// with roundX about 1.005.
				float scale = Math.Max(image.Size().Width, image.Size().Height) / Math.Max(spanX, spanY);
				float scaledWidth = spanX * scale;
				float scaledHeight = spanY * scale;
				int pixelWidth = (int)Math.Ceiling((double)scaledWidth);
				int pixelHeight = (int)Math.Ceiling((double)scaledHeight);
				float roundX = pixelWidth / scaledWidth;
				float roundY = pixelHeight / scaledHeight;

				// Both off-diagonal terms being nonzero means a rotation or skew. That forces
				// 32-bit ARGB so the area outside the image can stay transparent; otherwise a
				// 24-bit source stays 24-bit and is later encoded as JPEG.
				bool keepAlpha = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
				Image source = LoadImage(image.Data(), keepAlpha);
				TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				PixelFormat format = (!keepAlpha && source.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb;
				Bitmap bitmap = CreateBitmap(pixelWidth, pixelHeight, format, bitmapScale, 5);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					// Adds the pixel scale, shrink ratio and rounding, then translates by the
					// scaled minimum so the bounding box starts at the bitmap origin.
					matrix.Multiply(new Matrix(scale * bitmapScale.M11() * roundX, 0f, 0f, scale * bitmapScale.M22() * roundY, 0f, 0f));
					float[] values = matrix.Elements;
					graphics.Transform = new Matrix(values[0], values[1], values[2], values[3], -minX * scale * bitmapScale.M11() * roundX, -minY * scale * bitmapScale.M22() * roundY);
					graphics.DrawImage(source, 0, 0);
				}

				// Moves the position back by the box size, by orientation: both diagonal terms
				// negative shifts both axes, a negative M21 shifts x, and the remaining mirrored
				// or rotated cases shift y.
				float offsetY = 0f;
				float offsetX = 0f;
				if (rotation.M22() < 0f && rotation.M11() < 0f)
				{
					offsetY = -height;
					offsetX = -width;
				}
				else if (rotation.M21() < 0f)
				{
					offsetX = -width;
				}
				else if ((rotation.M12() < 0f && rotation.M21() > 0f) || (rotation.M11() > 0f && rotation.M22() < 0f && rotation.M12() == 0f && rotation.M21() == 0f))
				{
					offsetY = -height;
				}

				ImageElement copy = new ImageElement(new PointF(transform.OffsetX() - transform.M12() + minX + offsetX, transform.OffsetY() - transform.M22() + minY + offsetY), new SizeF(width, height), EncodeImage(bitmap));
				((ElementBase)elements.Peek()).Add((IDrawable)copy);
			}
			catch (Exception ex)
			{
				// Clears the source element's data on the two recoverable exception types, then
				// always rethrows so ProcessBlock decides whether to recover.
				if (ex is OutOfMemoryException || ex is ArgumentException)
				{
					image.SetData(null);
				}
				throw;
			}
		}

		/// <summary>
		/// Same bitmap pipeline as DrawRotatedImage, but with the page flip's linear part instead
		/// of the correction and no orientation offsets. The y position is measured from
		/// pageHeight, and the bitmap is disposed after encoding.
		/// </summary>
		public void DrawScaledImage(ImageElement image)
		{
			try
			{
				TransformMatrix transform = GetCombinedTransform();
				TransformMatrix flip = new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight);
				Matrix matrix = new Matrix(transform.M11(), -transform.M12(), -transform.M21(), transform.M22(), 0f, 0f);
				matrix.Multiply(new Matrix(flip.M11(), flip.M12(), flip.M21(), flip.M22(), 0f, 0f));
				matrix.Multiply(new Matrix(1f / image.Size().Width, 0f, 0f, -1f / image.Size().Height, 0f, 0f));
				RectangleF bounds = new RectangleF(0f, 0f, image.Size().Width, image.Size().Height);
				PointF[] corners = new PointF[]
				{
					new PointF(bounds.Left, bounds.Top),
					new PointF(bounds.Right, bounds.Top),
					new PointF(bounds.Left, bounds.Bottom),
					new PointF(bounds.Right, bounds.Bottom)
				};
				matrix.TransformPoints(corners);
				float minX = 0f;
				float minY = 0f;
				float maxX = 0f;
				float maxY = 0f;
				foreach (PointF point in corners)
				{
					minX = Math.Min(minX, point.X);
					minY = Math.Min(minY, point.Y);
					maxX = Math.Max(maxX, point.X);
					maxY = Math.Max(maxY, point.Y);
				}
				float width = Math.Abs(maxX - minX);
				float height = Math.Abs(maxY - minY);
				float scale = Math.Max(image.Size().Width, image.Size().Height) / Math.Max(width, height);
				float scaledWidth = width * scale;
				float scaledHeight = height * scale;
				int pixelWidth = (int)Math.Ceiling((double)scaledWidth);
				int pixelHeight = (int)Math.Ceiling((double)scaledHeight);
				float roundX = pixelWidth / scaledWidth;
				float roundY = pixelHeight / scaledHeight;

				bool keepAlpha = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
				Image source = LoadImage(image.Data(), keepAlpha);
				TransformMatrix bitmapScale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				Bitmap bitmap = CreateBitmap(pixelWidth, pixelHeight, (!keepAlpha && source.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb, bitmapScale, 5);
				using (bitmap)
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						matrix.Multiply(new Matrix(scale * bitmapScale.M11() * roundX, 0f, 0f, scale * bitmapScale.M22() * roundY, 0f, 0f));
						float[] values = matrix.Elements;
						graphics.Transform = new Matrix(values[0], values[1], values[2], values[3], -minX * scale * bitmapScale.M11() * roundX, -minY * scale * bitmapScale.M22() * roundY);
						graphics.DrawImage(source, 0, 0);
						ImageElement copy = new ImageElement(new PointF(transform.OffsetX() - transform.M12() + minX, pageHeight - transform.OffsetY() - transform.M22() + minY), new SizeF(width, height), EncodeImage(bitmap));
						((ElementBase)elements.Peek()).Add((IDrawable)copy);
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is OutOfMemoryException || ex is ArgumentException)
				{
					image.SetData(null);
				}
				throw;
			}
		}

		/// <summary>
		/// Redraws the decoded image into a new bitmap so the result no longer depends on the
		/// MemoryStream, which Image.FromStream otherwise needs kept open. Null data throws
		/// ArgumentNullException, an ArgumentException, so it counts as recoverable.
		/// </summary>
		private Image LoadImage(byte[] data, bool keepAlpha)
		{
			Image original = Image.FromStream(new MemoryStream(data));
			Image copy = new Bitmap(original.Width, original.Height, (!keepAlpha && original.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);
			Graphics graphics = Graphics.FromImage(copy);
			graphics.DrawImage(original, 0, 0, original.Width, original.Height);
			graphics.Dispose();
			original.Dispose();
			return copy;
		}

		/// <summary>
		/// A 24-bit bitmap has no alpha and is saved as JPEG; any other format goes to PNG so alpha
		/// is kept.
		/// </summary>
		private byte[] EncodeImage(Bitmap bitmap)
		{
			MemoryStream stream = new MemoryStream();
			if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
			{
				bitmap.Save(stream, ImageFormat.Jpeg);
			}
			else
			{
				bitmap.Save(stream, ImageFormat.Png);
			}
			return stream.ToArray();
		}

		/// <summary>
		/// Every image goes through DrawRotatedImage, which itself switches to DrawScaledImage in
		/// Pinned mode.
		/// </summary>
		public override void VisitImageBlock(ImageElement image)
		{
			DrawRotatedImage(image);
		}

		/// <summary>
		/// These element kinds are added to the current container unchanged, as the same instances.
		/// </summary>
		public override void VisitRawElement(ScriptAction element)
		{
			((ElementBase)elements.Peek()).Add((IDrawable)element);
		}

		public override void VisitTextElement(ElementNode element)
		{
			((ElementBase)elements.Peek()).Add((IDrawable)element);
		}

		public override void VisitGraphicElement(GraphicElement element)
		{
			((ElementBase)elements.Peek()).Add((IDrawable)element);
		}

		public override void VisitFormElement(FormElement element)
		{
			((ElementBase)elements.Peek()).Add((IDrawable)element);
		}

		public override void VisitMarker(ILayerNode element)
		{
			((ElementBase)elements.Peek()).Add((IDrawable)element);
		}
	}
}

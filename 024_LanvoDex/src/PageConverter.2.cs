/*
 * Converts a list of page containers by walking each one with a visitor that rebuilds its element
 * tree, rounding text font sizes and re-rasterising images through the open group transforms.
 * ConvertAll drives the loop: it optionally passes each container through ConvertContainer,
 * collects the results in an spr5295 built from the options, reports progress counted from 1, and
 * finally writes to the given writer. ContentRenderer keeps two stacks: elementStack holds the new
 * box and each open group, shape or annotation as the parent for the next element, and
 * transformStack holds one matrix per open group. Every Visit call that pushes is matched by an
 * EndVisit pop, while the box pushed by VisitBox stays on the stack for PopBox to return.
 * Allocation failures are handled in one of two places: the renderer shrinks bitmaps when pzl()
 * returns null, and otherwise ConvertContainer retries with a replacement container.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
#pragma warning disable 1591

internal class PageConverter
{
	/// <summary>
	/// Multicast delegate, changed only through the compare-exchange loops below; null while no
	/// handler is attached.
	/// </summary>
	private spr5005 progressHandler;

	internal PageConverter()
	{
		spr1470.aoqc(true);
	}

	/// <summary>
	/// A_3 is the remaining retry budget: starting from ConvertAll's 5, values 5 down to 0 each
	/// allow one more try, so up to six retries happen before the exception escapes. Each retry
	/// converts the container that the pzl() object returns for page index A_1 and the caught
	/// exception, not the original container.
	/// </summary>
	private IContainer ConvertContainer(IContainer A_0, int A_1, spr1029 A_2, int A_3)
	{
		try
		{
			ContentRenderer renderer = new ContentRenderer();
			renderer.renderOptions = A_2;
			// Bitmap shrinking inside the renderer is on only when pzl() returns null; otherwise
			// allocation failures reach the catch below.
			renderer.fallbackEnabled = A_2.pzl() == null;
			return renderer.PopBox(A_0);
		}
		catch (Exception ex)
		{
			// Only out-of-memory and argument errors are retried, and only when pzl() is non-null;
			// any other error, or an exhausted budget, is rethrown unchanged.
			if (A_3 >= 0 && A_2.pzl() != null)
			{
				if (ex is OutOfMemoryException || ex is ArgumentException)
				{
					return ConvertContainer((IContainer)((spr3633)A_2.pzl()).__n5feceb66ffc86f38d952786c(A_1, ex), A_1, A_2, A_3 - 1);
				}
			}
			throw;
		}
	}

	/// <summary>
	/// Items are counted from 1, so progress runs from 1 of N to N of N. When pzh() is false the
	/// original containers are passed on unchanged.
	/// </summary>
	public void ConvertAll(ArrayList A_0, IFormatWriter A_1, spr1029 A_2)
	{
		spr5295 output = new spr5295(A_2);
		int num = 0;
		foreach (IContainer item in A_0)
		{
			num++;
			IContainer a_ = item;
			if (A_2.pzh())
			{
				a_ = ConvertContainer(item, num, A_2, 5);
			}
			output.aorl(a_);
			RaiseProgress(num, A_0.Count);
		}
		// A null result from the aorl() getter is reported before anything is written.
		if (output.aorl() == null)
		{
			throw new InvalidOperationException();
		}
		// A null writer skips output, but the conversion itself still runs.
		if (A_1 != null)
		{
			output.aorl().__n5feceb66ffc86f38d952786c(A_1);
		}
	}

	private void RaiseProgress(int A_0, int A_1)
	{
		if (progressHandler != null)
		{
			progressHandler(this, new IndexRangeArgs(A_0, A_1));
		}
	}

	/// <summary>
	/// Lock-free add: builds the combined delegate and swaps it in only if the field has not
	/// changed since it was read; after a lost race it retries with the value that won.
	/// </summary>
	public void AddProgressHandler(spr5005 A_0)
	{
		spr5005 current = progressHandler;
		spr5005 previous;
		while (true)
		{
			previous = current;
			spr5005 combined = (spr5005)Delegate.Combine(previous, A_0);
			current = System.Threading.Interlocked.CompareExchange(ref progressHandler, combined, previous);
			if (object.ReferenceEquals(current, previous))
			{
				break;
			}
		}
	}

	/// <summary>
	/// Same compare-exchange loop as AddProgressHandler, using Delegate.Remove; removing the last
	/// handler leaves the field null.
	/// </summary>
	public void RemoveProgressHandler(spr5005 A_0)
	{
		spr5005 current = progressHandler;
		spr5005 previous;
		while (true)
		{
			previous = current;
			spr5005 remaining = (spr5005)Delegate.Remove(previous, A_0);
			current = System.Threading.Interlocked.CompareExchange(ref progressHandler, remaining, previous);
			if (object.ReferenceEquals(current, previous))
			{
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the tree rather than changing it in place: boxes, groups, shapes and annotations
	/// are copied, while links, markers and the other leaf kinds are attached as the same
	/// instances.
	/// </summary>
	internal class ContentRenderer : spr10077
	{
		/// <summary>
		/// Each failed allocation keeps two thirds of each dimension; after the five shrinks the
		/// callers allow, about 13% of the original size remains.
		/// </summary>
		private const float ShrinkFactor = 200f / 300f;

		private Stack elementStack = new Stack();

		private Stack transformStack = new Stack();

		private float pageHeight;

		internal bool fallbackEnabled = true;

		internal spr1029 renderOptions;

		internal IContainer currentBox;

		/// <summary>
		/// Hands this visitor to the container and then returns whatever is left on elementStack,
		/// which is the box from VisitBox because EndVisitBox never pops it. If anything other than
		/// a container is on top, ArgumentException is thrown, and ConvertContainer treats that as
		/// retryable.
		/// </summary>
		public IContainer PopBox(IContainer A_0)
		{
			((CanvasElement)A_0).__nad57366865126e55649ecb23(this);
			return elementStack.Pop() as IContainer ?? throw new ArgumentException();
		}

		public override void VisitBox(IContainer A_0)
		{
			currentBox = new IContainer(A_0.ytp(), A_0.ytq());
			elementStack.Push(currentBox);
			// Used as the translation in the (1,0,0,-1,0,pageHeight) flip that text, shapes and
			// fallback images get when pzg() is set.
			pageHeight = A_0.ytq();
		}

		public override void EndVisitBox(IContainer A_0)
		{
		}

		public override void VisitGroup(ShapeNode A_0)
		{
			// Exactly one matrix is pushed per group, the identity when the check on the group's
			// matrix fails, so EndVisitGroup can pop one and CombineTransforms sees every open
			// group.
			TransformMatrix transform = TransformMatrix.aidi(A_0.TransformMatrix(), (TransformMatrix)null) ? A_0.TransformMatrix() : new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			transformStack.Push(transform);
			ShapeNode group = new ShapeNode();
			group.afws(A_0.TransformMatrix());
			group.afws(A_0.__n4e07408562bedb8b60ce05c1());
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)group);
			elementStack.Push(group);
		}

		public override void EndVisitGroup(ShapeNode A_0)
		{
			if (transformStack.Count > 0)
			{
				transformStack.Pop();
			}
			elementStack.Pop();
		}

		/// <summary>
		/// Stack enumeration yields the innermost group first, so each outer matrix is appended
		/// after it; with no open groups the result is the identity.
		/// </summary>
		private TransformMatrix CombineTransforms()
		{
			TransformMatrix result = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			foreach (TransformMatrix item in transformStack)
			{
				result.aidi(item, MatrixOrder.Append);
			}
			return result;
		}

		public override void VisitText(TextBlock A_0)
		{
			// When the check succeeds, the text's matrix is replaced outright; otherwise its own
			// matrix is kept, mirrored in y first, and then mapped either by the page flip or by
			// the group matrices.
			if (TransformMatrix.aidk(A_0.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
			{
				if (renderOptions.pzg())
				{
					A_0.ixb(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight));
				}
				else
				{
					A_0.ixb(CombineTransforms());
				}
			}
			else
			{
				A_0.__nd4735e3a265e16eee03f5971().aidi(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
				if (renderOptions.pzg())
				{
					A_0.__nd4735e3a265e16eee03f5971().aidi(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
				}
				else
				{
					A_0.__nd4735e3a265e16eee03f5971().aidi(CombineTransforms(), MatrixOrder.Append);
				}
			}
			TransformMatrix transform = A_0.__nd4735e3a265e16eee03f5971();
			PointF position = A_0.__nd4735e3a265e16eee03f5971().aidi(A_0.ixe());
			// The font size is the original size times the mean absolute diagonal scale: diagonals
			// 2 and -2 with size 10 give 20, so the mirror sign does not reduce the size.
			float num = (Math.Abs(transform.aidb()) + Math.Abs(transform.aide())) / 2f * A_0.ixb().xkp();
			FontObject font;
			// The font is built directly only when pzo() is set and xki() is present; otherwise
			// the spr3726 factory supplies one from xko().
			if (renderOptions.pzo() && A_0.ixb().xki() != null)
			{
				font = new FontObject(num, A_0.ixb().xkk(), A_0.ixb().xki());
			}
			else
			{
				font = spr3726.vpc().__n5feceb66ffc86f38d952786c(A_0.ixb().xko(), num, A_0.ixb().xkk());
			}
			float num2 = (float)Math.Floor(font.xkp());
			float num3 = font.xkp();
			float num4 = font.xkp() - num2;
			// A font of size zero drops the text, and nothing is added to the box.
			if (font.xkp() == 0f)
			{
				return;
			}
			// Rounds to the nearest half point: 11.2 becomes 11, 11.3 becomes 11.5 and 11.8
			// becomes 12.
			if (num4 <= 0.25)
			{
				font.xkq(num2);
			}
			else if (num4 <= 0.75)
			{
				font.xkq(num2 + 0.5f);
			}
			else
			{
				font.xkq(num2 + 1f);
			}
			if (A_0.ixq() != null)
			{
				// With per-glyph data the width is rebuilt glyph by glyph: a positive stored
				// advance is used as it is, and otherwise the character is measured with the
				// source font. The text is indexed by i, so it needs at least as many characters
				// as bn reports.
				spr1970.bn bn = new spr1970.bn(A_0.ixq());
				float num5 = 0f;
				for (int i = 0; i < bn.iyf(); i++)
				{
					float num6;
					float num7 = bn.iyg(i);
					if (num7 > 0f)
					{
						num6 = num7;
					}
					else
					{
						num6 = A_0.ixb().xkm(A_0.__n454f63ac30c8322997ef025e()[i].ToString()).Width;
					}
					float num8 = bn.iyf(i);
					// A non-zero offset on the first glyph moves the start right by its scaled
					// magnitude; on the last glyph it is added to the width.
					if (num8 != 0f)
					{
						if (i == 0)
						{
							position = new PointF(position.X + Math.Abs(transform.aidb() * num8), position.Y);
						}
						if (i == bn.iyf() - 1)
						{
							num6 += num8;
						}
					}
					num5 += num6;
				}
				// Corrects for the rounding: 11.3 rounded to 11.5 gives 1 + 0.2 / 11.5, about
				// 1.017, which is applied to the scaled width.
				float num9 = 1f - (num3 - font.xkp()) / font.xkp();
				A_0.ixb(new SizeF(Math.Abs(transform.aidb() * num5 * num9), A_0.ixh().Height));
			}
			else
			{
				SizeF sizeF = font.xkm(A_0.__n454f63ac30c8322997ef025e());
				// The measured size replaces the stored one when the stored width or height is
				// zero or the measured width is more than twice the stored width; stored 50 by 10
				// against measured 120 by 12 gives a ratio of 2.4 and triggers it. Otherwise only
				// a measured height more than twice the stored height is taken over.
				if (A_0.ixh().Width == 0f || A_0.ixh().Height == 0f || sizeF.Width / A_0.ixh().Width > 2f)
				{
					A_0.ixb(sizeF);
				}
				else if (sizeF.Height / A_0.ixh().Height > 2f)
				{
					A_0.ixb(new SizeF(A_0.ixh().Width, sizeF.Height));
				}
			}
			TextBlock textBlock = new TextBlock(font, A_0.ixc(), A_0.ixd(), position, A_0.__n454f63ac30c8322997ef025e(), A_0.ixh(), A_0.ixm());
			// Text takes the property of an enclosing group but is added straight to currentBox,
			// not under the group.
			ShapeNode group = elementStack.Peek() as ShapeNode;
			if (group != null)
			{
				textBlock.ixb(group.__n4e07408562bedb8b60ce05c1());
			}
			currentBox.__nad57366865126e55649ecb23((CanvasElement)textBlock);
		}

		/// <summary>
		/// Copies the shape, uses the identity when the matrix check succeeds, appends the page
		/// flip under pzg(), and keeps the copy as a parent until EndVisitShape.
		/// </summary>
		public override void VisitShape(ChartBuilder A_0)
		{
			ChartBuilder shape = new ChartBuilder(A_0.iwb());
			shape.iwc(A_0.iwe());
			shape.iwc(A_0.iwd());
			shape.iwc(A_0.__n4e07408562bedb8b60ce05c1());
			shape.iwg(A_0.__nd4735e3a265e16eee03f5971());
			if (TransformMatrix.aidk(shape.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
			{
				shape.iwg(new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f));
			}
			if (renderOptions.pzg())
			{
				shape.__nd4735e3a265e16eee03f5971().aidi(new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight), MatrixOrder.Append);
			}
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)shape);
			elementStack.Push(shape);
		}

		public override void EndVisitShape(ChartBuilder A_0)
		{
			elementStack.Pop();
		}

		public override void VisitAnnotation(BezierElement A_0)
		{
			BezierElement annotation = new BezierElement();
			annotation.nyx(A_0.nyw());
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)annotation);
			elementStack.Push(annotation);
		}

		public override void EndVisitAnnotation(BezierElement A_0)
		{
			elementStack.Pop();
		}

		/// <summary>
		/// Leaf elements are attached as they are and never pushed, so they need no end handler.
		/// </summary>
		public override void VisitLink(RectanglePath A_0)
		{
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)A_0);
		}

		public override void VisitMarker(spr3185 A_0)
		{
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)A_0);
		}

		/// <summary>
		/// If the bitmap had to shrink, the ratio of the actual to the requested size is applied to
		/// A_3 so callers can scale their drawing to fit; 3000 by 1500 shrunk once to 2000 by 1000
		/// gives about 0.667 on both axes.
		/// </summary>
		private Bitmap CreateBitmap(int A_0, int A_1, PixelFormat A_2, TransformMatrix A_3, int A_4)
		{
			int width = A_0;
			int height = A_1;
			Bitmap bitmap = TryCreateBitmap(ref width, ref height, A_2, A_4);
			if (width != A_0 || height != A_1)
			{
				A_3.aidk(new TransformMatrix((float)width / (float)A_0, 0f, 0f, (float)height / (float)A_1, 0f, 0f));
			}
			return bitmap;
		}

		/// <summary>
		/// The ref parameters return the size that finally succeeded; the int casts truncate at
		/// each shrink.
		/// </summary>
		private Bitmap TryCreateBitmap(ref int A_0, ref int A_1, PixelFormat A_2, int A_3)
		{
			try
			{
				return new Bitmap(A_0, A_1, A_2);
			}
			catch (Exception ex)
			{
				if (fallbackEnabled && A_3 > 0 && (ex is OutOfMemoryException || ex is ArgumentException))
				{
					A_0 = (int)(A_0 * ShrinkFactor);
					A_1 = (int)(A_1 * ShrinkFactor);
					return TryCreateBitmap(ref A_0, ref A_1, A_2, A_3 - 1);
				}
				throw;
			}
		}

		/// <summary>
		/// Values within 0.02 of zero become exactly zero, so nearly axis-aligned matrices are
		/// classified as axis-aligned.
		/// </summary>
		private float SnapToZero(float A_0)
		{
			float num = A_0;
			if (Math.Abs(num) < 0.02)
			{
				num = 0f;
			}
			return num;
		}

		private TransformMatrix NormalizeRotation(TransformMatrix A_0)
		{
			return new TransformMatrix(SnapToZero(A_0.aidb()), SnapToZero(A_0.aidc()), SnapToZero(A_0.aidd()), SnapToZero(A_0.aide()), 0f, 0f);
		}

		/// <summary>
		/// Draws the image into a new bitmap that already carries the groups' rotation and scale,
		/// then attaches a new image element placed from the combined matrix; the original element
		/// itself is not attached.
		/// </summary>
		public void RenderImageContent(spr807 A_0)
		{
			if (renderOptions.pzg())
			{
				RenderImageFallback(A_0);
				return;
			}
			try
			{
				TransformMatrix obj = CombineTransforms();
				TransformMatrix elements = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				TransformMatrix normalized = NormalizeRotation(obj);
				// Axis-aligned matrices whose diagonals share a sign, or have a positive first and
				// a negative second diagonal, get an extra y-mirror; a negative first with a
				// positive second, or any rotation, keeps the identity.
				if (normalized.aidc() == 0f && normalized.aidd() == 0f && ((normalized.aidb() > 0f && normalized.aide() > 0f) || (normalized.aidb() < 0f && normalized.aide() < 0f) || (normalized.aidb() > 0f && normalized.aide() < 0f)))
				{
					elements = new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f);
				}
				Matrix matrix = new Matrix(obj.aidb(), 0f - obj.aidc(), 0f - obj.aidd(), obj.aide(), 0f, 0f);
				matrix.Multiply(new Matrix(elements.aidb(), elements.aidc(), elements.aidd(), elements.aide(), 0f, 0f));
				matrix.Multiply(new Matrix(1f / A_0.aeoc().Width, 0f, 0f, -1f / A_0.aeoc().Height, 0f, 0f));
				RectangleF rectangleF = new RectangleF(0f, 0f, A_0.aeoc().Width, A_0.aeoc().Height);
				PointF[] array = new PointF[4]
				{
					new PointF(rectangleF.Left, rectangleF.Top),
					new PointF(rectangleF.Right, rectangleF.Top),
					new PointF(rectangleF.Left, rectangleF.Bottom),
					new PointF(rectangleF.Right, rectangleF.Bottom)
				};
				float num = 0f;
				float num2 = 0f;
				float num3 = 0f;
				float num4 = 0f;
				// The bounding box under the linear part alone gives the placed size. Corner (0,0)
				// maps to the origin, so starting the minimum and maximum at zero is exact.
				Matrix rotation = new Matrix(obj.aidb(), 0f - obj.aidc(), 0f - obj.aidd(), obj.aide(), 0f, 0f);
				rotation.TransformPoints(array);
				for (int i = 0; i < array.Length; i++)
				{
					PointF pointF = array[i];
					num = Math.Min(num, pointF.X);
					num2 = Math.Min(num2, pointF.Y);
					num3 = Math.Max(num3, pointF.X);
					num4 = Math.Max(num4, pointF.Y);
				}
				float val = Math.Abs(num3 - num);
				float val2 = Math.Abs(num4 - num2);
				PointF[] array2 = new PointF[4]
				{
					new PointF(rectangleF.Left, rectangleF.Top),
					new PointF(rectangleF.Right, rectangleF.Top),
					new PointF(rectangleF.Left, rectangleF.Bottom),
					new PointF(rectangleF.Right, rectangleF.Bottom)
				};
				matrix.TransformPoints(array2);
				num = 0f;
				num2 = 0f;
				num3 = 0f;
				num4 = 0f;
				for (int j = 0; j < array2.Length; j++)
				{
					PointF pointF2 = array2[j];
					num = Math.Min(num, pointF2.X);
					num2 = Math.Min(num2, pointF2.Y);
					num3 = Math.Max(num3, pointF2.X);
					num4 = Math.Max(num4, pointF2.Y);
				}
				float num5 = Math.Abs(num3 - num);
				float num6 = Math.Abs(num4 - num2);
				// Scales the box so its larger side equals the larger source dimension: a 400 by
				// 200 image with a 2 by 1 box gives a factor of 200 and a 400 by 200 bitmap.
				float num9 = Math.Max(A_0.aeoc().Width, A_0.aeoc().Height) / Math.Max(num5, num6);
				float num10 = num5 * num9;
				float num11 = num6 * num9;
				int num12 = (int)Math.Ceiling(num10);
				int num13 = (int)Math.Ceiling(num11);
				// Ceiling makes the bitmap at least as large as the box; these ratios, never below
				// 1, stretch the drawing across the rounded pixels.
				float num14 = (float)num12 / num10;
				float num15 = (float)num13 / num11;
				// Both off-diagonal elements non-zero means a rotation, which forces 32-bit ARGB
				// so the uncovered corners can be transparent.
				bool rotated = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
				Image image = LoadImage(A_0.aeof(), rotated);
				TransformMatrix scale = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				Bitmap bitmap = CreateBitmap(num12, num13, (rotated || image.PixelFormat != PixelFormat.Format24bppRgb) ? PixelFormat.Format32bppArgb : PixelFormat.Format24bppRgb, scale, 5);
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					matrix.Multiply(new Matrix(num9 * scale.aidb() * num14, 0f, 0f, num9 * scale.aide() * num15, 0f, 0f));
					float[] elements2 = matrix.Elements;
					// Shifting by minus the box minimum puts the transformed image at the bitmap
					// origin, and the factors from CreateBitmap keep it inside a shrunk bitmap.
					graphics.Transform = new Matrix(elements2[0], elements2[1], elements2[2], elements2[3], (0f - num) * num9 * scale.aidb() * num14, (0f - num2) * num9 * scale.aide() * num15);
					graphics.DrawImage(image, 0, 0);
				}
				float num16 = 0f;
				float num17 = 0f;
				// Depending on orientation, the placement moves back by the box width, the box
				// height or both.
				if (normalized.aide() < 0f && normalized.aidb() < 0f)
				{
					num17 = 0f - val2;
					num16 = 0f - val;
				}
				else if (normalized.aidd() < 0f)
				{
					num16 = 0f - val;
				}
				else if (normalized.aidc() < 0f && normalized.aidd() > 0f)
				{
					num17 = 0f - val2;
				}
				else if (normalized.aidb() > 0f && normalized.aide() < 0f && normalized.aidc() == 0f && normalized.aidd() == 0f)
				{
					num17 = 0f - val2;
				}
				spr807 value = new spr807(new PointF(obj.aidf() - obj.aidc() + num + num16, obj.aidg() - obj.aide() + num2 + num17), new SizeF(val, val2), EncodeBitmap(bitmap));
				((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)value);
			}
			catch (Exception ex)
			{
				if (ex is OutOfMemoryException || ex is ArgumentException)
				{
					// On these failures aenz is given null bytes, then the exception goes on to
					// ConvertContainer.
					A_0.aenz((byte[])null);
				}
				throw;
			}
		}

		/// <summary>
		/// Flip variant: the mirror is always (1,0,0,-1), a single bounding box gives both the
		/// bitmap size and the placed size, and y is measured from pageHeight.
		/// </summary>
		public void RenderImageFallback(spr807 A_0)
		{
			try
			{
				TransformMatrix obj = CombineTransforms();
				TransformMatrix value = new TransformMatrix(1f, 0f, 0f, -1f, 0f, pageHeight);
				Matrix matrix = new Matrix(obj.aidb(), 0f - obj.aidc(), 0f - obj.aidd(), obj.aide(), 0f, 0f);
				matrix.Multiply(new Matrix(value.aidb(), value.aidc(), value.aidd(), value.aide(), 0f, 0f));
				matrix.Multiply(new Matrix(1f / A_0.aeoc().Width, 0f, 0f, -1f / A_0.aeoc().Height, 0f, 0f));
				RectangleF rectangleF = new RectangleF(0f, 0f, A_0.aeoc().Width, A_0.aeoc().Height);
				PointF[] array = new PointF[4]
				{
					new PointF(rectangleF.Left, rectangleF.Top),
					new PointF(rectangleF.Right, rectangleF.Top),
					new PointF(rectangleF.Left, rectangleF.Bottom),
					new PointF(rectangleF.Right, rectangleF.Bottom)
				};
				matrix.TransformPoints(array);
				float num = 0f;
				float num2 = 0f;
				float num3 = 0f;
				float num4 = 0f;
				PointF[] array2 = array;
				for (int i = 0; i < array2.Length; i++)
				{
					PointF pointF = array2[i];
					num = Math.Min(num, pointF.X);
					num2 = Math.Min(num2, pointF.Y);
					num3 = Math.Max(num3, pointF.X);
					num4 = Math.Max(num4, pointF.Y);
				}
				float num5 = Math.Abs(num3 - num);
				float num6 = Math.Abs(num4 - num2);
				float num7 = Math.Max(A_0.aeoc().Width, A_0.aeoc().Height) / Math.Max(num5, num6);
				float num8 = num5 * num7;
				float num9 = num6 * num7;
				int num10 = (int)Math.Ceiling(num8);
				int num11 = (int)Math.Ceiling(num9);
				float num12 = (float)num10 / num8;
				float num13 = (float)num11 / num9;
				bool flag = matrix.Elements[1] != 0f && matrix.Elements[2] != 0f;
				Image image = LoadImage(A_0.aeof(), flag);
				TransformMatrix elements = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
				using (Bitmap bitmap = CreateBitmap(num10, num11, (!flag && image.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb, elements, 5))
				{
					using (Graphics graphics = Graphics.FromImage(bitmap))
					{
						matrix.Multiply(new Matrix(num7 * elements.aidb() * num12, 0f, 0f, num7 * elements.aide() * num13, 0f, 0f));
						float[] elements2 = matrix.Elements;
						graphics.Transform = new Matrix(elements2[0], elements2[1], elements2[2], elements2[3], (0f - num) * num7 * elements.aidb() * num12, (0f - num2) * num7 * elements.aide() * num13);
						graphics.DrawImage(image, 0, 0);
						spr807 value2 = new spr807(new PointF(obj.aidf() - obj.aidc() + num, pageHeight - obj.aidg() - obj.aide() + num2), new SizeF(num5, num6), EncodeBitmap(bitmap));
						((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)value2);
					}
				}
			}
			catch (Exception ex)
			{
				if (ex is OutOfMemoryException || ex is ArgumentException)
				{
					A_0.aenz((byte[])null);
				}
				throw;
			}
		}

		/// <summary>
		/// Redraws the decoded image into a new bitmap so the decoded one can be disposed, because
		/// an image from Image.FromStream needs its stream to stay open; 24-bit RGB is kept only
		/// for unrotated 24-bit sources.
		/// </summary>
		private Image LoadImage(byte[] A_0, bool A_1)
		{
			Image image = Image.FromStream(new MemoryStream(A_0));
			Image image2 = new Bitmap(image.Width, image.Height, (!A_1 && image.PixelFormat == PixelFormat.Format24bppRgb) ? PixelFormat.Format24bppRgb : PixelFormat.Format32bppArgb);
			Graphics obj = Graphics.FromImage(image2);
			obj.DrawImage(image, 0, 0, image.Width, image.Height);
			obj.Dispose();
			image.Dispose();
			return image2;
		}

		/// <summary>
		/// PNG keeps the alpha of bitmaps that are not 24-bit; 24-bit bitmaps are stored as JPEG.
		/// </summary>
		private byte[] EncodeBitmap(Bitmap A_0)
		{
			MemoryStream memoryStream = new MemoryStream();
			if (A_0.PixelFormat != PixelFormat.Format24bppRgb)
			{
				A_0.Save(memoryStream, ImageFormat.Png);
			}
			else
			{
				A_0.Save(memoryStream, ImageFormat.Jpeg);
			}
			return memoryStream.ToArray();
		}

		public override void __n9400f1b21cb527d7fa3d3eab(spr807 A_0)
		{
			RenderImageContent(A_0);
		}

		public override void VisitRaw(spr8109 A_0)
		{
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)A_0);
		}

		public override void VisitSpacer(spr10993 A_0)
		{
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)A_0);
		}

		public override void VisitRule(spr4368 A_0)
		{
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)A_0);
		}

		public override void VisitTable(spr7641 A_0)
		{
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)A_0);
		}

		public override void VisitNote(spr2382 A_0)
		{
			((spr1772)elementStack.Peek()).__nad57366865126e55649ecb23((CanvasElement)A_0);
		}
	}
}
#pragma warning restore 1591

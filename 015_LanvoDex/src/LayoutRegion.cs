/*
 * Represents a layout region that holds a style object and a table mapping ElementKey values to
 * integers, while giving neutral answers to most layout queries: empty text and label, zero
 * indent, margin and weight, scale 1, not visible and not empty. Its frame starts empty and
 * changes only through Location, and Bounds and Center are read from it. Enumerating the region
 * yields the entries of its table through GetEnumerator, while its own IEnumerator members throw
 * InvalidOperationException.
 */
using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;
using FontStyle = LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle;

internal class LayoutRegion : LayoutElement, System.Collections.IEnumerable, System.Collections.IEnumerator
{
		/// <summary>
		/// Starts as RectangleF.Empty, so until Location is set, Bounds and Center both report the
		/// origin.
		/// </summary>
		private RectangleF frame;

		/// <summary>
		/// Defaults to a fresh ElementStyle; Style(ElementStyle) replaces it with whatever is
		/// passed.
		/// </summary>
		private ElementStyle context;

		/// <summary>
		/// Filled by Register and returned as is by Entries, so every caller shares and can change
		/// the same table.
		/// </summary>
		private Hashtable entryTable;

		internal LayoutRegion()
		{
			entryTable = new Hashtable();
			context = new ElementStyle();
			frame = RectangleF.Empty;
		}

		internal override PointF Location()
		{
			return frame.Location;
		}

		internal override void Location(PointF A_0)
		{
			frame.Location = A_0;
		}

		internal override RectangleF Bounds()
		{
			return frame;
		}

		internal override string Text()
		{
			return "";
		}

		internal override RectangleF DefaultBounds()
		{
			return Rectangle.Empty;
		}

		internal override void Bounds(RectangleF A_0)
		{
		}

		internal override float Indent()
		{
			return 0f;
		}

		/// <summary>
		/// Midpoint of the frame; a frame at (10,20) of size 100x40 gives (60,40).
		/// </summary>
		internal override PointF Center()
		{
			RectangleF rectangleF = Bounds();
			float x = rectangleF.Width / 2f + Bounds().X;
			return new PointF(x, Bounds().Height / 2f + Bounds().Y);
		}

		internal override float Margin()
		{
			return 0f;
		}

		internal override FontStyle TextStyle()
		{
			return FontStyle.Undefined;
		}

		internal override string Label()
		{
			return "";
		}

		internal override float Scale()
		{
			return 1f;
		}

		/// <summary>
		/// Hashtable enumeration yields DictionaryEntry items, each pairing a key with its
		/// registered int.
		/// </summary>
		public override System.Collections.IEnumerator GetEnumerator()
		{
			return Entries().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((LayoutElement)this).GetEnumerator();
		}

		/// <summary>
		/// The region is not its own cursor: MoveNext, Reset and Current all throw, so iteration
		/// has to start from GetEnumerator.
		/// </summary>
		public override bool MoveNext()
		{
			throw new InvalidOperationException("");
		}

		bool System.Collections.IEnumerator.MoveNext()
		{
			return ((LayoutElement)this).MoveNext();
		}

		public override void Reset()
		{
			throw new InvalidOperationException("");
		}

		void System.Collections.IEnumerator.Reset()
		{
			((LayoutElement)this).Reset();
		}

		internal override void Render(LayoutRenderer A_0)
		{
		}

		/// <summary>
		/// Hashtable.Add throws on a null key or on a key that is already present, so each key can
		/// be registered only once.
		/// </summary>
		internal void Register(ElementKey A_0, int A_1)
		{
			Entries().Add(A_0, A_1);
		}

		internal ElementStyle Style()
		{
			return context;
		}

		internal void Style(ElementStyle A_0)
		{
			context = A_0;
		}

		internal override bool IsEmpty()
		{
			return false;
		}

		public override object Current
		{
			get
			{
				throw new InvalidOperationException("");
			}
		}

		internal override float Weight()
		{
			return 0f;
		}

		internal override bool IsVisible()
		{
			return false;
		}

		internal Hashtable Entries()
		{
			return entryTable;
		}
	}

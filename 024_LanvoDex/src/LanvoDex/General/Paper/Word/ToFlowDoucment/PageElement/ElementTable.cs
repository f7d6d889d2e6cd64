/*
 * Keeps a Hashtable that maps sprᫌ keys to integers, along with a ql format object and a bounds
 * rectangle, as a page element that draws nothing. Enumeration is handed to the Hashtable, so
 * callers take its enumerator from GetEnumerator and see DictionaryEntry items. The class's own
 * MoveNext, Reset and ᜅ throw, so it cannot be stepped through as an enumerator itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Runtime.CompilerServices;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Source;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.Line;
using LanvoDex.Graphics;

namespace LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement
{
	internal class ElementTable : sprΏ, IEnumerable, IEnumerator
	{
		private Hashtable entries;

		private ql format;

		/// <summary>
		/// Only the location part of this rectangle ever changes, because the rectangle setter
		/// below ignores its value; width and height stay zero from RectangleF.Empty.
		/// </summary>
		private RectangleF bounds;

		internal ElementTable()
		{
			this.entries = new Hashtable();
			this.format = new ql();
			this.bounds = RectangleF.Empty;
		}

		[SpecialName]
		internal override PointF ᜂ()
		{
			return this.bounds.Location;
		}

		[SpecialName]
		internal override void ᜀ(PointF location)
		{
			this.bounds.Location = location;
		}

		[SpecialName]
		internal override RectangleF ᜇ()
		{
			return this.bounds;
		}

		[SpecialName]
		internal override string ᜌ()
		{
			return "";
		}

		[SpecialName]
		internal override RectangleF ᜃ()
		{
			return Rectangle.Empty;
		}

		[SpecialName]
		internal override void ᜀ(RectangleF value)
		{
		}

		[SpecialName]
		internal override float ᜆ()
		{
			return 0f;
		}

		[SpecialName]
		internal override PointF __n01485efd6a05ab365aec7ee8()
		{
			// Because the bounds size stays zero, the centre equals the location: a location of
			// (10, 20) gives (10, 20).
			return new PointF(this.ᜇ().Width / 2f + this.ᜇ().X, this.ᜇ().Height / 2f + this.ᜇ().Y);
		}

		[SpecialName]
		internal override float ᜎ()
		{
			return 0f;
		}

		[SpecialName]
		internal override LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle ᜉ()
		{
			return LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.FontStyle.Undefined;
		}

		[SpecialName]
		internal override string ᜐ()
		{
			return "";
		}

		[SpecialName]
		internal override float ᜑ()
		{
			return 1f;
		}

		public override IEnumerator GetEnumerator()
		{
			return this.GetEntries().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		public override bool MoveNext()
		{
			// The table is not its own cursor; iterate the enumerator that GetEnumerator returns
			// instead.
			throw new InvalidOperationException(PdfNamedAction.b("㫦⏩⏬ⳮ␰Ⳳ₴⳶㣸₺㫼⇾㫀ⷂ⏄float", 16));
		}

		bool IEnumerator.MoveNext()
		{
			return this.MoveNext();
		}

		public override void Reset()
		{
			throw new InvalidOperationException(PdfNamedAction.b("㫦⏩⏬ⳮ␰Ⳳ₴⳶㣸₺㫼⇾㫀Ⳃⳅ␇", 17));
		}

		void IEnumerator.Reset()
		{
			this.Reset();
		}

		internal override void Render(RenderContext context)
		{
		}

		internal void AddEntry(sprᫌ key, int value)
		{
			// Hashtable.Add throws on a key that is already present or on a null key, so each sprᫌ
			// can be entered only once.
			this.GetEntries().Add(key, value);
		}

		[SpecialName]
		internal ql GetFormat()
		{
			return this.format;
		}

		[SpecialName]
		internal void SetFormat(ql value)
		{
			this.format = value;
		}

		[SpecialName]
		internal override bool ᜏ()
		{
			return false;
		}

		[SpecialName]
		public override object ᜅ()
		{
			throw new InvalidOperationException(PdfNamedAction.b("㫦⏩⏬ⳮ␰Ⳳ₴⳶㣸₺㫼⇾㫀Ⳬ㓮ₐ⣂ⳋⳍ␏░ℓ", 14));
		}

		[SpecialName]
		internal override float ᜊ()
		{
			return 0f;
		}

		[SpecialName]
		internal override bool ᜋ()
		{
			return false;
		}

		[SpecialName]
		internal Hashtable GetEntries()
		{
			return this.entries;
		}
	}
}

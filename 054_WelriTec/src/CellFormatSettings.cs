/*
 * Exposes a cell format's settings as paired getter and setter methods over the inherited format
 * store. Colors and texture map to base properties, while borders, paddings, vertical alignment
 * and no-wrap use integer-keyed entries. Reads through GetAttribute first pass the key to
 * NotifyPropertyUpdated, which calls IsPropertyUpdated, then return the stored value. Writes
 * through SetAttribute, and both IsNoWrap methods, use the indexer directly.
 */
using System.Drawing;

using WelriTec.Interface;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec;

	internal class CellFormatSettings : CellFormat
	{
		internal Color BackgroundColor()
		{
			return BackColor;
		}

		internal void BackgroundColor(Color A_0)
		{
			BackColor = A_0;
		}

		internal Color ForegroundColor()
		{
			return ForeColor;
		}

		internal void ForegroundColor(Color A_0)
		{
			ForeColor = A_0;
		}

		internal TextureStyle Texture()
		{
			return TextureStyle;
		}

		internal void Texture(TextureStyle A_0)
		{
			TextureStyle = A_0;
		}

		internal Borders Borders()
		{
			// The `as` cast yields null when the slot holds something other than Borders.
			return GetAttribute(1) as Borders;
		}

		internal Paddings Paddings()
		{
			return GetAttribute(2) as Paddings;
		}

		internal VerticalAlignment VerticalAlignment()
		{
			// A direct cast: a null slot or another type throws instead of yielding a default.
			return (VerticalAlignment)GetAttribute(3060);
		}

		internal void VerticalAlignment(VerticalAlignment A_0)
		{
			SetAttribute(3060, A_0);
		}

		internal bool IsNoWrap()
		{
			return (bool)this[3180];
		}

		internal void IsNoWrap(bool A_0)
		{
			this[3180] = A_0;
		}

		internal CellFormatSettings(IDocument A_0)
		{
		}

		internal object GetAttribute(int A_0)
		{
			NotifyPropertyUpdated(A_0);
			return this[A_0];
		}

		internal void SetAttribute(int A_0, object A_1)
		{
			this[A_0] = A_1;
		}

		internal void NotifyPropertyUpdated(int A_0)
		{
			IsPropertyUpdated(A_0);
		}

		/// <summary>
		/// Reports only whether the key exists, not whether its value differs from a default.
		/// </summary>
		internal override bool HasValue(int A_0)
		{
			return HasKey(A_0);
		}
	}

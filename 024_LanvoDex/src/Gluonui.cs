/*
 * Holds small helpers that do not call one another: a hatch-brush pattern source that expands an
 * 8x8 bit mask into per-pixel alpha, a registry that layers shape effects in a fixed order, a
 * polar-to-y converter, an offset binding, a prefix filter, a bit packer that writes a stream in
 * chunks of up to 255 bytes, and a stack that returns null when empty. HatchBrushPattern reads a
 * table its static constructor loads, and its constructor must run BuildPattern before
 * ComputeCacheKey reads the built arrays.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

#pragma warning disable 1591

internal class HatchBrushPattern : ImageSource
{
	private readonly HatchBrush hatchBrush;
	/// <summary>
	/// Shared by every instance and filled once by the static constructor; each hatch style owns
	/// eight consecutive bytes, one per row.
	/// </summary>
	private static readonly byte[] patternTable;

	private void BuildPattern()
	{
		lbx = new byte[8];
		// Picks the eight row bytes for this style; a HatchStyle value of 3 copies table bytes 24
		// to 31.
		Array.Copy(patternTable, (int)hatchBrush.HatchStyle * 8, lbx, 0, 8);
		// Index 0 is the background and index 1 the foreground, matching the bit test below.
		lbz = new Color[2] { hatchBrush.BackgroundColor, hatchBrush.ForegroundColor };
		// When both colors are fully opaque no alpha mask is built, and an empty array marks that
		// case.
		if (!__n5feceb66ffc86f38d952786c())
		{
			lby = new byte[0];
			return;
		}
		lby = new byte[64];
		for (int row = 0; row < 8; row++)
		{
			for (int column = 0; column < 8; column++)
			{
				// Bit 7 of a row byte is column 0: for row byte 0xA0, columns 0 and 2 take the
				// foreground alpha and the rest the background alpha.
				int colorIndex = ((lbx[row] & (0x80 >> column)) > 0) ? 1 : 0;
				// Row-major layout, so column 3 of row 2 lands at index 19.
				lby[column + row * 8] = lbz[colorIndex].A;
			}
		}
	}

	internal override Image GetPreviewImage()
	{
		return null;
	}

	internal override int GetPatternWidth()
	{
		return 8;
	}

	internal override int GetPatternHeight()
	{
		return 8;
	}

	internal override int __n4e07408562bedb8b60ce05c1()
	{
		return 1;
	}

	internal override ColorModelKind __nef2d127de37b942baad06145()
	{
		return ColorModelKind.aaai();
	}

	/// <summary>
	/// True when either color has alpha below 255; IsOpaque is its negation.
	/// </summary>
	internal override bool __n5feceb66ffc86f38d952786c()
	{
		if (hatchBrush.BackgroundColor.A >= byte.MaxValue)
		{
			return hatchBrush.ForegroundColor.A < byte.MaxValue;
		}
		return true;
	}

	internal override bool IsOpaque()
	{
		return !__n5feceb66ffc86f38d952786c();
	}

	internal HatchBrushPattern(HatchBrush brush)
	{
		hatchBrush = brush;
		BuildPattern();
	}

	private HatchBrushPattern()
	{
	}

	static HatchBrushPattern()
	{
		patternTable = LoadPatternTable();
	}

	internal static byte[] LoadPatternTable()
	{
		byte[] result;
		// The stream is disposed even if reading it throws.
		using (Stream stream = EnvironmentInfo.apvl("Widget._52_HATCHB.BIN"))
		{
			result = PointOffsets.aawg(stream);
		}
		return result;
	}

	/// <summary>
	/// Joins both colors with MD5 digests of the row bytes and of the alpha mask, so the style and
	/// transparency also feed into the key.
	/// </summary>
	internal override string ComputeCacheKey()
	{
		Color backgroundColor = hatchBrush.BackgroundColor;
		Color foregroundColor = hatchBrush.ForegroundColor;
		string text = string.Empty;
		text = text + "Common134" + backgroundColor.ToString();
		text = text + "Common134" + foregroundColor.ToString();
		MD5 mD = new MD5CryptoServiceProvider();
		mD.Initialize();
		if (lbx != null && lbx.Length > 0)
		{
			text = text + "Common134" + Encoding.ASCII.GetString(mD.ComputeHash(lbx));
		}
		// Appended only for semi-transparent brushes, since BuildPattern leaves an empty array for
		// opaque ones.
		if (lby != null && lby.Length > 0)
		{
			text = text + "Common134" + Encoding.ASCII.GetString(mD.ComputeHash(lby));
		}
		return text;
	}
}

internal class EffectRegistry
{
	/// <summary>
	/// Keyed by the value each effect reports, which HasEffect and GetEffect look up as a
	/// DmlShapeEffectType; a later effect with the same key replaces the earlier one.
	/// </summary>
	private readonly Hashtable effects = new Hashtable();

	internal void RegisterEffect(ShapeEffect effect)
	{
		if (effect != null)
		{
			effects[effect.__n4ec9599fc203d176a301536c()] = effect;
		}
	}

	internal EffectResult ApplyEffects(EffectResult result, RenderingContext context)
	{
		// Returns the input untouched when the context's effects mode is None or when no
		// registered effect reports itself active.
		if (context.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() == DmlEffectsRenderingModeCore.None)
		{
			return result;
		}
		if (!HasActiveEffects())
		{
			return result;
		}
		// Wraps the input in a fresh element carrying a new TransformMatrix, so effects work on a
		// container rather than on the caller's object.
		ChartElement obj = new ChartElement();
		obj.igr(result);
		obj.ahyb(new TransformMatrix());
		return RenderEffects(obj, context);
	}

	private EffectResult RenderEffects(ChartElement element, RenderingContext context)
	{
		BoundsCalculator calculator = new BoundsCalculator();
		// Measured before any effect runs; the reflection step compares the glow's height against
		// it.
		RectangleF bounds = calculator.__nf5ca38f748a1d6eaf726b8a4(element);

		if (HasEffect(DmlShapeEffectType.FillOverlay))
		{
			element = GetEffect(DmlShapeEffectType.FillOverlay).__nd4735e3a265e16eee03f5971(element);
		}

		if (HasEffect(DmlShapeEffectType.InnerShadow))
		{
			ChartElement innerShadow = GetEffect(DmlShapeEffectType.InnerShadow).__nd4735e3a265e16eee03f5971(element);
			element = Combine(new ChartElement[2] { element, innerShadow });
		}

		ChartElement presetShadow = null;
		if (HasEffect(DmlShapeEffectType.PresetShadow))
		{
			// The preset shadow is taken before soft edges are applied, while blur, glow and outer
			// shadow see the softened element.
			presetShadow = GetEffect(DmlShapeEffectType.PresetShadow).__nd4735e3a265e16eee03f5971(element);
		}

		if (HasEffect(DmlShapeEffectType.SoftEdges))
		{
			element = GetEffect(DmlShapeEffectType.SoftEdges).__nd4735e3a265e16eee03f5971(element);
		}

		ChartElement blur = null;
		if (HasEffect(DmlShapeEffectType.Blur))
		{
			blur = GetEffect(DmlShapeEffectType.Blur).__nd4735e3a265e16eee03f5971(element);
		}

		ChartElement glow = null;
		if (HasEffect(DmlShapeEffectType.Glow))
		{
			glow = GetEffect(DmlShapeEffectType.Glow).__nd4735e3a265e16eee03f5971(element);
		}

		ChartElement outerShadow = null;
		if (HasEffect(DmlShapeEffectType.OuterShadow))
		{
			outerShadow = GetEffect(DmlShapeEffectType.OuterShadow).__nd4735e3a265e16eee03f5971(element);
		}

		// A blur result replaces the body; shadows and glow precede it in the group, and Combine
		// drops the null entries.
		ChartElement body = (blur != null) ? blur : element;
		element = Combine(new ChartElement[4] { presetShadow, outerShadow, glow, body });

		if (!HasEffect(DmlShapeEffectType.Reflection))
		{
			return element;
		}

		ChartElement reflection = GetEffect(DmlShapeEffectType.Reflection).__nd4735e3a265e16eee03f5971(element);
		if (glow != null)
		{
			RectangleF glowBounds = calculator.__nf5ca38f748a1d6eaf726b8a4(glow);
			// Height the glow adds: a shape 100 high with a glow 120 high gives 20, and -20 is
			// passed as the second argument below.
			float offset = glowBounds.Height - bounds.Height;
			if (TransformMatrix.akor(reflection.__nd4735e3a265e16eee03f5971(), null))
			{
				reflection.ahyb(new TransformMatrix());
			}
			reflection.__nd4735e3a265e16eee03f5971().akop(0f, -offset, MatrixOrder.Append);
		}
		element = Combine(new ChartElement[2] { reflection, element });
		return element;
	}

	private static ChartElement Combine(params ChartElement[] items)
	{
		ChartElement obj = new ChartElement();
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i] != null)
			{
				obj.igr(items[i]);
			}
		}
		return obj;
	}

	private bool HasEffect(DmlShapeEffectType type)
	{
		return effects[type] != null;
	}

	private ShapeEffect GetEffect(DmlShapeEffectType type)
	{
		return (ShapeEffect)effects[type];
	}

	private bool HasActiveEffects()
	{
		bool result = false;
		// Ors every flag without stopping early, so each registered effect is asked.
		foreach (ShapeEffect effect in effects.Values)
		{
			result |= effect.__nd4735e3a265e16eee03f5971();
		}
		return result;
	}

	internal int EffectCount()
	{
		return effects.Count;
	}
}

internal class PolarYCalculator : PolarCalculatorBase
{
	public double __n5feceb66ffc86f38d952786c(double radius, double angle)
	{
		// The angle is converted first; a radius of 2 at a converted angle of pi/6 gives 1.
		angle = AngleConverter.aldt(angle);
		return radius * Math.Sin(angle);
	}
}

internal class OffsetBinding : ValueBindingBase
{
	private IAppearance length = new IAppearance(0.0);

	public IAppearance Length()
	{
		return length;
	}

	public void SetLength(IAppearance value)
	{
		length = value;
	}

	public OffsetBinding(StyleContext context)
		: base(context)
	{
	}
}

internal class PrefixStripper : StringFilterBase
{
	private string prefix;

	public string __n5feceb66ffc86f38d952786c(string value)
	{
		string result = value;
		// Removes one leading occurrence; a null prefix or a non-matching value returns the input,
		// and a null value with a non-null prefix throws.
		if (prefix != null && value.StartsWith(prefix))
		{
			result = value.Remove(0, prefix.Length);
		}
		return result;
	}

	public PrefixStripper(string prefix)
	{
		this.prefix = prefix;
	}
}

/// <summary>
/// In block mode each chunk is preceded by its length byte and bits fill each byte from the low
/// end, with the value's low bits first; otherwise bits fill from the high end with the value's
/// high bits first.
/// </summary>
internal class BitStreamWriter
{
	private Stream stream;

	private byte[] buffer;

	private int position;

	/// <summary>
	/// Free bits in buffer[position]; 8 means that byte is untouched.
	/// </summary>
	private int bitsLeft;

	private bool blockMode;

	public virtual void Flush()
	{
		// A partly filled byte counts as one more: position 3 with 5 bits left flushes 4 bytes.
		int count = position + ((bitsLeft == 8) ? 0 : 1);
		if (count <= 0)
		{
			return;
		}
		if (blockMode)
		{
			stream.WriteByte((byte)count);
		}
		stream.Write(buffer, 0, count);
		buffer[0] = 0;
		position = 0;
		bitsLeft = 8;
	}

	public virtual void WriteBits(int value, int bitCount)
	{
		int bitsWritten = 0;
		int blockSize = 255;
		while (true)
		{
			// Writes out 255 bytes once they are full, so a chunk length still fits in one byte.
			if ((position == 254 && bitsLeft == 0) || position > 254)
			{
				if (blockMode)
				{
					stream.WriteByte((byte)blockSize);
				}
				stream.Write(buffer, 0, blockSize);
				buffer[0] = 0;
				position = 0;
				bitsLeft = 8;
			}

			if (bitCount > bitsLeft)
			{
				if (blockMode)
				{
					// Puts the value's lowest bits into the free high bits, then shifts them out
					// of value: with 3 bits free, 0b10110 stores 110 and keeps 0b10 for the next
					// byte.
					buffer[position] |= (byte)((value & ((1 << bitsLeft) - 1)) << (8 - bitsLeft));
					bitsWritten += bitsLeft;
					value >>= bitsLeft;
					bitCount -= bitsLeft;
					buffer[++position] = 0;
					bitsLeft = 8;
				}
				else
				{
					// Takes the value's top bits for the free low end; the lower bits stay in
					// value, because later masks use only the shrinking bitCount.
					byte b = (byte)(((uint)value >> (bitCount - bitsLeft)) & ((1 << bitsLeft) - 1));
					buffer[position] |= b;
					bitCount -= bitsLeft;
					bitsWritten += bitsLeft;
					buffer[++position] = 0;
					bitsLeft = 8;
				}
			}
			else if (blockMode)
			{
				buffer[position] |= (byte)((value & ((1 << bitCount) - 1)) << (8 - bitsLeft));
				bitsWritten += bitCount;
				bitsLeft -= bitCount;
				bitCount = 0;
			}
			else
			{
				buffer[position] |= (byte)((value & ((1 << bitCount) - 1)) << (bitsLeft - bitCount));
				bitsWritten += bitCount;
				bitsLeft -= bitCount;
				bitCount = 0;
			}

			if (bitCount == 0)
			{
				return;
			}
		}
	}

	public BitStreamWriter(Stream stream, bool blockMode)
	{
		this.stream = stream;
		this.blockMode = blockMode;
		buffer = new byte[256];
		position = 0;
		bitsLeft = 8;
	}
}

internal class ShapeStack : IEnumerable
{
	private Stack items = new Stack();

	public void Push(StackItem item)
	{
		items.Push(item);
	}

	public StackItem Pop()
	{
		// Returns null on an empty stack instead of throwing as Stack.Pop does.
		if (items.Count == 0)
		{
			return null;
		}
		return (StackItem)items.Pop();
	}

	public StackItem Peek()
	{
		if (items.Count == 0)
		{
			return null;
		}
		return (StackItem)items.Peek();
	}

	public void Clear()
	{
		items.Clear();
	}

	public IEnumerator GetEnumerator()
	{
		// Enumerates from the most recently pushed item down.
		return items.GetEnumerator();
	}

	public int Count()
	{
		return items.Count;
	}
}

#pragma warning restore 1591

/*
 * Defines a brush model for painting: a typed base brush, a brush that adds a transform and wrap
 * mode, and a texture brush holding raw bytes. It also holds gradient stops, factories for 5×5
 * color matrices, and a reader that pulls font bytes out of an EOT container. Derived brush
 * constructors pass a PsBrushType up, so BrushType reports the concrete kind. ColorMatrices builds
 * contrast, alpha, gray and two-color remapping matrices, and caches only the gray one.
 * EotFontReader walks the header in strict order and checks lengths against the buffer before it
 * unmasks and decompresses the payload. EmbeddedFontSource exposes a byte array as one chunk.
 */
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Fonts.EmbeddedOpenType;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal abstract class Brush2
{
	/// <summary>
	/// Set only through the protected constructor; the parameterless constructor leaves it at the
	/// enum default.
	/// </summary>
	private readonly PsBrushType brushType;

	protected Brush2(PsBrushType type)
	{
		brushType = type;
	}

	public Brush2()
	{
	}

	public PsBrushType BrushType()
	{
		return brushType;
	}

	/// <summary>
	/// Base brushes never report empty; subclasses may override.
	/// </summary>
	public virtual bool IsEmpty()
	{
		return false;
	}

	/// <summary>
	/// Returns a BrushHandle built from ColorValue.abhf.
	/// </summary>
	public static Brush2 CreateDefault()
	{
		return new BrushHandle(ColorValue.abhf);
	}
}

internal abstract class TransformedBrush : Brush2
{
	/// <summary>
	/// Created on first read by Transform() when unset, so callers never receive null after that.
	/// </summary>
	private TransformMatrix transform;

	private WrapMode wrapMode;

	protected TransformedBrush(PsBrushType type)
		: base(type)
	{
	}

	protected TransformedBrush(WrapMode wrapMode, PsBrushType type)
		: this(type)
	{
		WrapMode(wrapMode);
	}

	public TransformMatrix Transform()
	{
		// When alhx(transform, null) holds, a new matrix is stored, so later calls return that
		// same instance.
		if (TransformMatrix.alhx(transform, null))
		{
			transform = new TransformMatrix();
		}
		return transform;
	}

	public void Transform(TransformMatrix value)
	{
		transform = value;
	}

	public WrapMode WrapMode()
	{
		return wrapMode;
	}

	public void WrapMode(WrapMode value)
	{
		wrapMode = value;
	}
}

internal class TextureBrush2 : TransformedBrush
{
	private byte[] data;

	private RectangleF bounds = RectangleF.Empty;

	/// <summary>
	/// float.MinValue is the initial value until Weight(float) is called.
	/// </summary>
	private float weight = float.MinValue;

	private ColorValue[] points;

	public TextureBrush2(byte[] data)
		: this(data, System.Drawing.Drawing2D.WrapMode.Tile)
	{
	}

	/// <summary>
	/// The transform is always replaced with a fresh matrix here, so a new texture brush starts
	/// with its own instance.
	/// </summary>
	public TextureBrush2(byte[] data, System.Drawing.Drawing2D.WrapMode wrapMode)
		: base(PsBrushType.Texture)
	{
		Data(data);
		Transform(new TransformMatrix());
		WrapMode(wrapMode);
	}

	public byte[] Data()
	{
		return data;
	}

	public void Data(byte[] value)
	{
		data = value;
	}

	public float Weight()
	{
		return weight;
	}

	public void Weight(float value)
	{
		weight = value;
	}

	public ColorValue[] Points()
	{
		return points;
	}

	public void Points(ColorValue[] value)
	{
		points = value;
	}

	public RectangleF Bounds()
	{
		return bounds;
	}

	public void Bounds(RectangleF value)
	{
		bounds = value;
	}
}

internal class GradientStop2
{
	private float position;

	/// <summary>
	/// A stop made with the parameterless constructor keeps ColorValue.abhf and position 0.
	/// </summary>
	private ColorValue color = ColorValue.abhf;

	public GradientStop2()
	{
	}

	public GradientStop2(ColorValue color, float position)
	{
		this.color = color;
		Position(position);
	}

	public ColorValue Color()
	{
		return color;
	}

	public void Color(ColorValue value)
	{
		color = value;
	}

	public float Position()
	{
		return position;
	}

	public void Position(float value)
	{
		position = value;
	}
}

internal class ColorMatrices
{
	/// <summary>
	/// Lazily filled by CreateLuminanceMatrix and shared by every caller afterward.
	/// </summary>
	private static ColorMatrix luminanceMatrix;

	internal static ColorMatrix CreateContrastMatrix(float contrast, float shift)
	{
		float scale;
		// Example: contrast 0.25 gives scale 0.5; 0.5 gives tan(0)=0, so scale 1; 0.75 gives
		// 1.1·1+1 = 2.1; above 0.99 the scale is pinned at 500.
		if (contrast < 0.5f)
		{
			scale = 2f * contrast;
		}
		else if (contrast > 0.99f)
		{
			scale = 500f;
		}
		else
		{
			scale = Math.Min(1.1f * (float)Math.Tan(Math.PI * (contrast - 0.5f)) + 1f, 500f);
		}
		// With scale 0.5 and shift 0.5 the offset is 0.5·(−0.5)+0.5 = 0.25, so a channel value v
		// becomes 0.5v+0.25 and 0.5 stays 0.5.
		float offset = scale * (shift - 1f) + shift;
		float[][] matrix = new float[5][]
		{
			new float[5] { scale, 0f, 0f, 0f, 0f },
			new float[5] { 0f, scale, 0f, 0f, 0f },
			new float[5] { 0f, 0f, scale, 0f, 0f },
			new float[5] { 0f, 0f, 0f, 1f, 0f },
			new float[5] { offset, offset, offset, 0f, 1f }
		};
		return new ColorMatrix(matrix);
	}

	/// <summary>
	/// Keeps the color channels as they are and scales only the fourth diagonal entry; alpha 255
	/// gives 1, and 128 gives about 0.502.
	/// </summary>
	internal static ColorMatrix CreateIntensityMatrix(int alpha)
	{
		float[][] matrix = new float[5][]
		{
			new float[5] { 1f, 0f, 0f, 0f, 0f },
			new float[5] { 0f, 1f, 0f, 0f, 0f },
			new float[5] { 0f, 0f, 1f, 0f, 0f },
			null,
			null
		};
		float[] array = new float[5];
		array[3] = ToUnit(alpha);
		matrix[3] = array;
		float[] array2 = new float[5];
		array2[4] = 1f;
		matrix[4] = array2;
		return new ColorMatrix(matrix);
	}

	private static float ToUnit(int value)
	{
		return (float)value / 255f;
	}

	internal static ColorMatrix CreateLuminanceMatrix()
	{
		if (luminanceMatrix == null)
		{
			// Each output color channel receives the same weighted sum of the three inputs, which
			// turns colors into gray while leaving alpha at 1.
			float[][] matrix = new float[5][]
			{
				new float[5] { 0.2125f, 0.2125f, 0.2125f, 0f, 0f },
				new float[5] { 0.7154f, 0.7154f, 0.7154f, 0f, 0f },
				new float[5] { 0.0721f, 0.0721f, 0.0721f, 0f, 0f },
				new float[5] { 0f, 0f, 0f, 1f, 0f },
				new float[5] { 1E-07f, 1E-07f, 1E-07f, 0f, 1f }
			};
			luminanceMatrix = new ColorMatrix(matrix);
		}
		return luminanceMatrix;
	}

	/// <summary>
	/// Evaluates both nodes to colors against the container and node collection, then maps each
	/// channel so input 0 lands on the first color and input 1 on the second.
	/// </summary>
	internal static ColorMatrix CreateDifferenceMatrix(INodeCollection nodes, Container container, ActionNode first, ActionNode second)
	{
		ColorValue firstColor = first.__n6b86b273ff34fce19d6b804e(container, nodes);
		ColorValue secondColor = second.__n6b86b273ff34fce19d6b804e(container, nodes);
		float[][] matrix = new float[5][]
		{
			new float[5] { ToUnit(secondColor.abhi() - firstColor.abhi()), 0f, 0f, 0f, 0f },
			new float[5] { 0f, ToUnit(secondColor.abhj() - firstColor.abhj()), 0f, 0f, 0f },
			new float[5] { 0f, 0f, ToUnit(secondColor.abhk() - firstColor.abhk()), 0f, 0f },
			new float[5] { 0f, 0f, 0f, 1f, 0f },
			new float[5]
			{
				ToUnit(firstColor.abhi()),
				ToUnit(firstColor.abhj()),
				ToUnit(firstColor.abhk()),
				0f,
				1f
			}
		};
		return new ColorMatrix(matrix);
	}
}

internal class EmbeddedFontSource : FontSourceBase
{
	private readonly byte[] data;

	public EmbeddedFontSource(byte[] data)
	{
		this.data = data;
	}

	public byte[] Data()
	{
		return data;
	}

	internal override DataSourceBase[] GetChunks()
	{
		// The chunk wraps the same array held in data.
		return new DataSourceBase[1] { new ByteFontSource(data) };
	}
}

internal class EotFontReader
{
	private const int CompressedFlag = 4;

	private const int XorEncryptedFlag = 268435456;

	private const short MagicNumber = 20556;

	private const int Version10Value = 65536;

	private const int Version21Value = 131073;

	private const int Version22Value = 131074;

	private const byte XorKey = 80;

	public static byte[] TryDecode(byte[] data)
	{
		byte[] result;
		// Any failure while parsing or decoding becomes null, so callers must treat null as "not
		// decodable".
		try
		{
			result = ReadFontData(data);
		}
		catch (Exception)
		{
			result = null;
		}
		return result;
	}

	public static byte[] ReadFontData(byte[] data)
	{
		if (data == null || data.Length == 0)
		{
			return null;
		}
		MemoryStream memoryStream = new MemoryStream(data);
		try
		{
			BinaryReader binaryReader = new BinaryReader(memoryStream);
			uint eotSize = binaryReader.ReadUInt32();
			// The declared total size must equal the whole buffer, so both trailing bytes and
			// truncated input are rejected.
			if (eotSize != binaryReader.BaseStream.Length)
			{
				throw new InvalidOperationException("Invalid header length");
			}
			uint fontDataSize = binaryReader.ReadUInt32();
			EotVersion eotVersion = GetVersion(binaryReader.ReadInt32());
			if (eotVersion == EotVersion.Unknown)
			{
				throw new InvalidOperationException("Unsupported version");
			}
			int flags = binaryReader.ReadInt32();
			// Fixed-width header fields are skipped by byte count, so every later offset depends
			// on these exact skips.
			binaryReader.BaseStream.Position += 18L;
			short magic = binaryReader.ReadInt16();
			if (magic != MagicNumber)
			{
				throw new InvalidOperationException("Invalid magic number");
			}
			binaryReader.BaseStream.Position += 46L;
			ushort familyNameSize = binaryReader.ReadUInt16();
			// Each variable name field is a size followed by that many bytes plus two bytes before
			// the next size. The full name has no trailing skip.
			binaryReader.BaseStream.Position += familyNameSize + 2;
			ushort styleNameSize = binaryReader.ReadUInt16();
			binaryReader.BaseStream.Position += styleNameSize + 2;
			ushort versionNameSize = binaryReader.ReadUInt16();
			binaryReader.BaseStream.Position += versionNameSize + 2;
			ushort fullNameSize = binaryReader.ReadUInt16();
			binaryReader.BaseStream.Position += fullNameSize;
			// Version 2.1 and 2.2 add further variable-length blocks; 2.2 adds two more after the
			// root string block.
			if (eotVersion == EotVersion.Version21 || eotVersion == EotVersion.Version22)
			{
				binaryReader.BaseStream.Position += 2L;
				ushort rootStringSize = binaryReader.ReadUInt16();
				binaryReader.BaseStream.Position += rootStringSize;
				if (eotVersion == EotVersion.Version22)
				{
					binaryReader.BaseStream.Position += 10L;
					ushort signatureSize = binaryReader.ReadUInt16();
					binaryReader.BaseStream.Position += signatureSize;
					binaryReader.BaseStream.Position += 4L;
					uint eudcFontSize = binaryReader.ReadUInt32();
					binaryReader.BaseStream.Position += eudcFontSize;
				}
			}
			// The font payload must end exactly at the end of the buffer.
			if (binaryReader.BaseStream.Position + fontDataSize != binaryReader.BaseStream.Length)
			{
				throw new InvalidOperationException("Invalid font data length");
			}
			byte[] fontData = binaryReader.ReadBytes((int)fontDataSize);
			// Unmasking runs before decompression; reversing the order would feed still-masked
			// bytes to BlobDecoder.
			if (FlagHelper.abrm(flags, XorEncryptedFlag))
			{
				Unmask(fontData);
			}
			if (FlagHelper.abrm(flags, CompressedFlag))
			{
				fontData = BlobDecoder.DecodeBytes(fontData);
			}
			return fontData;
		}
		finally
		{
			memoryStream.Dispose();
		}
	}

	private static EotVersion GetVersion(int value)
	{
		switch (value)
		{
		case Version10Value:
			return EotVersion.Version10;
		case Version21Value:
			return EotVersion.Version21;
		case Version22Value:
			return EotVersion.Version22;
		default:
			return EotVersion.Unknown;
		}
	}

	/// <summary>
	/// Works in place; applying it twice restores the original bytes.
	/// </summary>
	private static void Unmask(byte[] data)
	{
		for (int i = 0; i < data.Length; i++)
		{
			data[i] ^= XorKey;
		}
	}
}

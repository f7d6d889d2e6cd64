/*
 * Holds one embedded picture's bytes together with a format code and a fixed size, and maps format
 * codes to System.Drawing image formats. The full constructor chooses the code and size pair from
 * the picture's Flags value and rejects unknown values. The picture-only constructor leaves them
 * at zero, so CopyFrom or the setters must fill them. TotalSize adds the ComputeLength header
 * bytes to Body's length, and both read as zero while Body is null.
 */
using System;

internal class ImageRecord
{
	private byte[] payload;

	private byte[] body;

	internal int declaredSize;

	internal byte status;

	internal byte typeMark;

	private MetafilePicture picture;

	private ushort formatCode;

	private short fixedSize;

	internal byte fillMark = byte.MaxValue;

	internal byte[] Payload
	{
		get
		{
			return payload;
		}
		set
		{
			payload = value;
		}
	}

	/// <summary>
	/// Codes 61466 to 61471 map in turn to Emf, Wmf, Png, Jpeg, Png and Bmp; any other code falls
	/// back to Png, so the result is never null.
	/// </summary>
	internal static System.Drawing.Imaging.ImageFormat FormatFromCode(ushort code)
	{
		switch (code)
		{
		case 61466:
			return System.Drawing.Imaging.ImageFormat.Emf;
		case 61467:
			return System.Drawing.Imaging.ImageFormat.Wmf;
		case 61468:
			return System.Drawing.Imaging.ImageFormat.Png;
		case 61469:
			return System.Drawing.Imaging.ImageFormat.Jpeg;
		case 61470:
			return System.Drawing.Imaging.ImageFormat.Png;
		case 61471:
			return System.Drawing.Imaging.ImageFormat.Bmp;
		default:
			return System.Drawing.Imaging.ImageFormat.Png;
		}
	}

	/// <summary>
	/// Flags 6, 3, 7, 2 and 5 each select one code and size pair; for example, Flags 3 gives 61467,
	/// which FormatFromCode reads as Wmf, with size 534. Any other value throws ArgumentException,
	/// including 4, which IsCompressed still counts as compressed.
	/// </summary>
	internal ImageRecord(MetafilePicture picture, byte[] data, int size)
	{
		this.picture = picture;
		body = data;
		status = 0;
		typeMark = 254;
		declaredSize = size;
		switch (this.picture.Flags())
		{
		case 6:
			formatCode = 61470;
			fixedSize = 1760;
			break;
		case 3:
			formatCode = 61467;
			fixedSize = 534;
			break;
		case 7:
			formatCode = 61471;
			fixedSize = 1960;
			break;
		case 2:
			formatCode = 61466;
			fixedSize = 980;
			break;
		case 5:
			formatCode = 61469;
			fixedSize = 1130;
			break;
		default:
			throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		}
	}

	internal ImageRecord(MetafilePicture picture)
	{
		this.picture = picture;
	}

	/// <summary>
	/// Body and payload are copied into new arrays, so later writes to either record leave the
	/// other unchanged; picture and fillMark are not taken from the other record.
	/// </summary>
	internal void CopyFrom(ImageRecord other)
	{
		if (other.body != null)
		{
			body = new byte[other.body.Length];
			System.Array.Copy(other.body, 0, body, 0, body.Length);
		}
		else
		{
			body = null;
		}
		status = other.status;
		typeMark = other.typeMark;
		declaredSize = other.declaredSize;
		formatCode = other.formatCode;
		fixedSize = other.fixedSize;
		if (other.payload != null)
		{
			payload = new byte[other.payload.Length];
			System.Array.Copy(other.payload, payload, other.payload.Length);
		}
		else
		{
			payload = null;
		}
	}

	internal uint TotalSize
	{
		get
		{
			if (Body == null)
			{
				return 0u;
			}
			uint result = (uint)(ComputeLength + Body.Length);
			return result;
		}
	}

	internal ushort FormatCode
	{
		get
		{
			return formatCode;
		}
		set
		{
			formatCode = value;
		}
	}

	internal short FixedSize
	{
		get
		{
			return fixedSize;
		}
		set
		{
			fixedSize = value;
		}
	}

	internal byte[] Body
	{
		get
		{
			return body;
		}
		set
		{
			body = value;
		}
	}

	/// <summary>
	/// Example: a Body plus a payload with Flags 2 gives 16 + 50 = 66, while Flags 6 with no
	/// payload gives 17.
	/// </summary>
	internal int ComputeLength
	{
		get
		{
			if (Body == null)
			{
				return 0;
			}
			int num = 0;
			if (payload != null)
			{
				num += 16;
			}
			if (IsCompressed)
			{
				num += 50;
			}
			else
			{
				num += 17;
			}
			return num;
		}
	}

	/// <summary>
	/// Reads Flags on every call, so the answer follows the picture's current state rather than the
	/// state at construction.
	/// </summary>
	internal bool IsCompressed
	{
		get
		{
			switch (picture.Flags())
			{
			case 2:
			case 3:
			case 4:
				return true;
			default:
				return false;
			}
		}
	}
}

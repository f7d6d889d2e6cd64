/*
 * Base class for walking a metafile. A subclass supplies the per-record callback through
 * CreateEnumerateProc; EnumerateProc creates that callback on first use and keeps it until Reset.
 * Before enumeration, callers set the error logger, the metafile, the scale, the unit and two
 * opaque data slots on the instance. ReadNumber decodes record fields whose width matches one of
 * the sizes measured once in the static constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
internal abstract class GraphicsRendererBase
{
	protected const byte SmallFlag = 2;

	protected const byte MediumFlag = 4;

	protected static readonly int IntSize;

	protected static readonly int ShortSize;

	protected static readonly int FloatSize;

	/// <summary>
	/// Cached so that every read of EnumerateProc returns the same delegate instance.
	/// </summary>
	private Graphics.EnumerateMetafileProc enumerateProc;

	private ErrorLogger context;

	private object userData;

	private object secondaryData;

	private Metafile metafile;

	private float scale;

	private GraphicsUnit unit;

	public abstract MetafileType MetafileType { get; }

	protected abstract Graphics.EnumerateMetafileProc CreateEnumerateProc();

	static GraphicsRendererBase()
	{
		// Marshal.SizeOf gives the unmanaged sizes, 4, 2 and 4 bytes, which ReadNumber compares
		// with its size argument.
		IntSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(int));
		ShortSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(short));
		FloatSize = System.Runtime.InteropServices.Marshal.SizeOf(typeof(float));
	}

	public GraphicsRendererBase()
	{
	}

	public GraphicsRendererBase(ErrorLogger context)
	{
		if (context == null)
		{
			throw new System.ArgumentNullException(StringTable.Get(12));
		}
		this.context = context;
	}

	public virtual void Reset()
	{
		// Clearing the cache makes the next EnumerateProc read build a new callback; Context stays
		// null until it is assigned again.
		enumerateProc = null;
		context = null;
	}

	public Graphics.EnumerateMetafileProc EnumerateProc
	{
		get
		{
			if (enumerateProc == null)
			{
				enumerateProc = CreateEnumerateProc();
			}
			return enumerateProc;
		}
	}

	public ErrorLogger Context
	{
		get
		{
			return context;
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(StringTable.Get(0));
			}
			// Compares references, so any equality overload on ErrorLogger plays no part.
			if ((object)context != (object)value)
			{
				context = value;
			}
		}
	}

	public object UserData
	{
		get
		{
			return userData;
		}
		set
		{
			if (userData != value)
			{
				userData = value;
			}
		}
	}

	public object SecondaryData
	{
		get
		{
			return secondaryData;
		}
		set
		{
			if (secondaryData != value)
			{
				secondaryData = value;
			}
		}
	}

	public Metafile MetafileImage
	{
		get
		{
			return metafile;
		}
		set
		{
			if (value == null)
			{
				throw new System.ArgumentNullException(StringTable.Get(3));
			}
			if ((object)metafile != (object)value)
			{
				metafile = value;
			}
		}
	}

	public float Scale
	{
		get
		{
			return scale;
		}
		set
		{
			scale = value;
		}
	}

	public GraphicsUnit Unit
	{
		get
		{
			return unit;
		}
		set
		{
			unit = value;
		}
	}

	protected internal static void CheckLastError(bool succeeded)
	{
		if (!succeeded)
		{
			CharTypeNative.GetLastError();
		}
	}

	protected float ReadNumber(byte[] buffer, int offset, int size)
	{
		float result = default(float);
		if (buffer == null)
		{
			throw new System.ArgumentNullException(StringTable.Get(18));
		}
		result = 0f;
		// With size 2, the bytes at offset are read as a signed 16-bit value and widened, so FF FF
		// gives -1f. With size 4 they are read as a float. Any other size returns 0.
		if (size == ShortSize)
		{
			result = BitConverter.ToInt16(buffer, offset);
		}
		else if (size == FloatSize)
		{
			result = BitConverter.ToSingle(buffer, offset);
		}
		return result;
	}
}

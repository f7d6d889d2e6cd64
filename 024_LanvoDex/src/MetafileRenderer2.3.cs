/*
 * Base for classes that walk the records of a GDI+ metafile: a subclass supplies the enumeration
 * callback through CreateEnumProc, which EnumerateProc builds on first use and caches until
 * Dispose clears it. The properties hold the options, output metafile, scale and page unit the
 * callback works with. Byte sizes measured once when the type initializes let ReadValue decode a
 * record field as a float or a 16-bit integer, chosen by its width.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal abstract class MetafileRenderer2
{
	protected const byte SmallFlag = 2;

	protected const byte LargeFlag = 4;

	protected static readonly int IntSize;

	protected static readonly int ShortSize;

	protected static readonly int SingleSize;

	private Graphics.EnumerateMetafileProc enumerateProc;

	private CanvasOptions context;

	private object tag;

	private object userData;

	private Metafile output;

	private float scale;

	private GraphicsUnit pageUnit;

	public abstract MetafileType Format
	{
		get;
	}

	public Graphics.EnumerateMetafileProc EnumerateProc
	{
		get
		{
			if (enumerateProc == null)
			{
				enumerateProc = this.CreateEnumProc();
			}
			return enumerateProc;
		}
	}

	public CanvasOptions Context
	{
		get
		{
			return this.context;
		}
		// Null is rejected here, although the parameterless constructor leaves the context null
		// until it is set.
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (this.context == value)
			{
				return;
			}
			this.context = value;
		}
	}

	public object Tag
	{
		get
		{
			return this.tag;
		}
		set
		{
			if (this.tag != value)
			{
				this.tag = value;
			}
		}
	}

	public object UserData
	{
		get
		{
			return this.userData;
		}
		set
		{
			if (this.userData != value)
			{
				this.userData = value;
			}
		}
	}

	public Metafile Output
	{
		get
		{
			return this.output;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (this.output != value)
			{
				this.output = value;
			}
		}
	}

	public float Scale
	{
		get
		{
			return this.scale;
		}
		set
		{
			this.scale = value;
		}
	}

	public GraphicsUnit PageUnit
	{
		get
		{
			return this.pageUnit;
		}
		set
		{
			this.pageUnit = value;
		}
	}

	static MetafileRenderer2()
	{
		MetafileRenderer2.IntSize = Marshal.SizeOf(typeof(int));
		MetafileRenderer2.ShortSize = Marshal.SizeOf(typeof(short));
		MetafileRenderer2.SingleSize = Marshal.SizeOf(typeof(float));
	}

	public MetafileRenderer2()
	{
	}

	public MetafileRenderer2(CanvasOptions context)
	{
		if (context == null)
		{
			throw new ArgumentNullException("mr");
		}
		this.context = context;
	}

	public virtual void Dispose()
	{
		// With the cache cleared, a later EnumerateProc call builds a new callback through
		// CreateEnumProc.
		this.enumerateProc = null;
		this.context = null;
	}

	protected internal static void CheckResult(bool result)
	{
		if (!result)
		{
			NativeMethods.GetLastError();
		}
	}

	protected abstract Graphics.EnumerateMetafileProc CreateEnumProc();

	protected float ReadValue(byte[] bytes, int offset, int size)
	{
		float result;
		if (bytes == null)
		{
			throw new ArgumentNullException("bytes");
		}
		// The size picks the decoding: 4 reads a float, 2 reads an Int16 widened to float, and any
		// other size returns 0. For example, bytes 0x0A 0x00 at offset 0 with size 2 give 10 on a
		// little-endian machine. BitConverter throws if fewer bytes remain past the offset.
		if (size == MetafileRenderer2.SingleSize)
		{
			result = BitConverter.ToSingle(bytes, offset);
		}
		else if (size == MetafileRenderer2.ShortSize)
		{
			result = (float)BitConverter.ToInt16(bytes, offset);
		}
		else
		{
			result = 0f;
		}
		return result;
	}
}

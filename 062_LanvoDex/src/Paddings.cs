using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

[ComVisible(true)]
internal struct NativeRect
{
	[MarshalAs(UnmanagedType.I4)]
	public int Left;
    [MarshalAs(UnmanagedType.I4)]
    public int Top;
    [MarshalAs(UnmanagedType.I4)]
    public int Right;
    [MarshalAs(UnmanagedType.I4)]
    public int Bottom;
    public NativeRect(int left, int top, int right, int bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }
}

internal struct RectBounds
{
    public int Left;
    public int Top;
    public int Right;
    public int Bottom;
    public RectBounds(int left, int top, int right, int bottom)
    {
        this.Left = left;
        this.Top = top;
        this.Right = right;
        this.Bottom = bottom;
    }
    public int Width()
    {
        return this.Right - this.Left;
    }
    public int Height()
    {
        return this.Bottom - this.Top;
    }
    public Point Location()
    {
        return new Point(this.Left, this.Top);
    }
    public Size Size()
    {
        return new Size(this.Width(), this.Height());
    }
    public override string ToString()
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.DecryptString("", 2), (object)this.Location(), (object)this.Size());
    }
    public static Rectangle ToRectangle(RectBounds bounds)
    {
        return Rectangle.FromLTRB(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
    }
    public static RectangleF ToRectangleF(RectBounds bounds)
    {
        return RectangleF.FromLTRB((float)bounds.Left, (float)bounds.Top, (float)bounds.Right, (float)bounds.Bottom);
    }
    public static Size ToSize(RectBounds bounds)
    {
        return new Size(bounds.Right - bounds.Left, bounds.Bottom - bounds.Top);
    }
    public static RectBounds FromRectangle(Rectangle rectangle)
    {
        return new RectBounds
        {
            Left = rectangle.Left,
            Right = rectangle.Right,
            Top = rectangle.Top,
            Bottom = rectangle.Bottom
        };
    }
}

#if LANVODEX_062_METAFILE_RECORDER // out (LanvoDex.Graphics.props): the metafile recorder over 062 PdfGraphicsAdapter; nothing compiled names either
internal abstract class MetafileRecorder
{
	#region Fields

	protected const byte FlagTwo = 0x02;
	protected const byte FlagFour = 0x04;
	protected static readonly int IntSize;
	protected static readonly int ShortSize;
	protected static readonly int FloatSize;
	private Graphics.EnumerateMetafileProc callback;
	private PdfGraphicsAdapter context;
	private object tag;
	private object payload;
	private Metafile metafile;
	private float scale;
	private GraphicsUnit unit;
	#endregion

	#region Properties

	public abstract MetafileType Kind { get; }

	public Graphics.EnumerateMetafileProc Callback
	{
		get
		{
			if (this.callback == null)
			{
				this.callback = this.CreateCallback();
			}
			return this.callback;
		}
	}

	public PdfGraphicsAdapter Context
	{
		get
		{
			return this.context;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (this.context != value)
			{
				this.context = value;
			}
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

	public object Payload
	{
		get
		{
			return this.payload;
		}
		set
		{
			if (this.payload != value)
			{
				this.payload = value;
			}
		}
	}

	public Metafile MetafileImage
	{
		get
		{
			return this.metafile;
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			if (this.metafile != value)
			{
				this.metafile = value;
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

	public GraphicsUnit Unit
	{
		get
		{
			return this.unit;
		}
		set
		{
			this.unit = value;
		}
	}

	#endregion

	static MetafileRecorder()
	{
		IntSize = Marshal.SizeOf(typeof(int));
		ShortSize = Marshal.SizeOf(typeof(short));
		FloatSize = Marshal.SizeOf(typeof(float));
	}

	#region Methods

	public MetafileRecorder()
	{
	}

	public MetafileRecorder(PdfGraphicsAdapter reference)
	{
		if (reference == null)
		{
			throw new ArgumentNullException("reference");
		}
		this.context = reference;
	}

	protected abstract Graphics.EnumerateMetafileProc CreateCallback();

	public virtual void Reset()
	{
		this.callback = null;
		this.context = null;
	}

	protected internal static void CheckLastError(bool succeeded)
	{
		if (!succeeded)
		{
			spr᷍.GetLastError();
		}
	}

	protected float ReadValue(byte[] data, int offset, int size)
	{
		if (data == null)
		{
			throw new ArgumentNullException("fast");
		}
		float result = 0f;
		if (size == ShortSize)
		{
			result = BitConverter.ToInt16(data, offset);
		}
		else if (size == FloatSize)
		{
			result = BitConverter.ToSingle(data, offset);
		}
		return result;
	}
	#endregion
}
#endif

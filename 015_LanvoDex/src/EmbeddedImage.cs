using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;

internal partial class EmbeddedImage : PathElement2
{
	private ColorRange action;

	private ElementVisitor[] children;

	private byte[] data;

	private PointF location;

	private SizeF size;

	private bool visible;

	private long checksum;

	private RectangleInsets owner;

	private PsHyperlink link;

	public EmbeddedImage(PointF location, SizeF size, byte[] data)
		: this(location, size, data, null)
	{
	}

	public EmbeddedImage(PointF location, SizeF size, byte[] data, RectangleInsets owner, ColorRange action)
		: this(location, size, data, owner)
	{
		this.action = action;
	}

	public EmbeddedImage(PointF location, SizeF size, byte[] data, RectangleInsets owner)
	{
		this.location = PointF.Empty;
		this.size = SizeF.Empty;
		this.location = location;
		this.size = size;
		SetOwner(owner);
		this.data = BitmapWrapper.NormalizeBmp16(data);
		Crc32 crc = new Crc32();
		crc.Write(data, 0, data.Length);
		checksum = crc.Checksum;
		crc = null;
	}

	public PointF GetLocation()
	{
		return location;
	}

	public void SetLocation(PointF value)
	{
		location = value;
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
	}

	public long GetChecksum()
	{
		return checksum;
	}

	public SizeF GetSize()
	{
		return size;
	}

	public void SetSize(SizeF value)
	{
		size = value;
	}

	internal TileMetrics GetDecodedImage()
	{
		return ImageFileHelper.ReadImageInfoFromBytes(data);
	}

	public RectangleF GetBounds()
	{
		return new RectangleF(location, size);
	}

	public byte[] GetData()
	{
		return data;
	}

	public void SetData(byte[] value)
	{
		data = value;
	}

	public FileFormat GetFormat()
	{
		return ImageFileHelper.DetectFileFormat(data);
	}

	public RectangleInsets GetOwner()
	{
		return owner;
	}

	public void SetOwner(RectangleInsets value)
	{
		owner = value;
	}

	public PsHyperlink GetLink()
	{
		return link;
	}

	public void SetLink(PsHyperlink value)
	{
		link = value;
	}

	public ColorRange GetAction()
	{
		return action;
	}

	public void SetAction(ColorRange value)
	{
		action = value;
	}

	public ElementVisitor[] GetChildren()
	{
		return children;
	}

	public void SetChildren(ElementVisitor[] value)
	{
		children = value;
	}

	public static EmbeddedImage Clone(EmbeddedImage source)
	{
		EmbeddedImage copy = source.ShallowCopy();
		copy.SetData(DataUtilities.ReadDefaultBytes());
		copy.SetOwner(null);
		return copy;
	}

	private EmbeddedImage ShallowCopy()
	{
		return MemberwiseClone() as EmbeddedImage;
	}

	public static EmbeddedImage FromFile(PointF location, SizeF size, string path)
	{
		FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
		try
		{
			byte[] bytes = DataUtilities.ReadAllBytes(fileStream);
			return new EmbeddedImage(location, size, bytes);
		}
		finally
		{
			fileStream.Close();
		}
	}

	public static EmbeddedImage FromStream(PointF location, SizeF size, Stream stream)
	{
		byte[] bytes = DataUtilities.ReadAllBytes(stream);
		return new EmbeddedImage(location, size, bytes);
	}

	public override void Accept(Dispatcher dispatcher)
	{
		dispatcher.Visit(this);
	}

#if LANVODEX_015_UNNAMED_COPIES // AcceptWithContext/RenderMetafile: called by no compiled file (its callers 015 PageRenderer3 and MetafileRecordRenderer are not built); the metafile converter MetadorraRener and the visitor helper ImageSetup are out or held nowhere
	internal EmbeddedImage AcceptWithContext(Dispatcher dispatcher, MetadorraRener converter)
	{
		FileFormat fileFormat = GetFormat();
		switch (fileFormat)
		{
		case FileFormat.Unknown:
		case FileFormat.Jpeg:
		case FileFormat.Png:
		case FileFormat.Bmp:
		case FileFormat.Tiff:
		case FileFormat.Gif:
			return this;
		case FileFormat.Emf:
		case FileFormat.Wmf:
			RenderMetafile(converter, dispatcher);
			return null;
		default:
			return Clone(this);
		}
	}

	private void RenderMetafile(MetadorraRener converter, Dispatcher dispatcher)
	{
		PageRecorder recorder = new PageRecorder(dispatcher as IVisitable);
		ChartSeriesElement element = converter.ConvertImage(this, recorder);
		if (element == null)
		{
			return;
		}
		ImageSetup.hyr(element, children);
		if (action != null)
		{
			ImageSetup.hyr(element, new ElementVisitor[1] { new ScopedNodeRewriter(action) });
		}
		element.Accept(dispatcher);
	}
#endif
}

/*
 * Holds a GDI+ Metafile together with a renderer chosen from its header type. Loading, from the
 * constructor or the Metafile setter, passes the source through PdfMetafile.bnl, rereads header
 * and resolution from the result, and builds a MetafileRenderer for WMF or EMF or a
 * MetafileRenderer2 for the EMF+ types. It then gives that renderer the reporter and the metafile.
 * The reporter is kept in the local field only while no writer exists; otherwise it is read from
 * and written to the writer. Dispose releases the writer, and the metafile when this instance owns
 * it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class MetafileRenderer3 : IDisposable
{
	private static readonly int IntSize;

	private static readonly int ShortSize;

	private static readonly int FloatSize;

	private const byte FlagTwo = 2;

	private const byte FlagFour = 4;

	private const int Bit28Mask = 268435456;

	private const int HighByteMask = 65280;

	private const int Bits13To14Mask = 24576;

	private const int WordSize = 4;

	private Metafile metafile;

	private EmfRenderBase writer;

	private ErrorReporter2 reporter;

	private bool disposed;

	private bool ownsMetafile;

	public ErrorReporter2 Reporter
	{
		get
		{
			if (Writer.oha() == null)
			{
				return reporter;
			}
			return Writer.oha();
		}
		set
		{
			if (value == null)
			{
				throw new ArgumentNullException("e0bJ\ntV\"Z{6773410^1$OM: !9'B<U8,I0$U5'I0,`9\n!I//N{8Ywm");
			}
			if (Writer != null)
			{
				Writer.__n4a44dc15364204a80fe80e90(value);
			}
			else
			{
				reporter = value;
			}
		}
	}

	public Metafile Metafile
	{
		get
		{
			return metafile;
		}
		set
		{
			LoadMetafile(value);
		}
	}

	public object WriterTag => Writer.ohb;

	public object WriterState => Writer.ohc;

	internal EmfRenderBase Writer => writer;

	static MetafileRenderer3()
	{
		IntSize = Marshal.SizeOf(typeof(int));
		ShortSize = Marshal.SizeOf(typeof(short));
		FloatSize = Marshal.SizeOf(typeof(float));
	}

	private MetafileRenderer3()
	{
	}

	public MetafileRenderer3(ErrorReporter2 reporter, Metafile metafile)
		: this()
	{
		// The metafile is loaded before Reporter is assigned, so a null reporter throws from the
		// setter only after loading.
		if (metafile == null)
		{
			throw new ArgumentNullException("e0bJ\ntV\"Z{6773410^1$OM: !9'B<U8,I0$U5'I0,`9\n!I//N{8Ywm");
		}
		LoadMetafile(metafile);
		Reporter = reporter;
	}

	public void Dispose()
	{
		// The disposed flag makes repeated calls do nothing.
		if (!disposed)
		{
			if (writer != null)
			{
				writer.Dispose3();
				writer = null;
			}
			if (ownsMetafile && metafile != null)
			{
				metafile.Dispose();
			}
			metafile = null;
			disposed = true;
		}
	}

	public bool CanRenderBitmap()
	{
		RectangleF rectangleF = new RectangleF(0f, 0f, Metafile.Width, Metafile.Height);
		bool result = true;
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			// A 1x1 bitmap suffices because only the enumeration callback's handling of each
			// record matters, not the drawn output.
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			graphics.EnumerateMetafile(Metafile, rectangleF.Location, Writer.ogz);
		}
		catch (Exception visitFailureException)
		{
			result = false;
			Reporter.uwf(visitFailureException);
		}
		finally
		{
			if (graphics != null)
			{
				graphics.Dispose();
				graphics = null;
			}
			if (bitmap != null)
			{
				bitmap.Dispose();
				bitmap = null;
			}
		}
		return result;
	}

	private void LoadMetafile(Metafile source)
	{
		if (source == null)
		{
			throw new ArgumentNullException("e0bJ\ntV\"Z{6773410^1$OM: !9'B<U8,I0$U5'I0,`9\n!I//N{8Ywm");
		}
		// Loading the same instance again keeps the existing writer.
		if (metafile == source)
		{
			return;
		}
		MetafileHeader metafileHeader = source.GetMetafileHeader();
		if (!metafileHeader.IsEmfOrEmfPlus())
		{
			// Ownership is taken when the source is not EMF or EMF+, so Dispose will release the
			// stored metafile.
			ownsMetafile = true;
		}
		metafile = LanvoDex.Graphics.PdfMetafile.bnl(source);
		SizeF resolution = new SizeF(metafile.HorizontalResolution, metafile.VerticalResolution);
		// The header is reread from the result of bnl, so the writer type follows that metafile
		// rather than the source.
		metafileHeader = metafile.GetMetafileHeader();
		CreateWriter(metafileHeader, resolution);
	}

	private void CreateWriter(MetafileHeader header, SizeF resolution)
	{
		if (header == null)
		{
			throw new ArgumentNullException("e0bJ\ntV\"Z{6773410^1$OM: !9'B<U8,I0$U5'I0,`9\n!I//N{8Ywm");
		}
		MetafileType metafileType = header.Type;
		// Types not listed leave writer as it was.
		switch (metafileType)
		{
		case MetafileType.Wmf:
			writer = new MetafileRenderer(MetafileType.Wmf, resolution);
			break;
		case MetafileType.Emf:
			writer = new MetafileRenderer(MetafileType.Emf, resolution);
			break;
		case MetafileType.EmfPlusOnly:
			writer = new MetafileRenderer2(MetafileType.EmfPlusOnly, resolution);
			break;
		case MetafileType.EmfPlusDual:
			writer = new MetafileRenderer2(MetafileType.EmfPlusDual, resolution);
			break;
		}
		if (Reporter != null)
		{
			Writer.__n4a44dc15364204a80fe80e90(Reporter);
		}
		Writer.__n4a44dc15364204a80fe80e90(Metafile);
	}
}

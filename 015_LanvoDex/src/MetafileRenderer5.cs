/*
 * Wraps a GDI+ Metafile and replays its records through a render handler chosen by the metafile's
 * type. Loading converts the input with PdfMetafile.bnz, rereads the header and resolution, and
 * builds the handler. The handler then receives either the owner context or the metafile. The
 * context is stored on the handler once one exists, otherwise in a field, and GetContext prefers
 * the handler's Owner. Render reports exceptions through the context's OnError and returns false.
 */
using System;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using System.Drawing;

internal class MetafileRenderer5 : IDisposable
{
	private const byte FlagTwo = 2;

	private const byte FlagFour = 4;

	private const int HighFlag = 268435456;

	private const int HighByteMask = 65280;

	private const int TypeMask = 24576;

	private const int WordSize = 4;

	private static readonly int IntSize;

	private static readonly int ShortSize;

	private static readonly int FloatSize;

	private Metafile metafile;

	private MetafileRenderContext handler;

	private GdiToZalviTraer context;

	private bool disposed;

	private bool ownsMetafile;

	public GdiToZalviTraer GetContext()
	{
		// A handler must exist; the field is used only when the handler's Owner is null.
		return GetHandler().Owner ?? context;
	}

	public void SetContext(GdiToZalviTraer A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("U`drqe~vc>Ffrp~ncajrl.deh~j", 0));
		}
		// Before a handler exists the context waits in the field; afterwards it goes straight onto
		// the handler.
		if (GetHandler() == null)
		{
			context = A_0;
		}
		else
		{
			GetHandler().Owner = A_0;
		}
	}

	public Metafile GetMetafile()
	{
		return metafile;
	}

	public void SetMetafile(Metafile A_0)
	{
		LoadMetafile(A_0);
	}

	public object GetHandlerState()
	{
		return GetHandler().Tag;
	}

	public object GetHandlerData()
	{
		return GetHandler().UserData;
	}

	internal MetafileRenderContext GetHandler()
	{
		return handler;
	}

	static MetafileRenderer5()
	{
		IntSize = Marshal.SizeOf(typeof(int));
		ShortSize = Marshal.SizeOf(typeof(short));
		FloatSize = Marshal.SizeOf(typeof(float));
	}

	private MetafileRenderer5()
	{
	}

	public MetafileRenderer5(GdiToZalviTraer A_0, Metafile A_1)
		: this()
	{
		if (A_1 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("U`drqe~vc>Ffrv~gja~`rfra>Fx~uev<", 16));
		}
		// The metafile is loaded first, so the handler already exists when SetContext runs and the
		// context lands on its Owner.
		LoadMetafile(A_1);
		SetContext(A_0);
	}

	public void Dispose()
	{
		if (disposed)
		{
			return;
		}
		if (handler != null)
		{
			handler.Release();
			handler = null;
		}
		// The metafile is disposed only when LoadMetafile marked it as owned.
		if (ownsMetafile && metafile != null)
		{
			metafile.Dispose();
		}
		metafile = null;
		disposed = true;
	}

	public bool Render()
	{
		bool result = true;
		RectangleF destRect = new RectangleF(0f, 0f, GetMetafile().Width, GetMetafile().Height);
		Bitmap bitmap = null;
		Graphics graphics = null;
		try
		{
			// The 1x1 bitmap only supplies a Graphics; each record goes to the handler's
			// EnumerateProc callback, starting at the origin of destRect.
			bitmap = new Bitmap(1, 1);
			graphics = Graphics.FromImage(bitmap);
			graphics.EnumerateMetafile(GetMetafile(), destRect.Location, GetHandler().EnumerateProc);
		}
		catch (Exception e)
		{
			result = false;
			GetContext().OnError(e);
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

	private void LoadMetafile(Metafile A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("R~vbude'Nmg~'Aqvbgkc`Fx~uev<", 17));
		}
		// Loading the same instance again keeps the current handler and does no work.
		if (metafile == A_0)
		{
			return;
		}
		MetafileHeader metafileHeader = A_0.GetMetafileHeader();
		// Non-EMF input, such as WMF, marks the converted result as owned, so Dispose will free
		// it.
		if (!metafileHeader.IsEmfOrEmfPlus())
		{
			ownsMetafile = true;
		}
		metafile = PdfMetafile.bnz(A_0);
		SizeF metafileRes = new SizeF(metafile.HorizontalResolution, metafile.VerticalResolution);
		// The header is reread from the converted metafile, so the handler matches its actual
		// format.
		metafileHeader = metafile.GetMetafileHeader();
		CreateHandler(metafileHeader, metafileRes);
	}

	private void CreateHandler(MetafileHeader A_0, SizeF A_1)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("H|grrsjnf(]k}2np2Qrrul'Gkvl|rdz-Npeqa", 18));
		}
		// WMF and EMF get MetafileRenderer3, and both EMF+ kinds get MetafileRenderer4; any other
		// type leaves the handler unchanged.
		switch (A_0.Type)
		{
		case MetafileType.Wmf:
			handler = new MetafileRenderer3(MetafileType.Wmf, A_1);
			break;
		case MetafileType.Emf:
			handler = new MetafileRenderer3(MetafileType.Emf, A_1);
			break;
		case MetafileType.EmfPlusOnly:
			handler = new MetafileRenderer4(MetafileType.EmfPlusOnly, A_1);
			break;
		case MetafileType.EmfPlusDual:
			handler = new MetafileRenderer4(MetafileType.EmfPlusDual, A_1);
			break;
		}
		// A known context becomes the handler's owner; otherwise the handler is given the metafile
		// itself.
		if (GetContext() == null)
		{
			GetHandler().Metafile = GetMetafile();
		}
		else
		{
			GetHandler().Owner = GetContext();
		}
	}
}

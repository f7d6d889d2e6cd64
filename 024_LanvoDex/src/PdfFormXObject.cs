/// <summary>
/// Wraps a PDF stream as a form object and copies its fields into the stream dictionary. The
/// dictionary is rewritten when the wrapper hands out its PDF object and again whenever the stream
/// raises a resources-changed event. There are two ways to build it. The bounds constructor creates
/// a new stream and empty resources. The stream constructor instead reads the bounds and the
/// optional matrix from an existing stream and loads no resources, so WriteResources writes nothing
/// for it. The canvas is created on first access over the same stream and gets resources through
/// the GetResources callback. Bounds and matrix are held in y-down form and flipped when written.
/// </summary>
internal class PdfFormXObject : IPdfWrapper
{
	private PdfReferenceResolver resolver;
	private MetadataStream stream;
	private System.Drawing.RectangleF bounds;
	private LanvoDex.Graphics.PdfMatrix matrix;
	private PdfResources resources;
	private LanvoDex.Graphics.PdfCanvas canvas;
	private LanvoDex.Graphics.Layer.IPdfVisibilityGroup visibilityGroup;

	public System.Drawing.RectangleF Bounds
	{
		get
		{
			return bounds;
		}
	}

	public LanvoDex.Graphics.PdfCanvas Canvas
	{
		get
		{
			// The canvas is created once and reused, and it draws into the same stream whose
			// dictionary this wrapper maintains.
			if (canvas == null)
			{
				canvas = new LanvoDex.Graphics.PdfCanvas(bounds.Size, new LanvoDex.Graphics.PdfCanvas.q(GetResources), stream);
			}
			return canvas;
		}
	}

	public LanvoDex.Graphics.Layer.IPdfVisibilityGroup VisibilityGroup
	{
		get
		{
			return visibilityGroup;
		}
		set
		{
			visibilityGroup = value;
		}
	}

	internal PdfFormXObject(System.Drawing.RectangleF bounds, PdfReferenceResolver resolver)
	{
		this.resolver = resolver;
		stream = new MetadataStream();
		this.bounds = bounds;
		resources = new PdfResources();
		// Subscribing here keeps the dictionary in step with resources the canvas adds later.
		stream.jqs(new ResourcesChangedHandler(OnResourcesChanged));
	}

	internal PdfFormXObject(MetadataStream stream, PdfReferenceResolver resolver)
	{
		this.resolver = resolver;
		this.stream = stream;
		// LoadState is virtual, so an override runs before the body of any derived constructor.
		LoadState();
		this.stream.jqs(new ResourcesChangedHandler(OnResourcesChanged));
	}

	private void OnResourcesChanged(object sender, ResourceEventArgs args)
	{
		UpdateDictionary();
	}

	PdfObject IPdfWrapper.__n6b86b273ff34fce19d6b804e()
	{
		UpdateDictionary();
		return stream;
	}

	protected virtual void UpdateDictionary()
	{
		// The entry is added only when absent, so a value already present in a loaded stream is
		// kept.
		if (!stream.jqv(LanvoDex.Actions.PdfNamedAction.b("'\u00063\u00119/1\u0019*", 4)))
		{
			string text2 = LanvoDex.Actions.PdfNamedAction.b("'\u00063\u00119/1\u0019*", 4);
			PdfName value2 = new PdfName(LanvoDex.Actions.PdfNamedAction.b("'\u00063\u00119/1\u0019*", 4));
			stream.jqj(text2, value2);
		}
		if (!stream.jqv(LanvoDex.Actions.PdfNamedAction.b("'\u00063\u00119/1\u0019*", 4)))
		{
			string text = LanvoDex.Actions.PdfNamedAction.b("'\u00063\u00119/1\u0019*", 4);
			PdfName value = new PdfName(LanvoDex.Actions.PdfNamedAction.b("'\u00063\u00119/1\u0019*", 4));
			stream.jqj(text, value);
		}
		// Each Write method replaces its own entry in place, so calling this repeatedly gives the
		// same dictionary each time.
		WriteResources(stream);
		WriteBounds(stream);
		WriteMatrix(stream);
		WriteVisibilityGroup(stream);
	}

	/// <summary>
	/// Flips the y axis. For example, bounds (10, 20, 100, 50) are written as [10, -70, 110, -20]:
	/// left, then the negated bottom, then right, then the negated top.
	/// </summary>
	private void WriteBounds(PdfDictionary dictionary)
	{
		float num = bounds.X;
		float num2 = bounds.Y + bounds.Height;
		float num3 = bounds.X + bounds.Width;
		float num4 = bounds.Y;
		float num5 = -num2;
		float num6 = -num4;
		PdfArray array = new PdfArray();
		array.Add(new PdfNumber(num));
		array.Add(new PdfNumber(num5));
		array.Add(new PdfNumber(num3));
		array.Add(new PdfNumber(num6));
		stream.jqj(LanvoDex.Actions.PdfNamedAction.b("%\u00070(", 11), array);
	}

	private void WriteMatrix(PdfDictionary dictionary)
	{
		// A null matrix means no entry is written. That happens when the stream had none and
		// nothing set one.
		if (matrix == null)
		{
			return;
		}
		LanvoDex.Graphics.PdfMatrix pdfMatrix = new LanvoDex.Graphics.PdfMatrix();
		// The stored matrix is wrapped between two identical y-flip matrices, the same steps
		// ReadMatrix applies on load.
		pdfMatrix.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
		pdfMatrix.Multiply(matrix);
		pdfMatrix.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
		PdfArray array = new PdfArray();
		array.Add(new PdfNumber(pdfMatrix.Elements[0]));
		array.Add(new PdfNumber(pdfMatrix.Elements[1]));
		array.Add(new PdfNumber(pdfMatrix.Elements[2]));
		array.Add(new PdfNumber(pdfMatrix.Elements[3]));
		array.Add(new PdfNumber(pdfMatrix.Elements[4]));
		array.Add(new PdfNumber(pdfMatrix.Elements[5]));
		string text = LanvoDex.Actions.PdfNamedAction.b(")\u00073*", 17);
		PdfArray value = array;
		stream.jqj(text, value);
	}

	private void WriteVisibilityGroup(PdfDictionary dictionary)
	{
		// Only a PdfLayer or a PdfLayerGroup is written, as a reference under the same key. A null
		// group or any other implementation adds nothing.
		LanvoDex.Graphics.Layer.PdfLayer layer = (object)visibilityGroup as LanvoDex.Graphics.Layer.PdfLayer;
		if (layer != null)
		{
			dictionary.jqj(LanvoDex.Actions.PdfNamedAction.b("", 16), new PdfReference(((IPdfWrapper)layer).__n6b86b273ff34fce19d6b804e()));
		}
		PdfLayerGroup group = (object)visibilityGroup as PdfLayerGroup;
		if (group != null)
		{
			dictionary.jqj(LanvoDex.Actions.PdfNamedAction.b("", 16), new PdfReference(((IPdfWrapper)group).__n6b86b273ff34fce19d6b804e()));
		}
	}

	private void WriteResources(PdfDictionary dictionary)
	{
		if (resources != null)
		{
			string text = LanvoDex.Actions.PdfNamedAction.b("5\u0013#1 \u0014=", 8);
			PdfResources value = resources;
			dictionary.jqj(text, value);
		}
	}

	protected virtual void LoadState()
	{
		ReadBounds(stream);
		ReadMatrix(stream);
	}

	private void ReadBounds(PdfDictionary dictionary)
	{
		// The entry goes through the resolver first, so both direct arrays and indirect references
		// are read.
		PdfArray array = resolver.ahim(dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b(")\u00073*", 16))) as PdfArray;
		bounds = array.__n7902699be42c8a8e46fbbb45();
	}

	private void ReadMatrix(PdfDictionary dictionary)
	{
		// Without this entry the matrix stays null, and WriteMatrix later writes nothing.
		if (!dictionary.jqv(LanvoDex.Actions.PdfNamedAction.b("2'#:\u001d'*2#!", 11)))
		{
			return;
		}
		PdfArray array = PdfReferenceResolver.ahif(dictionary.jqk(LanvoDex.Actions.PdfNamedAction.b("2'#:\u001d'*2#!", 11))) as PdfArray;
		// Expects six numeric elements, in order, which become the six matrix components.
		matrix = new LanvoDex.Graphics.PdfMatrix((array.aovl(0) as PdfNumber).adkw(), (array.aovl(1) as PdfNumber).adkw(), (array.aovl(2) as PdfNumber).adkw(), (array.aovl(3) as PdfNumber).adkw(), (array.aovl(4) as PdfNumber).adkw(), (array.aovl(5) as PdfNumber).adkw());
		LanvoDex.Graphics.PdfMatrix pdfMatrix = new LanvoDex.Graphics.PdfMatrix();
		pdfMatrix.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
		pdfMatrix.Multiply(matrix);
		pdfMatrix.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
		matrix = pdfMatrix;
	}

	private PdfResources GetResources()
	{
		return resources;
	}
}

/*
 * Walks a page's elements as a Dispatcher and passes each one to the builder's page writer,
 * flipping the y axis with the page height when IsVisible is set. Visit7 must run first on a page,
 * because it starts the page and records the height that later flips use. The Exit overrides close
 * what the matching visits opened. Lines become paths and are sent back through the same dispatch.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

#region Members
internal class PageRenderer3 : Dispatcher, IVisitable
{
	#region Methods
	public PageRenderer3(DocumentProperties properties, PageState parameter)
	{
		this.archive = new ArchiveFile();
		this.builder = new PageDocumentBuilder(this.archive, parameter);
		this.builder.ResourceSet = properties;
		this.m_referHelper = new MetadorraRener(parameter.GetAnchor(), false);
	}


	/// <summary>
	/// The parameterless form marks the renderer as root, a flag that Visit7 copies to the page
	/// writer.
	/// </summary>
	public PageRenderer3()
	{
		this.archive = new ArchiveFile();
		this.builder = new PageDocumentBuilder(this.archive, new PageState());
		this.m_referHelper = new MetadorraRener(new RenderingOptions(), false);
        this.IsRoot = true;
    }


	public bool IsVisible
	{
		get
		{
			return this.VisibleFlag;
		}
		set
		{
			this.VisibleFlag = value;
		}
	}


    public ArchiveFile State
    {
        get
        {
            return this.archive;
        }
    }


	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}


    /// <summary>
    /// Falls back to DefaultOptions.ylx when there are no options or the options hold no reporter.
    /// </summary>
    public IWarningReporter GetWarningReporter()
    {
        if (this.builder.Options == null)
        {
            return DefaultOptions.ylx;
        }

        if (this.builder.Options.__ne7f6c011776e8db7cd330b54() == null)
        {
            return DefaultOptions.ylx;
        }

        return this.builder.Options.__ne7f6c011776e8db7cd330b54();
    }


    public void Accept(PathElement2 painter)
    {
        painter.Accept((Dispatcher)this);
    }


    public override void Reset()
    {
        this.builder.Generate();
    }


    public override void Visit7(SizedShape state)
	{
		this.pageHeight = state.Height;

		this.builder.StartPage(state.Width, state.Height);
		this.builder.PageWriter.mxc = this.IsRoot;
		this.builder.SetPageSize(state.Size);
	}


    public override void Exit(SizedShape state)
    {
        this.builder.WritePageLabels();
    }


	public override void Visit5(ChartSeriesElement state)
	{
		EmbeddedImage form;
		// Applies only to a visible element whose Effect passes TransformMatrix.ahbe with null and
		// which has exactly one child, an EmbeddedImage.
		if (this.IsVisible && TransformMatrix.ahbe(state.Effect, null) && state.hvh() == 1 && state.hvg(0) is EmbeddedImage)
		{
			form = state.hvg(0) as EmbeddedImage;
			TransformMatrix matrix = state.Effect;
			SizeF formSize = form.GetSize();
			// Prepends a scale by the inverse form size, with y negated and shifted by 1, so a 200
			// by 100 form scales x by 0.005 and y by -0.01. The flip about the page height is
			// appended after.
			matrix.ahbe(new TransformMatrix(1f / formSize.Width, 0f, 0f, -1f / formSize.Height, 0f, 1f), MatrixOrder.Prepend);
			state.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
		}

		this.builder.PageWriter.mxf(state);
	}


    public override void Exit(ChartSeriesElement state)
    {
        this.builder.PageWriter.mxg();
    }


	public override void Visit6(TextElement5 image)
	{
		if (this.IsVisible)
		{
			// When ahbg(Effect, null) fails, the transform gets a prepended y flip and an appended
			// page flip. Otherwise only the location is mirrored, so Y 100 on a 792 high page
			// becomes 692.
			if (!TransformMatrix.ahbg(image.Effect, null))
			{
				image.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
				image.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
			}
			else
			{
				image.Location = new PointF(image.Location.X, this.pageHeight - image.Location.Y);
			}
		}

		this.builder.PageWriter.mxf(image);
	}


	public override void Visit9(PathGeometry2 imageMask)
	{
		if (this.IsVisible)
		{
			// When ahbg(Effect, null) holds, the transform is replaced by the identity before the
			// page flip is appended.
			if (TransformMatrix.ahbg(imageMask.Effect, null))
			{
				imageMask.Effect = new TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);
			}

			imageMask.Effect.ahbe(new TransformMatrix(1f, 0f, 0f, -1f, 0f, this.pageHeight), MatrixOrder.Append);
		}

		this.builder.PageWriter.mxf(imageMask);
	}


    public override void Exit(PathGeometry2 externalObject)
    {
        this.builder.PageWriter.mxh();
    }


	public override void Visit8(EmbeddedImage form)
	{
		form = form.AcceptWithContext((Dispatcher)this, m_referHelper);

		// AcceptWithContext can give null, and then nothing is written.
		if (form == null)
		{
			return;
		}

		if (this.IsVisible)
		{
			SizeF formSize = form.GetSize();

			// For a negative form height, a y flip is applied through the parent, cast to
			// ChartSeriesElement.
			if (formSize.Height < 0f)
			{
				ChartSeriesElement containerCanvas = form.hve() as ChartSeriesElement;
				containerCanvas.Effect.ahbg(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f));
			}
		}

		this.builder.PageWriter.mxh(form);
    }


	public override void Visit2(LocatedText yPackage)
	{
		this.builder.WriteDestination(yPackage);
	}


	public override void Visit4(TextMarker bPackage)
	{
		this.builder.WriteBookmark(bPackage);
	}


    public override void Visit3(PsLine codePackage)
    {
        // Dispatching the new path through this renderer gives a line the same flip and writer
        // calls as any path.
        PathGeometry2 imageMask = PathGeometry2.FromLine2(codePackage.Start, codePackage.End);
		imageMask.Outline = codePackage.Pen;
		imageMask.Accept((Dispatcher)this);
		imageMask = null;
	}

	#endregion

	#region Properties
	private readonly MetadorraRener m_referHelper;
    private readonly ArchiveFile archive;
    private readonly PageDocumentBuilder builder;

	internal bool IsRoot;
	internal bool VisibleFlag;

	private float pageHeight;
    private string label;
	#endregion
}
#endregion

/// <summary>
/// Routes every Write overload into WriteResolved: an int value is wrapped in ZeroValue, and a
/// missing transform becomes a new AffineMatrix. WriteResolved copies the six transform components
/// and multiplies a metrics-derived matrix by that copy; it uses the CostCalculator path when the
/// run's bounds equal SharedServices.muj's. It then resolves a GlyphPage from the run and value,
/// returns if the page is null, and otherwise passes the matrix, page and stored context to the
/// subclass's DrawGlyphPage.
/// </summary>
internal abstract class ContentWriterBase : IPainter
{
	private RenderContext2 renderContext;

	public ContentWriterBase(RenderContext2 context)
	{
		renderContext = context;
	}

	public void Write(ITextRun run, int value)
	{
		Write(run, value, new AffineMatrix());
	}

	public void Write(ITextRun run, int value, AffineMatrix transform)
	{
		WriteResolved(run, new ZeroValue(value), transform);
	}

	public void Write(ITextRun run, ValueBase value)
	{
		WriteResolved(run, value, new AffineMatrix());
	}

	public void WriteResolved(ITextRun run, ValueBase value, AffineMatrix transform)
	{
		AffineMatrix matrix = new AffineMatrix();
		matrix.M11(transform.M11());
		matrix.M12(transform.M12());
		matrix.M21(transform.M21());
		matrix.M22(transform.M22());
		matrix.M31(transform.M31());
		matrix.M32(transform.M32());
		if (run.__n6b51d431df5d7f141cbececc().Bounds() == SharedServices.muj().Bounds())
		{
			matrix = ((CostCalculator)run.Metrics()).__n3d914f9348c9cc0ff8a79716(value).Multiply(matrix);
		}
		else
		{
			matrix = run.Metrics().__n6b51d431df5d7f141cbececc().Multiply(matrix);
		}
		GlyphPage page = ResolveGlyphPage(run, value, matrix);
		if (page == null)
		{
			return;
		}
		DrawGlyphPage(matrix, page, renderContext);
	}

	private GlyphPage ResolveGlyphPage(ITextRun run, ValueBase value, AffineMatrix transform)
	{
		return run.__n6b51d431df5d7f141cbececc(value);
	}

	protected abstract void DrawGlyphPage(AffineMatrix transform, GlyphPage page, RenderContext2 context);
}

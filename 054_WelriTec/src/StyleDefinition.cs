/// <summary>
/// Holds a style's settings as a plain data object, on top of the title and caption inherited from
/// TitledItem: a SectionFormat scope, a FillTarget, a BorderSet, a CellBorderSource, two
/// ParagraphOptions slots and an enabled flag. The constructor creates the FillTarget,
/// CellBorderSource and BorderSet and leaves the style disabled. The scope and both
/// ParagraphOptions stay null until they are set. Each getter returns the stored reference, and
/// each setter replaces it without checks, so null can be stored.
/// </summary>
internal class StyleDefinition : TitledItem
{
	private SectionFormat scope;

	private FillTarget styles;

	private BorderSet borders;

	private CellBorderSource fonts;

	private ParagraphOptions primary;

	private ParagraphOptions secondary;

	private bool enabled;

	internal StyleDefinition()
	{
		this.styles = new FillTarget();
		this.fonts = new CellBorderSource();
		this.borders = new BorderSet();
		this.enabled = false;
	}

	internal SectionFormat Scope()
	{
		return this.scope;
	}

	internal void SetScope(SectionFormat value)
	{
		this.scope = value;
	}

	internal FillTarget Styles()
	{
		return this.styles;
	}

	internal void SetStyles(FillTarget value)
	{
		this.styles = value;
	}

	internal CellBorderSource Fonts()
	{
		return this.fonts;
	}

	internal void SetFonts(CellBorderSource value)
	{
		this.fonts = value;
	}

	internal BorderSet Borders()
	{
		return this.borders;
	}

	internal void SetBorders(BorderSet value)
	{
		this.borders = value;
	}

	internal ParagraphOptions Primary()
	{
		return this.primary;
	}

	internal void SetPrimary(ParagraphOptions value)
	{
		this.primary = value;
	}

	internal ParagraphOptions Secondary()
	{
		return this.secondary;
	}

	internal void SetSecondary(ParagraphOptions value)
	{
		this.secondary = value;
	}

	internal bool Enabled()
	{
		return this.enabled;
	}

	internal void SetEnabled(bool value)
	{
		this.enabled = value;
	}
}

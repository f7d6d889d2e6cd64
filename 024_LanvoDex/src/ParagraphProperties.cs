/*
 * Stores a paragraph's text properties in a PropertyBag keyed by DmlParagraphPropertiesIds cast to
 * int, and exposes each one as a typed getter and setter pair. The bag's owner starts as one
 * static provider shared by every instance. SetSource, ApplyFrom and ApplyDefaults each replace
 * that owner, so only the most recent call's source is kept. Parent, level and tab stops are plain
 * fields outside the bag and are untouched by those calls.
 */
#region Using Directives

#endregion Using Directives

internal class ParagraphProperties
{
	/// <summary>
	/// Built once in the static constructor and shared by every instance until one of the
	/// owner-replacing methods runs.
	/// </summary>
	private static readonly IIndexedOwner defaultProvider;

	/// <summary>
	/// Created lazily by TabStops, so it stays null until first read.
	/// </summary>
	private RunProperties tabStops;

	private ParentStyle parent;

	/// <summary>
	/// Read at lookup time by ParagraphPropertiesProvider, so changing it after SetSource changes
	/// which level's properties the provider returns.
	/// </summary>
	private int level;

	/// <summary>
	/// Readonly, so the bag object is never swapped; only its owner changes.
	/// </summary>
	private readonly PropertyBag properties = new PropertyBag();

	public ParagraphProperties()
	{
		properties.SetOwner(defaultProvider);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public ParentStyle Parent()
	{
		return parent;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void Parent(ParentStyle A_0)
	{
		parent = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int Level()
	{
		return level;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void Level(int A_0)
	{
		level = A_0;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment Alignment()
	{
		// The bag returns object, so every getter casts. For value-typed properties such as this
		// enum, a null result makes the unboxing cast throw NullReferenceException.
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.Alignment);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void Alignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.Alignment, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int DefaultTabSize()
	{
		return (int)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.DefaultTabSize);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void DefaultTabSize(int A_0)
	{
		// The int is boxed into object on the way into the bag and unboxed again by
		// DefaultTabSize.
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.DefaultTabSize, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsEastAsianLineBreakAllowed()
	{
		return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void IsEastAsianLineBreakAllowed(bool A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsEastAsianLineBreakAllowed, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment FontAlignment()
	{
		return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.FontAlignment);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void FontAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.FontAlignment, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsHangingPunctuationAllowed()
	{
		return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsHangingPunctuationAllowed);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void IsHangingPunctuationAllowed(bool A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsHangingPunctuationAllowed, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int TextIndentation()
	{
		return (int)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.TextIdentation);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void TextIndentation(int A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.TextIdentation, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool IsLatinLineBreakAllowed()
	{
		return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsLatinLineBreakAllowed);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void IsLatinLineBreakAllowed(bool A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.IsLatinLineBreakAllowed, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int LeftMargin()
	{
		return (int)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.LeftMargin);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void LeftMargin(int A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.LeftMargin, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public int RightMargin()
	{
		return (int)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.RightMargin);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void RightMargin(int A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.RightMargin, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public bool RightToLeftFlowDirection()
	{
		return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.RightToLeftFlowDirection);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void RightToLeftFlowDirection(bool A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.RightToLeftFlowDirection, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public RunProperties TabStops()
	{
		// Lazy creation means callers always receive the same instance and can edit it in place;
		// it is never null once read.
		if (tabStops == null)
		{
			tabStops = new RunProperties();
		}
		return tabStops;
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public DataSourceBase2 LineSpacing()
	{
		// Reference-typed properties such as this can come back as null without throwing, unlike
		// the value-typed getters.
		return (DataSourceBase2)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.LineSpacing);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void LineSpacing(DataSourceBase2 A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.LineSpacing, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public DataSourceBase2 SpaceAfter()
	{
		return (DataSourceBase2)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.SpaceAfter);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SpaceAfter(DataSourceBase2 A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.SpaceAfter, A_0);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public DataSourceBase2 SpaceBefore()
	{
		return (DataSourceBase2)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.SpaceBefore);
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public void SpaceBefore(DataSourceBase2 A_0)
	{
		SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds.SpaceBefore, A_0);
	}

	public void SetSource(ChartPlotOptions A_0)
	{
		// The provider keeps a reference to this instance rather than a snapshot of its level, so
		// the level applies when the list is requested, not when SetSource runs.
		properties.SetOwner(new ParagraphPropertiesProvider(this, A_0));
	}

	internal void ApplyFrom(ParagraphProperties A_0)
	{
		// Wraps the other instance's bag object itself, not its individual values. Parent, level
		// and tab stops of the other instance are not carried over.
		properties.SetOwner(new ObjectProvider(A_0.properties));
	}

	/// <summary>
	/// Replaces any owner set by SetSource or ApplyFrom; whichever of these three calls runs last
	/// wins.
	/// </summary>
	internal void ApplyDefaults(DefaultStyleSet A_0)
	{
		properties.SetOwner(new ObjectProvider(A_0));
	}

	private void SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds A_0, object A_1)
	{
		// The enum is cast to int because the bag is indexed by integer keys, and GetValue uses
		// the same cast.
		properties.SetItem((int)A_0, A_1);
	}

	private object GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlParagraphPropertiesIds A_0)
	{
		return properties.GetItem((int)A_0);
	}

	static ParagraphProperties()
	{
		// Runs once per type before first use, so every instance created afterwards starts with
		// this same provider.
		defaultProvider = new ObjectProvider(DefaultStyleSet.aosk());
	}

	/// <summary>
	/// Supplies the bag's owner list by looking up the source's entry for the paragraph's current
	/// level.
	/// </summary>
	internal class ParagraphPropertiesProvider : IIndexedOwner
	{
		private readonly ParagraphProperties paragraph;

		private readonly ChartPlotOptions source;

		public ParagraphPropertiesProvider(ParagraphProperties A_0, ChartPlotOptions A_1)
		{
			paragraph = A_0;
			source = A_1;
		}

		[global::System.Runtime.CompilerServices.SpecialName]
		public IIndexedList List()
		{
			// For example, with Level set to 2, this returns the properties of source.uqw(2).
			return source.uqw(paragraph.Level()).properties;
		}
	}
}

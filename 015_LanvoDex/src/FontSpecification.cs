/// <summary>
/// Class that encapsulates font information.
/// </summary>
internal class FontSpecification
{
	private readonly ContentPart typeface;
	private readonly string displayName;
	private readonly DescriptorMap secondaryBrush;
	private readonly DescriptorMap primaryBrush;
	private readonly string familyName;
	private readonly bool italic;
	private readonly bool bold;
	private readonly System.Drawing.FontStyle style;

	#region ' Public Instance Constructors '

	/// <summary>
	/// Initializes a new instance of the <see cref="FontSpecification"/> class.
	/// </summary>
	/// <param name="typefaceValue">Actual font</param>
	/// <param name="familyNameValue">The family name.</param>
	/// <param name="displayNameValue">The display name.</param>
	/// <param name="primary">The primary descriptor.</param>
	/// <param name="secondary">The secondary descriptor.</param>
	/// <param name="styleValue">Style.</param>
	/// <param name="boldValue">Bold flag.</param>
	/// <param name="italicValue">Italic flag.</param>
	public FontSpecification(ContentPart typefaceValue, string familyNameValue, string displayNameValue, DescriptorMap primary, DescriptorMap secondary, System.Drawing.FontStyle styleValue, bool boldValue, bool italicValue)
	{
		typeface = typefaceValue;
		familyName = familyNameValue;
		displayName = displayNameValue;
		primaryBrush = primary;
		secondaryBrush = secondary;
		style = styleValue;
		bold = boldValue;
		italic = italicValue;
	}

	#endregion

	#region ' Public Methods And Functions '

	/// <summary>
	/// Gets the actual font.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public ContentPart Typeface()
	{
		return typeface;
	}

	/// <summary>
	/// Gets the primary descriptor.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public DescriptorMap PrimaryBrush()
	{
		return primaryBrush;
	}

	/// <summary>
	/// Gets the secondary descriptor.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public DescriptorMap SecondaryBrush()
	{
		return secondaryBrush;
	}

	/// <summary>
	/// Returns a value indicating whether font is bold.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public bool Bold()
	{
		return bold;
	}

	/// <summary>
	/// Returns a value indicating whether font is italic.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public bool Italic()
	{
		return italic;
	}

	/// <summary>
	/// Gets the style.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public System.Drawing.FontStyle Style()
	{
		return style;
	}

	/// <summary>
	/// Gets the family name.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public string FamilyName()
	{
		return familyName;
	}

	/// <summary>
	/// Gets the display name.
	/// </summary>
	[global::System.Runtime.CompilerServices.SpecialName]
	public string DisplayName()
	{
		return displayName;
	}

	#endregion
}

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

/// <summary>
/// A chart content block with a replaceable shape descriptor, title position, visibility and lock
/// state.
/// </summary>
internal interface IContentBlock
{
	[System.Runtime.CompilerServices.SpecialName]
	ShapeDescriptor Content();

	/// <summary>
	/// Setter overload paired with the Content getter, used together as one property.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	void Content(ShapeDescriptor value);

	[System.Runtime.CompilerServices.SpecialName]
	TitlePosition Position();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsVisible();

	[System.Runtime.CompilerServices.SpecialName]
	bool IsLocked();

	void Reset();
}

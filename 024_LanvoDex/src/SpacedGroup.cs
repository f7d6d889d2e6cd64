/// <summary>
/// Writes its children between a writer Save, given the spacing, AttributeSet() and flag, and a
/// matching Restore that ends that state.
/// </summary>
internal	class	SpacedGroup	:	ElementList2
{
#region Fields

private readonly	float	spacing;
private readonly	bool	flag;

#endregion Fields
#region Constructors

internal	SpacedGroup(float	spacing,	bool	flag)
{
this.spacing	=	spacing;
this.flag	=	flag;
}

#endregion Constructors
#region Methods

internal	override	void	Write(IPageWriter	writer)
{
writer.Save(spacing,	AttributeSet(),	flag);
foreach	(ElementList2	child	in	this)
{
child.Write(writer);
}
writer.Restore();
}

#endregion Methods
}

/// <summary>
/// Sets the table-mapped line end style on a pen's options, and clones itself by copying its
/// settings.
/// </summary>
internal class StandardLineEnd : LineEndStyle2
{
	public override void ApplyTo(PenInfo pen)
	{
		pen.GetOptions().SetLineEnds(ToPsLineStyle());
	}

	public override LineEndStyle2 Clone()
	{
		StandardLineEnd obj = new StandardLineEnd();
		CopyTo(obj);
		return obj;
	}
}

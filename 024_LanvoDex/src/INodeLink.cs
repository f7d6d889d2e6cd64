/// <summary>
/// Link to a PdfObject2 target that can be read, replaced and compared with another link.
/// </summary>
internal interface INodeLink
{
	bool IsSameAs(INodeLink other);
	PdfObject2 GetTarget();
	void SetTarget(PdfObject2 target);
}

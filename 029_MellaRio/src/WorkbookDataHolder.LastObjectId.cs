// Written from its callers (ShapeXmlWriter.WriteNVShapePr): the last drawing object id written (the id
// attribute of a shape's cNvPr); the writer takes the next one and stores it back, so ids stay unique across the
// drawing parts of the package (ECMA-376 Part 1, 20.1.2.2.8).
internal partial class WorkbookDataHolder
{
	private int m_lastObjectId;

	public int GetLastObjectId()
	{
		return m_lastObjectId;
	}

	public void SetLastObjectId(int objectId)
	{
		m_lastObjectId = objectId;
	}
}

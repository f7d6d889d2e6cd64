// Written from its callers (SubdocumentWriters' text-box import through CharacterSprmHelper.ApplyFromPropertyContainer): the chunk
// reader under the name PropertyContainer, and the character properties of its current run as a CHP over the style sheet.
global using PropertyContainer = DocumentChunkReader;

internal abstract partial class DocumentChunkReader
{
	/// <summary>
	/// The character properties of the current run (its CHPX sprms) over the reader's style sheet; no sprms before the first run.
	/// </summary>
	internal CellFormat3 __ne7f6c011776e8db7cd330b54()
	{
		PropertyCollection sprms = this.CharacterSprms();
		PropertySet2 group = null;
		if (sprms != null)
		{
			group = new PropertySet2();
			group.Buffer = sprms;
		}
		return new CellFormat3(group, this.__n6b86b273ff34fce19d6b804e());
	}
}

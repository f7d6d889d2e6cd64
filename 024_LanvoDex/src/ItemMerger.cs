/// <summary>
/// Before base preparation, adds ElementIdentity.Zero and every element that the font's DrawElement
/// reports for a listed element, with no duplicates.
/// </summary>
internal class ItemMerger : ObjectTableWriter2
{
	public override void Prepare()
	{
		var program = (FontProgram)this.source;
		if (!program.GetElements().Contains(ElementIdentity.Zero))
		{
			program.GetElements().Add(ElementIdentity.Zero);
		}
		var related = new IDocumentOwner();
		// New elements gather here and are added only after the loop, so the list is not changed
		// while it is enumerated; they are not expanded in turn.
		var pending = new IDocumentOwner();
		foreach (ComparableElement element in program.GetElements())
		{
			related.Clear();
			((EmbeddedFont)program.GetFont()).DrawElement(element, related);
			if (related.GetCount() <= 0)
			{
				continue;
			}
			foreach (ComparableElement item in related)
			{
				if (!program.GetElements().Contains(item) && !pending.Contains(item))
				{
					pending.Add(item);
				}
			}
		}
		foreach (ComparableElement item in pending)
		{
			if (!program.GetElements().Contains(item))
			{
				program.GetElements().Add(item);
			}
		}
		base.Prepare();
	}
}

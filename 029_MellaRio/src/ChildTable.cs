/// <summary>
/// A child-table node that owns an attribute list; merging runs the base step, then adds the
/// source's list when it is set.
/// </summary>
internal class ChildTable : BorderSettings
{
	internal ChildTable(CellBuffer buffer) : base(buffer, NodeKind2.ChildTable, buffer)
	{
		this.ownerRef = new AttributeList(this);
	}

	internal void MergeFrom(ChildTable source, CopyOptions options)
	{
		base.flw(source, options);
		if (source.ownerRef != null)
		{
			base.fqm().kxa(source.ownerRef);
		}
	}
}

/// <summary>
/// A node that reports itself writable and builds two child segments, each given the inherited ᜑ
/// and ᜐ.
/// </summary>
internal class TreeRootNode : spr᩸
{
	public TreeRootNode(HostContext host, int id) : base(host, id)
	{
	}

	public override bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	protected override Segment2[] CreateChildren()
	{
		return new Segment2[2]
		{
			new SizedChild(3, 10, ᜑ, ᜐ),
			new SpriteDecoder(3, 1, ᜑ, ᜐ)
		};
	}
}

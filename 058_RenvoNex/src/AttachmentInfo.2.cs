/// <summary>
/// Holds one attachment's index, its owning AttachmentContent and its name, all given to the
/// three-argument constructor; the parameterless constructor leaves index 0 and both references
/// null.
/// </summary>
internal sealed class AttachmentInfo
{
    private int index;

    private AttachmentContent owner;

    private string name;

    internal AttachmentInfo()
	{
	}

    internal AttachmentInfo(AttachmentContent owner, int index, string name)
	{
		this.owner = owner;
		this.index = index;
		this.name = name;
	}

    public int GetIndex()
	{
		return index;
	}

    public AttachmentContent GetOwner()
	{
		return owner;
	}

    public string GetName()
	{
		return name;
	}
}

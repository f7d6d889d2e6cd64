/// <summary>
/// A plain Collection of ItemReference values that adds nothing beyond a parameterless constructor.
/// </summary>
internal sealed class AttachmentList : System.Collections.ObjectModel.Collection<ItemReference>
{
    public AttachmentList()
    {
    }
}

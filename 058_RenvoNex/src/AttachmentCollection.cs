/*
 * Holds a plain list of AttachmentInfo items with no behaviour of its own.
 */
using System.Collections.ObjectModel;

internal sealed class AttachmentCollection : Collection<AttachmentInfo>
{
    #region Constructors

    public AttachmentCollection()
    { }

    #endregion

}

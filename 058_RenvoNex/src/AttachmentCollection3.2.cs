/*
 * Exposes Attachment4 items through Collection behaviour, adding no members.
 */
using System.Collections.ObjectModel;

internal sealed class AttachmentCollection3 : Collection<Attachment4>
{
}

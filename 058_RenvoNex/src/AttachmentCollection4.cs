/*
 * An ordered, index-addressable collection of MessageHolder items with no added behavior.
 */
using System.Collections.ObjectModel;
using RenvoNex.Outlook;

internal sealed class AttachmentCollection4 : Collection<MessageHolder>
{
}

/*
 * Builds a single Recipient from the child entries of a node and passes it to the action context.
 * The recipient takes its code page from the context, which must therefore be a StringTableBase.
 * Each child is loaded by its identifier and written into the recipient. If no children are
 * present, or they yield no stored properties, the context is not called.
 */
using System;

#nullable disable

internal class RecipientProperty : PropertyNodeBase, IPropertyValue
{
    public RecipientProperty()
    {
    }

    protected override void WriteRecipients(IActionContext context, DirectoryEntry2 entry, AttachmentSet values, StreamStorage storage)
    {
        if (values == null || values.Count <= 0)
        {
            return;
        }

        Recipient recipient = new Recipient();
        // The context is cast to StringTableBase, so this throws if the context is of another
        // type. The code page is set before the loop so that every child write can use it.
        recipient.codePageCache = ((StringTableBase)context).CodePage;
        foreach (DirectoryEntry2 child in values)
        {
            IPropertyValue property = recipient.LoadResource(child.__nef2d127de37b942baad06145());
            property.__n5feceb66ffc86f38d952786c(recipient, child, storage);
        }

        // Children can be present but still add nothing to the store; in that case no recipient is
        // passed on.
        if (recipient.GetStore().Count <= 0)
        {
            return;
        }

        context.__n5feceb66ffc86f38d952786c(recipient, MapiProperty.DefaultKind, __n624b60c58c9d8bfb6ff1886c());
    }

    public override IPropertyValue CreateNew()
    {
        return new RecipientProperty();
    }

    public override string PropertyName
    {
        get { return "Recipient"; }
    }

    public override long PropertyTag
    {
        get { return 9223372036854774806L; }
    }
}

/*
 * Builds read-only attachment records that hold an id, a file name and a size. The input is either
 * a FolderEntry, whose property stats are scanned for name and size properties, or an
 * AttachmentBase, whose fields are copied across. The fields are written only by the two static
 * TryParse methods, and callers read them afterwards through the getters.
 */
using System;
using System.IO;


internal sealed class AttachmentInfo
{
    private string m_Id;

    private string m_FileName;

    private int m_Size;

   

    public string GetAttachmentId()
    {
        return m_Id;
    }

    public string GetFileName()
    {
        return m_FileName;
    }

    public int GetSize()
    {
        return m_Size;
    }

    

    /// <summary>
    /// Returns false with a null result only when the node is null or its property stats are
    /// missing or empty. Otherwise it always returns true, even when no name or size was found. The
    /// href becomes the id. A "cn" name under urn:schemas:contacts: wins over an httpmail
    /// attachmentfilename in either order, because the latter is taken only while the name is still
    /// empty.
    /// </summary>
    internal static bool TryParse(FolderEntry xmlNode, out AttachmentInfo attachment)
    {
        if (xmlNode == null || xmlNode.GetPropertyStats() == null || xmlNode.GetPropertyStats().Length < 1)
        {
            attachment = null;
            return false;
        }

        attachment = new AttachmentInfo();
        attachment.m_Id = xmlNode.GetHref();

        foreach (DelegateUser extendedPropertyValue in xmlNode.GetPropertyStats())
        {
            if (extendedPropertyValue == null)
            {
                continue;
            }

            // Only entries whose EmailAddress ends with "200 OK", ignoring case, are read; every
            // other entry is skipped.
            if (!extendedPropertyValue.EmailAddress.EndsWith("200 OK", StringComparison.OrdinalIgnoreCase))
            {
                continue;
            }

            if (extendedPropertyValue.Delegate == null)
            {
                continue;
            }

            if (extendedPropertyValue.Delegate.GetItems() == null)
            {
                continue;
            }

            if (extendedPropertyValue.Delegate.GetItems().Length <= 0)
            {
                continue;
            }

            foreach (PropertyDefinition rec in extendedPropertyValue.Delegate.GetItems())
            {
                if (string.IsNullOrEmpty(rec.GetLocalName()))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(rec.GetNamespaceUri()))
                {
                    continue;
                }

                // Lower-casing makes the namespace comparisons below case-insensitive.
                string propertyUri = rec.GetNamespaceUri().ToLower();

                if (propertyUri == "urn:schemas:contacts:")
                {
                    if (rec.GetLocalName().Equals("cn", StringComparison.OrdinalIgnoreCase))
                    {
                        attachment.m_FileName = HtmlEncoder.Decode(rec.GetInnerXml());
                    }
                    continue;
                }

                if (propertyUri == "urn:schemas:httpmail:")
                {
                    if (rec.GetLocalName().Equals("attachmentfilename", StringComparison.OrdinalIgnoreCase)
                        && string.IsNullOrEmpty(attachment.m_FileName))
                    {
                        attachment.m_FileName = HtmlEncoder.Decode(rec.GetInnerXml());
                    }
                    continue;
                }

                if (propertyUri == "http://schemas.microsoft.com/mapi/proptag/")
                {
                    // Compares the four characters that follow the first character of the local
                    // name, ignoring case.
                    if (rec.GetLocalName().Substring(1, 4).Equals("0e20", StringComparison.OrdinalIgnoreCase))
                    {
                        // When the text doesn't parse, int.TryParse writes 0 into m_Size, which
                        // replaces any size found earlier.
                        int.TryParse(HtmlEncoder.Decode(rec.GetInnerXml()), out attachment.m_Size);
                    }
                }
            }
        }

        // Falls back to the last segment of the id: an id ending in "/inbox/notes.txt" gives
        // "notes.txt" from Path.GetFileName, and DecodeUrl then runs on that.
        if (string.IsNullOrEmpty(attachment.m_FileName) && !string.IsNullOrEmpty(attachment.m_Id))
        {
            attachment.m_FileName = HtmlEncoder.DecodeUrl(Path.GetFileName(attachment.m_Id));
        }

        return true;
    }

    /// <summary>
    /// Fails only for a null input. The id and name are copied as they are, and the size stays 0
    /// when SizeSpecified is false.
    /// </summary>
    internal static bool TryParse(AttachmentBase fileAttachment, out AttachmentInfo attachment)
    {
        if (fileAttachment == null)
        {
            attachment = null;
            return false;
        }

        attachment = new AttachmentInfo();
        attachment.m_Id = fileAttachment.AttachmentId.Id;
        attachment.m_FileName = fileAttachment.Name;

        if (fileAttachment.SizeSpecified)
        {
            attachment.m_Size = fileAttachment.Size;
        }

        return true;
    }
}

/*
 * Provides an ordered, index-based list of AttachmentInfo items with Collection<T>'s standard
 * insert, remove and lookup behaviour and nothing added.
 */
using System.Resources;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;
using System.Web;
using System.Drawing.Printing;
using System.Security.Cryptography.X509Certificates;
using System.Collections.ObjectModel;

internal sealed class MailAddressList : Collection<AttachmentInfo>
{
    public MailAddressList() { }
}

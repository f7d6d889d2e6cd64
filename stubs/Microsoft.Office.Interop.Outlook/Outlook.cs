// Stand-in for the Outlook COM object model (Microsoft.Office.Interop.Outlook), which needs an
// installed Outlook: only the members Mellator.Mail's OutlookMail calls. An in-memory Outlook:
// items sent are kept in SentItems, displayed items are only marked, no signature is inserted.
// Set Installed to false to act as a machine without Outlook (creating the application fails).
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlImportance { olImportanceLow = 0, olImportanceNormal = 1, olImportanceHigh = 2 }

    public enum OlItemType { olMailItem = 0 }

    public enum OlAttachmentType { olByValue = 1 }

    public class Application
    {
        public static bool Installed = true;
        public static readonly List<MailItem> SentItems = new List<MailItem>();
        public NameSpace Session { get; } = new NameSpace();

        public object CreateItem(OlItemType itemType)
        {
            return new MailItem();
        }
    }

    public class ApplicationClass : Application
    {
        public ApplicationClass()
        {
            if (!Installed)
                throw new COMException("Class not registered", unchecked((int)0x80040154));
        }
    }

    public class NameSpace
    {
        public Accounts Accounts { get; } = new Accounts();
    }

    public class Accounts : List<Account> { }

    public class Account
    {
        public string SmtpAddress { get; set; }
        public string DisplayName { get; set; }
        public Recipient CurrentUser { get; set; }
    }

    public class Recipient
    {
        public AddressEntry AddressEntry { get; set; }
    }

    public class AddressEntry
    {
        public string Address { get; set; }
    }

    public class Inspector { }

    public class Attachments : List<Attachment>
    {
        public Attachment Add(object source, object type, object position, object displayName)
        {
            var attachment = new Attachment { PathName = (string)source, DisplayName = (string)displayName };
            base.Add(attachment);
            return attachment;
        }
    }

    public class Attachment
    {
        public string PathName { get; set; }
        public string DisplayName { get; set; }
    }

    public class MailItem
    {
        public AddressEntry Sender { get; set; }
        public string To { get; set; }
        public string CC { get; set; }
        public string BCC { get; set; }
        public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;
        public bool ReadReceiptRequested { get; set; }
        public string Subject { get; set; }
        public string HTMLBody { get; set; }
        public string Body { get; set; }
        public Attachments Attachments { get; } = new Attachments();
        public Inspector GetInspector { get { return new Inspector(); } }
        public bool Displayed { get; private set; }

        public void Send()
        {
            Application.SentItems.Add(this);
        }

        public void Display(object modal)
        {
            Displayed = true;
        }
    }
}

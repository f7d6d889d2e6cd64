/*
 * Builds an Outlook mail item through Outlook COM automation from the settings inherited from
 * GenericMailClient, then either sends it straight away or opens it for the user. Send creates the
 * Outlook application, picks a sender account matching From, copies recipients, importance,
 * receipt flag and subject, then merges the chosen body with the default signature before adding
 * attachments. HasOutlook checks the same application creation on its own, without building a
 * message.
 */
using System;
using System.Linq;
using System.IO;
using System.Net.Mail;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.Mime;
using System.Web;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace Mellator.Mail
{
    public class OutlookMail : GenericMailClient
    {
        /// <summary>
        /// Maps Low and High directly; Normal and any other value become normal importance.
        /// </summary>
        private Microsoft.Office.Interop.Outlook.OlImportance Importance
        {
            get
            {
                switch (Priority)
                {
                    case System.Net.Mail.MailPriority.Low: return Microsoft.Office.Interop.Outlook.OlImportance.olImportanceLow;
                    case System.Net.Mail.MailPriority.High: return Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh;
                    default:
                        return Microsoft.Office.Interop.Outlook.OlImportance.olImportanceNormal;
                }
            }
        }

        /// <summary>
        /// Any exception while creating the Outlook application object makes this false.
        /// </summary>
        public static bool HasOutlook
        {
            get
            {
                try
                {
                    new Microsoft.Office.Interop.Outlook.ApplicationClass();
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }

        public override void Send()
        {
            Microsoft.Office.Interop.Outlook.Application application;
            try
            {
                application = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // Only this COM failure is wrapped with an explanation; any other COM error is
                // rethrown unchanged by the bare throw.
                if (e.Message.Contains("CO_E_SERVER_EXEC_FAILURE"))
                    throw new System.Exception(
                        "Error connecting to Outlook. This error can happen if your process is running as administrator and your Outlook is not.",
                        e);

                throw;
            }

            Microsoft.Office.Interop.Outlook.AddressEntry owner = null;

            var accounts = application.Session.Accounts;

            Microsoft.Office.Interop.Outlook.MailItem mailItem = application.CreateItem(
                Microsoft.Office.Interop.Outlook.OlItemType.olMailItem) as
                    Microsoft.Office.Interop.Outlook.MailItem;

            if (From != null)
            {

                // First pass matches the account's SMTP address by exact, case-sensitive string
                // equality.
                foreach (Account account in accounts)
                {
                    if (account.SmtpAddress == From.Address)
                    {
                        owner = account.CurrentUser.AddressEntry;
                        break;
                    }
                }

            }

            // Second pass compares the account display name with the From address; if neither pass
            // matches, Sender stays at Outlook's default account.
            if (owner == null && From != null)
            {
                foreach (Account account in accounts)
                {
                    if (account.DisplayName == From.Address)
                    {
                        owner = account.CurrentUser.AddressEntry;
                        break;
                    }
                }
            }

            if (owner != null)
                mailItem.Sender = owner;

            // Joins the dictionary keys, not the MailAddress values, with commas; an empty
            // dictionary gives an empty string.
            mailItem.To = string.Join(",", Recipients.Keys);
            mailItem.CC = string.Join(",", RecipientsCC.Keys);
            mailItem.BCC = string.Join(",", RecipientsBCC.Keys);
            mailItem.Importance = Importance;
            // Only a read-receipt flag is set; the ReturnReceiptTo address itself is not passed to
            // Outlook.
            mailItem.ReadReceiptRequested = !string.IsNullOrEmpty(ReturnReceiptTo);
            mailItem.Subject = Subject;

            string signatureHtml = string.Empty;
            string signatureText = string.Empty;
            if (IncludeSignature)
            {
                // Reading GetInspector makes Outlook prepare the item's editor, which inserts the
                // default signature, so the bodies read right after hold only that signature.
                var inspector = mailItem.GetInspector;
                signatureHtml = mailItem.HTMLBody;
                signatureText = mailItem.Body;
            }

            // With no signature and no body of any kind, the HTML body is cleared explicitly.
            if (!IncludeSignature && string.IsNullOrEmpty(Body.HTML) && string.IsNullOrEmpty(Body.FormattedText) &&
                string.IsNullOrEmpty(Body.Text))
                mailItem.HTMLBody = string.Empty;

            // HTML wins over FormattedText, which is converted by TextToHtml, which wins over
            // plain Text; the matching signature form is appended after the content.
            if (!string.IsNullOrEmpty(Body.HTML))
                mailItem.HTMLBody = Body.HTML + signatureHtml;
            else if (!string.IsNullOrEmpty(Body.FormattedText))
                mailItem.HTMLBody = TextToHtml(Body.FormattedText) + signatureHtml;
            else if (!string.IsNullOrEmpty(Body.Text))
                mailItem.Body = Body.Text + signatureText;

            // Each file is attached by value from its full path, shown under attachment.Name.
            foreach (var attachment in Attachments.Values)
                mailItem.Attachments.Add(attachment.File.FullName,
                    Microsoft.Office.Interop.Outlook.OlAttachmentType.olByValue, System.Type.Missing, attachment.Name);

            // Hidden sends without a window; otherwise the item is displayed, and Modal decides
            // whether Display blocks until it closes.
            if (Hidden)
                mailItem.Send();
            else
                mailItem.Display(Modal);
        }
    }
}

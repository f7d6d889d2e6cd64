/*
 * Composes a message through a local Outlook installation over COM. Send starts an Outlook
 * application and creates a mail item. It picks the sending account by matching From, first
 * against each account's SMTP address and then against its display name. It copies recipients as
 * comma-joined address lists, maps the priority to Outlook importance, and builds the body,
 * optionally with the default signature. It then adds attachments by value and either sends the
 * item at once or opens it for the user. HasOutlook probes for Outlook by creating an application
 * object.
 */
using Microsoft.Office.Interop.Outlook;
using System;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;

namespace Mellator.Mail
{
    class OutlookMail : GenericMailClient
    {

        private OlImportance Importance
        {
            get
            {
                switch (this.Priority)
                {
                    case MailPriority.Low:
                        return OlImportance.olImportanceLow;
                    case MailPriority.High:
                        return OlImportance.olImportanceHigh;
                    default:
                        return OlImportance.olImportanceNormal;
                }

            }

        }



        /// <summary>
        /// Any failure to create the application object, whatever the exception, counts as Outlook
        /// not being available.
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

            Microsoft.Office.Interop.Outlook.Application outApp;
            
            try
            {
                outApp = new Microsoft.Office.Interop.Outlook.ApplicationClass();
            }
            catch (COMException exc) when (exc.Message.Contains("CO_E_SERVER_EXEC_FAILURE"))
            {
                throw new Exception("Error connecting to Outlook. This error can happen if your process is running as administrator and your Outlook is not.", exc);
            }

            Microsoft.Office.Interop.Outlook.AddressEntry sender = null;
            Microsoft.Office.Interop.Outlook.Accounts accs= outApp.Session.Accounts;

            Microsoft.Office.Interop.Outlook.MailItem eMail = (Microsoft.Office.Interop.Outlook.MailItem)outApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olMailItem);

            if (this.From != null)
            {
                foreach (Microsoft.Office.Interop.Outlook.Account account in accs)
                {
                    // Exact, case-sensitive comparison. The display-name pass below runs only if
                    // no SMTP address matched.
                    if (account.SmtpAddress == this.From.Address)
                    {
                        sender = account.CurrentUser.AddressEntry;
                        break;
                    }
                }
            }

            if (sender == null && this.From != null) 
            {
                foreach (Microsoft.Office.Interop.Outlook.Account account in accs)
                {
                    if (account.DisplayName == this.From.Address)
                    {
                        sender = account.CurrentUser.AddressEntry;
                        break;
                    }
                }
            }

            // With no matching account, the item keeps Outlook's default sender.
            if (sender != null)
                eMail.Sender = sender;

            // The keys are bare addresses, so display names are not passed to Outlook.
            eMail.To = string.Join(",", this.Recipients.Keys); ;

            eMail.CC = string.Join(",", this.RecipientsCC.Keys);
            eMail.BCC = string.Join(",", this.RecipientsBCC.Keys);
            eMail.Importance = this.Importance;


            eMail.Subject = this.Subject;
            string body = string.Empty, footer = string.Empty;

            if (this.IncludeSignature)
            {
                // Reading GetInspector prepares the item's editor, which fills in the default
                // signature. The HTMLBody and Body it produces are then kept to append after the
                // caller's content.
                Inspector insp = eMail.GetInspector;
                body = eMail.HTMLBody;
                footer = eMail.Body;
            }
            else if (string.IsNullOrEmpty(this.Body.HTML) && string.IsNullOrEmpty(this.Body.FormattedText) && string.IsNullOrEmpty(this.Body.Text))
                eMail.HTMLBody = string.Empty;

            // HTML comes first, then FormattedText, then Text. The HTML variants append the
            // captured HTML signature, and plain text appends the plain signature.
            if (!string.IsNullOrEmpty(this.Body.HTML))
                eMail.HTMLBody = this.Body.HTML + body;

            else if (!string.IsNullOrEmpty(this.Body.FormattedText))
                eMail.HTMLBody = TextToHtml(this.Body.FormattedText) + body;

            else if (!string.IsNullOrEmpty(this.Body.Text))
                eMail.Body = this.Body.Text + footer;


            foreach (MailAttachment attachment in this.Attachments.Values)
            {
                // Missing.Value leaves the position to Outlook; the display name is the
                // attachment's Name.
                eMail.Attachments.Add(attachment.File.FullName,
                                        OlAttachmentType.olByValue,
                                        System.Reflection.Missing.Value,
                                        attachment.Name);
            }


            if (Hidden)
                eMail.Send();
            else
            {
                // When Modal is true, the call returns only after the user closes the window.
                eMail.Display(this.Modal);
            }

        }

    }
}

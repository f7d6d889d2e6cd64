/*
 * COM-visible entry point, registered under a fixed GUID and ProgId. SetType chooses the concrete
 * mail client by name, case-insensitively. Only "smtp" is accepted, and it creates an SmtpMail.
 */
using System;
using System.Runtime.InteropServices;

namespace Mellator.Mail
{
    [Guid("E0C83DFB-B115-46B6-BC31-BFDCD15837C5")]
    [ProgId("Mellator.Mail")]
    [ComVisible(true)]
    public class MailClient
    {
       private GenericMailClient _MailClient;
        public string LastErrorMessage { get; private set; }

        public void SetType(string clientType)
        {
            // A null clientType throws NullReferenceException at ToLower; any unknown name throws
            // with the name in the message.
            switch (clientType.ToLower())
            {
                case "smtp":
                    _MailClient = new SmtpMail();
                    break;

                default:
                    throw new Exception("Unknown mail client type: " + clientType);


            }
        }

    }
}

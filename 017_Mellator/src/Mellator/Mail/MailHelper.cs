/*
 * Reports Outlook as the client type if an Outlook application object can be created; otherwise it
 * reports MAPI.
 */
using System.Net.Mail;

namespace Mellator.Mail
{
    class MailHelper
    {

        public static MailClientType DetectClientType()
        {

            // Reading HasOutlook tries to create an Outlook instance each time.
            if (OutlookMail.HasOutlook)
            {
                return MailClientType.Outlook;
            }
            else
            {
                return MailClientType.MAPI;
            }

        }


    }
}

using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Authentication;
using System.Net.Mail;
using RenvoNex.Implementation.Utility;
using RenvoNex.Utility;

namespace RenvoNex.Implementation.Smtp
{
    /// <summary>
    /// Specify how the smtp server process raw message
    /// </summary>
    internal enum SmtpPickupType
    {
        /// <summary>
        /// the smtp server resolve the email and send to remote destination
        /// </summary>
        Network,
        /// <summary>
        /// the smtp server delivery email to the pick folder, then trigger processing the messages in the folder by its IIS.
        /// </summary>
        SpecifiedPickupDirectory,
        /// <summary>
        /// the smtp server delivery email to the pick folder, then trigger processing the messages in the folder by its IIS.
        /// </summary>
        PickupDirectoryFromIis,
    }

    /// <summary>
    /// specify the state when process the reply from the remote host.
    /// </summary>
    internal enum SmtpReplyState
    {
        /// <summary>
        /// zero status
        /// </summary>
        Status0,
        /// <summary>
        /// first status
        /// </summary>
        Status1,
        /// <summary>
        /// second status
        /// </summary>
        Status2,
        /// <summary>
        /// continue mark,  state after we see '-'
        /// </summary>
        ContinueFlag,
        /// <summary>
        /// state after we see cr after status code
        /// </summary>
        ContinueCR,
        /// <summary>
        /// state after we see lf after cr
        /// </summary>
        ContinueLF,
        /// <summary>
        /// state after we see a 'space' after the three digit
        /// </summary>
        LastCR,
        /// <summary>
        /// state after we see a cr after the space,
        /// if the next chat is not 'lf' then an error will occur.
        /// </summary>
        LastLF,
        /// <summary>
        /// final state, means everything is done
        /// </summary>
        Done
    }

    /// <summary>
    /// SmtpSecuritiyMode means specifying the secure mode used by SMTP.
    /// </summary>
    internal enum SmtpSecurityMode
    {
        /// <summary>
        /// Specifying Explicit SSL. Using the 587 port, with a STARTTLS command.
        /// </summary>
        Explicit = 1,
        /// <summary>
        /// Specifying Implicit SSL. It uses a separate port for secured communication,by default Its 465.
        /// </summary>
        Implicit = 0,
    }
}

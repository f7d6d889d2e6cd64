using System.Net.Sockets;

namespace RenvoNex.Implementation.Validator
{
    /// <summary>
    /// The EMailAddressValidationType enumeration defines e-mail address validation types that are recognized by the EmailValidator Pro class.
    /// </summary>
    internal enum EMailAddressValidationType
    {
        /// <summary>
        /// SyntaxOnly value indicates that only syntax validation is performed.
        /// </summary>
        SyntaxOnly,
        /// <summary>
        /// SyntaxAndDomain value indicates that both syntax and domain are validated.
        /// </summary>
        SyntaxAndDomain,
        /// <summary>
        /// MailServer value indicates that for a given e-mail address exisitng ones both syntax and domain are validated and then all available mail servers are checked for the specified e-mail existence.
        /// </summary>
        MailServer
    }

    /// <summary>
    /// The ValidationResponseCode enumeration defines response codes that are returned by the ValidateEMail() method.
    /// </summary>
    internal enum ValidationResponseCode
    {
        /// <summary>
        /// The ValidationResponseCode.Success response code indicates successful receiving the response from server and (if required) e-mail address existance verification.
        /// </summary>
        ValidationSuccess = 0,
        /// <summary>
        /// The ValidationResponseCode.SyntaxValidationFailed response code indicates e-mail address syntax validation failure.
        /// </summary>
        SyntaxValidationFailed = -1,
        /// <summary>
        /// The ValidationResponseCode.DomainValidationFailed response code indicates e-mail address domain validation failure.
        /// </summary>
        DomainValidationFailed = -2,
        /// <summary>
        /// The ValidationResponseCode.MailServerValidationError response code indicates e-mail address mail server validation failure.
        /// </summary>
        MailServerValidationError = -3
    }
}

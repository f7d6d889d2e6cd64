namespace PrideNex.Desktop.Models
{
    public class LicenseVerificationInfo
    {
        /// <summary>
        /// Indicates if verification fails because of an Error, not because the license is invalid.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Indicates if there was an Error while performing the verification.  This is different from IsValid.
        /// </summary>
        public bool IsError { get; set; }

        /// <summary>
        /// Indicates if the license was able to be verified.
        /// </summary>
        public bool IsValid { get; set; }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace PrideNex.Desktop
{
    /// <summary>
    /// Provides information about the validation of a sign in.
    /// </summary>
    public class SignInValidationInfo
    {
        public SignInValidationInfo()
        {
            Claims = Enumerable.Empty<Claim>();
        }

        /// <summary>
        /// The claims from the token that were validated.
        /// </summary>
        public IEnumerable<Claim> Claims { get; set; }

        /// <summary>
        /// An error that occurred.
        /// </summary>
        public string Error { get; set; }
    }
}

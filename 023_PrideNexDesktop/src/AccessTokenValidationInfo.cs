using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;

namespace PrideNex.Desktop
{
    /// <summary>
    /// Provides information about the validation of an access token
    /// </summary>
    public class AccessTokenValidationInfo
    {
        public AccessTokenValidationInfo()
        {
            RefreshedClaims = Enumerable.Empty<Claim>();
        }

        /// <summary>
        /// The result of the validation
        /// </summary>
        public AccessTokenValidationResult Result { get; set; }

        /// <summary>
        /// Contains the definitive set of Claims after the access token is validated.
        /// </summary>
        public IEnumerable<Claim> RefreshedClaims { get; set; }
    }
}

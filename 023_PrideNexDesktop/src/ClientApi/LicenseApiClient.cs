using System.Collections.Generic;
using System.Threading.Tasks;

using PrideNex.ClientApi;
using PrideNex.Configuration;
using PrideNex.Desktop.Models;

namespace PrideNex.Desktop.ClientApi
{
    public class LicenseApiClient : ApiClientBase, ILicenseApiClient
    {
        public LicenseApiClient(string accessToken, bool makeFriendlyErrors = true) 
            : base(OpenIdConfigurationManager.LicenseApiBaseUri, accessToken, "v1", makeFriendlyErrors)
        { }


        /// <summary>
        /// Gets an HTTP response containing a list of licenses for a Contact ID.
        /// </summary>
        public Task<GetLicensesModel> GetLicensesAsync(string contactId)
        {
            IDictionary<string, string> queryString = new Dictionary<string, string>
                                  {
                                      { "contactId", contactId }
                                  };

            return GetWebRequestAsync<GetLicensesModel>("Licenses", queryString);
        }

        /// <summary>
        /// Gets an HTTP response containing a list of licenses for a Contact ID.
        /// </summary>
        public GetLicensesModel GetLicenses(string contactId)
        {
            IDictionary<string, string> queryString = new Dictionary<string, string>
                                  {
                                      { "contactId", contactId }
                                  };

            return GetWebRequest<GetLicensesModel>("Licenses", queryString);
        }
    }
}

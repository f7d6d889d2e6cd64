using System.Threading.Tasks;
using PrideNex.Desktop.Models;

namespace PrideNex.Desktop.ClientApi
{
    public interface ILicenseApiClient
    {
        Task<GetLicensesModel> GetLicensesAsync(string contactId);

        GetLicensesModel GetLicenses(string contactId);
    }
}

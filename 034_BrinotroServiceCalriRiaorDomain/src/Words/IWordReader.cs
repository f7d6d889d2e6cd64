/*
 * Declares reading a stream's contents asynchronously as a single string.
 */
using System.Threading.Tasks;
using System.IO;
using Brinotro.Core.Tenancies;

namespace Brinotro.Service.CalriRiaor.Domain.Words
{
    public interface IWordReader
    {
        Task<string> ReadAsync(Stream stream);
    }
}

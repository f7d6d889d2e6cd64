/*
 * Contract for reading a spreadsheet stream into a DataSet of tables.
 */
using System.Data;

namespace Brinotro.Service.CalriRiaor.Domain.Excels
{
    public interface IExcelReader
    {
        Task<DataSet> ReadAsync(Stream stream);
    }
}

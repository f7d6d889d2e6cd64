// Built only while WordReader.cs stays out of the build (WelriTec.Document is not built yet; build with
// -p:UseWelriTec=true once it is): Word reports then fail with this message instead of being read.
using System.IO;
using System.Threading.Tasks;

namespace Brinotro.Service.CalriRiaor.Infrastructure.Words;

public class WordReader : Brinotro.Service.CalriRiaor.Domain.Words.IWordReader
{
    public Task<string> ReadAsync(Stream stream)
        => throw new NotSupportedException("Word documents need WelriTec, which is not in this build.");
}

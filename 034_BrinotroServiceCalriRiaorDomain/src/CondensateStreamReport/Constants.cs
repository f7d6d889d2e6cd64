/*
 * These labels are kept as literals because '-' and '+' cannot appear in identifiers.
 */
namespace Brinotro.Service.CalriRiaor.Domain.CondensateStreamReport
{
    public class Constants
    {
        public const string C1_C4 = "C1-C4";
        public const string C1_C5P = "C1-C5+";
    }
}

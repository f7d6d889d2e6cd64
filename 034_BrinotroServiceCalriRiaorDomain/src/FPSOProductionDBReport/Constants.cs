/*
 * Holds the literal "Sale" as a compile-time constant, and turns nullable checks off for this
 * file.
 */
#nullable disable
namespace Brinotro.Service.CalriRiaor.Domain.FPSOProductionDBReport;
public class Constants
{
    public const string Sale = "Sale";

}

/*
 * Holds two report captions; OperationDate includes its trailing colon.
 */
namespace Brinotro.Service.CalriRiaor.Domain.SK10DailyProductionOperationsReport
{
    public static class Constants
    {
        public const string LossTimeInjuryFree = "Loss Time Injury (LTI) FREE";

        public const string OperationDate = "Operation Date:";
    }
}

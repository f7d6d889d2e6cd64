/*
 * Options for the file processing loop; BatchSize and DelayInSeconds decide when it pauses between
 * rounds.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class ProcessDataFileBackgroundServiceConfigurations
    {
        public int MaxAttempts { get; set; }

        public int BatchSize { get; set; }

        public int DelayInSeconds { get; set; }

        public int JobExpiryInSeconds { get; set; }
    }
}

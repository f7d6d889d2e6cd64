/*
 * Stores four status strings: trains A and B, and condensate booster pumps A and B.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class CondensateSystem
    {
        [Column("A", 0, 1, 0, StringComparingMode.Equals, -1)]
        public string TrainA_Status { get; set; }

        [Column("B", 0, 1, 0, StringComparingMode.Equals, -1)]
        public string TrainB_Status { get; set; }


        /// <summary>
        /// The pump entries reuse the labels A and B under Equals, so only the integers 4, 5
        /// against 0, 1 keep them apart from the train entries.
        /// </summary>
        [Column("A", 4, 5, 0, StringComparingMode.Equals, -1)]
        public string CondensateBoosterPumpA_Status { get; set; }

        [Column("B", 4, 5, 0, StringComparingMode.Equals, -1)]
        public string CondensateBoosterPumpB_Status { get; set; }
    }
}

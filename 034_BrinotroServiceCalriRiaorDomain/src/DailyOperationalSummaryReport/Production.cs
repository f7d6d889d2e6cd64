/*
 * Production section made of crude, gas and condensate parts, each a separate class with its own
 * labelled fields and each created empty on construction.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class Production
    {
        public ProductionCrude Crude { get; set; } = new ProductionCrude();

        public ProductionGas Gas { get; set; } = new ProductionGas();

        public ProductionCondensate Condensate { get; set; } = new ProductionCondensate();
    }
}

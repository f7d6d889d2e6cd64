// Respondent weights from a demographic variable, which no part holds, written from its caller
// ScenarioViewModel.SimulateScenario (the weight option the user checked names the variable).
using System;
using System.Globalization;
using BRASATEC.Analysis.Simulation;
using BRASATEC.Data;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    class RespondentWeightingProvider : IRespondentWeightingProvider
    {
        private readonly IDemographicProvider demographics;
        private readonly string variable;

        public RespondentWeightingProvider(IDemographicProvider demographics, string variable)
        {
            this.demographics = demographics;
            this.variable = variable;
        }

        public double GetWeight(string id)
        {
            string text;
            double weight;
            var values = demographics.GetRespondent(id);
            if (values == null || !values.TryGetValue(variable, out text) || !double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out weight))
                throw new Exception(string.Format("Respondent '{0}' has no numeric weight in '{1}'.", id, variable));
            return weight;
        }
    }
}

// Free-form settings (for example which expanders are open), which no part holds, written from its
// callers in AttributeInfoViewModel and ConditionalPricingViewModel: kept in the application
// settings' AdditionalSettings, which are saved with them.
namespace BRASATEC.Windows.Simulation.Conjoint
{
    static class ApplicationSettingsHelper
    {
        public static string Get(string key, string defaultvalue)
        {
            string value;
            return SimulatorApp.AppSettings != null && SimulatorApp.AppSettings.AdditionalSettings.TryGetValue(key, out value) ? value : defaultvalue;
        }

        public static void AddOrUpdate(string key, string value)
        {
            if (SimulatorApp.AppSettings != null) SimulatorApp.AppSettings.AdditionalSettings[key] = value;
        }
    }
}

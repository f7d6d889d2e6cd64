/*
 * Holds the culture setting, which is "en-MY" unless a value is assigned.
 */
namespace Brinotro.Service.CalriRiaor.Configurations
{
    public class CultureConfigurations
    {
        public string DefaultCulture { get; set; } = "en-MY";
    }
}

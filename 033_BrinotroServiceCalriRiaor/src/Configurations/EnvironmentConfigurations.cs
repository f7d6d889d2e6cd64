/*
 * Holds a single flag, IsAddEnvironmentPostFix, which is false unless set otherwise.
 */
namespace Brinotro.Service.CalriRiaor.Configurations
{
    public class EnvironmentConfigurations
    {
        public bool IsAddEnvironmentPostFix { get; set; }
    }
}

/*
 * Each data source has a distinct power-of-two value: 1, 2, 4, 8.
 */
namespace MellaRio
{
    public enum DataSourceType
    {
        Worksheet = 1,
        ExternalData = 2,
        Consolidation = 4,
        ScenarioPivotTable = 8
    }
}

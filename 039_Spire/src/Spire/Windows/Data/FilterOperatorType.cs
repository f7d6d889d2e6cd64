/*
 * Filter match operators Equals, StartsWith and Contains; Equals is zero.
 */
namespace Spire.Windows.Data
{
    public enum FilterOperatorType
    {
        Equals,
        StartsWith, 
        Contains
    }
}

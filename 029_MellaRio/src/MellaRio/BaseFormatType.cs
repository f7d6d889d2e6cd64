/*
 * Two base shapes with implicit values: Rectangle 0 and Circle 1.
 */
namespace MellaRio
{
    public enum BaseFormatType
    {
        Rectangle,
        Circle
    }
}

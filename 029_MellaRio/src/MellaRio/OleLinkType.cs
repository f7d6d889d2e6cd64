/*
 * Object link modes: Embed at 0, the default, and Link at 1.
 */
namespace MellaRio
{
    public enum OleLinkType
    {
        Embed,
        Link
    }
}

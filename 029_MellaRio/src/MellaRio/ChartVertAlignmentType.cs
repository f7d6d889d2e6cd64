/*
 * Vertical alignments start at 1, running from Top 1 to Justify 4.
 */
namespace MellaRio
{
    public enum ChartVertAlignmentType
    {
        Top = 0x01,
        Center,
        Bottom,
        Justify
    }
}

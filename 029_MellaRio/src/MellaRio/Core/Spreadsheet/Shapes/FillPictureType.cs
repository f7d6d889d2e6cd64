/*
 * How a picture fills an area: Stretch, Stack or StackAndScale, numbered 0 to 2.
 */
namespace MellaRio.Core.Spreadsheet.Shapes
{
    public enum FillPictureType
    {
        Stretch,
        Stack,
        StackAndScale,
    }
}

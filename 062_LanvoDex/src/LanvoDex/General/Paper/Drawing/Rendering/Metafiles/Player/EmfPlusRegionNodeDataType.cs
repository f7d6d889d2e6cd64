/*
 * EMF+ region node types. Values 1–5 combine two child nodes, while values with 0x10000000 set are
 * leaves: rectangle, path, empty or infinite.
 */
namespace LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player
{
    internal enum EmfPlusRegionNodeDataType : int
    {
        And = 0x00000001,
        Or = 0x00000002,
        Xor = 0x00000003,
        Exclude = 0x00000004,
        Complement = 0x00000005,
        Rect = 0x10000000,
        Path = 0x10000001,
        Empty = 0x10000002,
        Infinite = 0x10000003
    }
}

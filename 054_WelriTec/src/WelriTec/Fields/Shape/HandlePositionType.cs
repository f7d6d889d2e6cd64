// Written from its callers: the kind of a shape adjust-handle position, which HandlePosition (WelriTec.5.cs) and
// ShapeGeometry.5 name; declared nowhere, nor under another name (DimensionValue's DimensionKind is the same kind under other member
// names, declared nowhere too). Codes map through HandlePosition (0/1/2 fixed, 3..132 formula, else adjust from 256), not through the
// values, so the values are fresh.
namespace WelriTec.Fields.Shape
{
    internal enum HandlePositionType
    {
        Unknown = 0,
        LeftTop = 1,
        RightBottom = 2,
        Center = 3,
        Formula = 4,
        Adjust = 5
    }
}

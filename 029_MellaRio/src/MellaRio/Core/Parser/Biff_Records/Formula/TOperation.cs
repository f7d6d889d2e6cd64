// Kind of a formula operation token (unary operator, binary operator, function), as the token classes report it.
namespace MellaRio.Core.Parser.Biff_Records.Formula
{
    internal enum TOperation
    {
        TYPE_UNARY,
        TYPE_BINARY,
        TYPE_FUNCTION
    }
}

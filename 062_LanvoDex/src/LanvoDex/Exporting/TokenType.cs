/*
 * Token kinds numbered 0 to 12. None is the default value and Eof the last member.
 */
namespace LanvoDex.Exporting
{
    internal enum TokenType
    {
        None = 0,
        Comment = 1,
        Integer = 2,
        Real = 3,
        String = 4,
        HexString = 5,
        UnicodeString = 6,
        UnicodeHexString = 7,
        Name = 8,
        Operator = 9,
        BeginArray = 10,
        EndArray = 11,
        Eof = 12,
    }
}

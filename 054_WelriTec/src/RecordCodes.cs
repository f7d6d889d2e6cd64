/*
 * Defines nineteen integer constants whose values run from 1 to 19 in name order. The private
 * constructor prevents instances, so the values are used only as RecordCodes.CodeNN, and because
 * they are const, callers receive copies at compile time.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters.BinaryDoc;

internal class RecordCodes
{
    public const int Code01 = 1;

    public const int Code02 = 2;

    public const int Code03 = 3;

    public const int Code04 = 4;

    public const int Code05 = 5;

    public const int Code06 = 6;

    public const int Code07 = 7;

    public const int Code08 = 8;

    public const int Code09 = 9;

    public const int Code10 = 10;

    public const int Code11 = 11;

    public const int Code12 = 12;

    public const int Code13 = 13;

    public const int Code14 = 14;

    public const int Code15 = 15;

    public const int Code16 = 16;

    public const int Code17 = 17;

    public const int Code18 = 18;

    public const int Code19 = 19;

    private RecordCodes()
    {
    }
}

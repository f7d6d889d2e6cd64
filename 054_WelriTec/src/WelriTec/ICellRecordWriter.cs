/*
 * Pairs a size query with a record write, both keyed by the same StatusCode and FormattingFlags.
 */
namespace WelriTec
{
    internal interface ICellRecordWriter
    {
        int GetSize(StatusCode A_0, FormattingFlags A_1);

        void WriteRecord(StatusCode A_0, int A_1, int A_2, FormattingFlags A_3, object A_4);
    }
}

/*
 * Four section starts numbered 0 to 3, so the default is Continuous.
 */
namespace WelriTec
{
    internal enum SectionStartKind : int
    {
        Continuous = 0,
        NextPage = 1,
        EvenPage = 2,
        OddPage = 3
    }
}

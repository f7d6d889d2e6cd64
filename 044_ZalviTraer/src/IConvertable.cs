/*
 * Single-method contract that TextConverter and WordConverter implement to convert a file given by
 * its full path.
 */
namespace ZalviTraer
{
    public interface IConvertable
    {
        void Convert(string fileFullName);
    }
}

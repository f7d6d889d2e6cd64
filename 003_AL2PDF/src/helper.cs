/*
 * Holds the static MyLog method that Program calls at each run stage.
 */
namespace AL2PDF
{
    public class Helper
    {
        public static void MyLog(string as_what)
        {
        }

    }
}

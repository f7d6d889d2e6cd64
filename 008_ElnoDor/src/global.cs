/*
 * Holds one application-wide string in a static field that starts empty and is readable and
 * writable from anywhere.
 */
namespace ElnoDor
{
    static class Global
    {
        static string _globalVar = "";

        public static string GlobalVar
        {
            set { _globalVar = value; }
            get { return _globalVar; }
        }
    }
}

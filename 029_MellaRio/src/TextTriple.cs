/*
 * Holds three related string values in plain fields, with no checks or behavior.
 */
using System.Data.Odbc;
using System.Web;
using MellaRio;
using System.Windows;
using System.Windows.Forms;
using System.Data.SqlClient;
internal class TextTriple
{
    internal string FirstValue;
    internal string SecondValue;
    internal string ThirdValue;
}

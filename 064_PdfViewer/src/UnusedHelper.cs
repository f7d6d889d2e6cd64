/*
 * Declares an empty class with only a do-nothing parameterless constructor.
 */
using System.Windows.Forms;
using System.Resources;
using System.IO.Compression;

internal class UnusedHelper
{
    public UnusedHelper()
    {
    }
}

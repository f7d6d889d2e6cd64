/*
 * Declares part of a class holding a static self-typed field and a per-instance memory stream.
 */
using Spire.License;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

internal partial class Singleton
{
    private static Singleton instance;
    private MemoryStream buffer;
}

/*
 * Supplies one lazily created, shared PrimaryCodeSet whose Orientation reports
 * EncodingMode.Checksumless; the empty public constructor adds no state of its own, so all other
 * behaviour comes from the base class.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Resources;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

internal class ChecksumlessSymbology : PrimaryCodeSet
{
	private static ChecksumlessSymbology instance;

	internal static ChecksumlessSymbology Instance() {
        
        if (instance == null) instance = new ChecksumlessSymbology();
        
        return instance;
    }

    public ChecksumlessSymbology()
    {
    }

	[SpecialName]
	internal override EncodingMode Orientation()
	{
		return EncodingMode.Checksumless;
	}

}

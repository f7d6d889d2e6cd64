/*
 * Subclasses PieceTable to hand back its Host as an ISourceItem.
 */
using System.Runtime.CompilerServices;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security;
using System.Net.Security;
using System.Drawing.Imaging;

internal class FallbackSourceView : PieceTable
{
	public ISourceItem Source()
	{
        // Casting throws InvalidCastException when Host does not implement ISourceItem.
        return (ISourceItem) this.Host;
	}

}

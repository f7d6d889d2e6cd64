/*
 * Thin subclass of FontData that adds no members and passes its byte data, and optionally an
 * Encoding, straight to the base constructors.
 */
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

internal class ByteString : FontData {
  public ByteString ( byte[] data ) : base ( data )
    {
    }
  
  public ByteString ( byte[] data, Encoding encoding ) : base ( data, encoding ) {}
}

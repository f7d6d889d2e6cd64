/*
 * Answers length questions about a wrapped ByteBuffer, calling its Length on each query so results
 * follow the buffer's current size.
 */
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

internal class BufferCheck {
  public BufferCheck ( ByteBuffer buffer ) {
    this.buffer = buffer;
  }
  
  /// <summary>
  /// Same result as HasAtLeast(1).
  /// </summary>
  public bool HasData () {
    return buffer.Length () > 0;
  }
  
  public bool HasAtLeastTwo () {
    return
      HasAtLeast ( 2 );
  }
  
  public bool HasAtLeast ( int count ) {
    return buffer.Length () >= count;
  }
  
  private ByteBuffer buffer;
}

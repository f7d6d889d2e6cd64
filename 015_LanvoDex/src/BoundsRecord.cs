/*
 * Immutable record pairing a uint id with four ushort edges (left, top, right and bottom), set
 * once in the constructor and exposed only through getters.
 */
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;

internal class BoundsRecord {
  /// <summary>
  /// No check orders the edges, so left may exceed right or top may exceed bottom.
  /// </summary>
  public BoundsRecord ( uint id, ushort left, ushort top, ushort right, ushort bottom ) {
    this.id = id;
    this.left = left;
    this.top = top;
    this.right = right;
    this.bottom = bottom;
  }
  
  public uint Id {
    get { return id; }
  }
  
  public ushort Left {
    get { return left; }
  }
  
  public ushort Top {
    get { return top; }
  }
  
  public ushort Right {
    get { return right; }
  }
  
  public ushort Bottom {
    get { return bottom; }
  }
  
  private uint id;
  private ushort left;
  private ushort top;
  private ushort right;
  private ushort bottom;
}

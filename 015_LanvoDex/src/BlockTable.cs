/*
 * Reads and writes a fixed-size binary block holding long links, then short pages, zero padding,
 * and a short Version at offset 511 from the block start. Version sets the counts: Version+1 links
 * and Version pages.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;

internal class BlockTable : BinaryRecord {
  internal ArrayList Pages {
    get { return pages; }
  }
  
  internal ArrayList Links {
    get { return links; }
  }
  
  internal short Version {
    get { return version; }
    set { version = value; }
  }
  
  /// <summary>
  /// Version sits at the end of the block but sets both loop counts, so it is read first and the
  /// stream is moved back before the lists are read.
  /// </summary>
  protected override void Read ( BinaryReader reader ) {
    reader.BaseStream.Position += 511;
    Version = BinaryHelper.ReadShort ( reader );
    reader.BaseStream.Position -= 512;
    
    for ( short linkIndex = 0; linkIndex <= Version; linkIndex++ )
    {
      Links.Add ( BinaryHelper.ReadLong ( reader ) );
    }
    
    for ( short pageIndex = 0; pageIndex < Version; pageIndex++ )
    {
      Pages.Add ( BinaryHelper.ReadShort ( reader ) );
    }
  }
  
  protected override void Write ( BinaryWriter writer ) {
    int key = 11;
    
    // Both checks keep the layout Read expects: one more link than pages, and exactly Version
    // pages.
    if ( Links.Count - 1 != Pages.Count )
    {
      throw new Exception ( LanvoDex.Actions.PdfNamedAction.GetString ( "", key ) );
    }
    
    if ( Pages.Count != Version )
    {
      throw new Exception ( LanvoDex.Actions.PdfNamedAction.GetString ( "", key ) );
    }
    
    long start = writer.BaseStream.Position;
    
    foreach ( long link in Links )
    {
      BinaryHelper.Write ( writer, link );
    }
    
    foreach ( short page in Pages )
    {
      BinaryHelper.Write ( writer, page );
    }
    
    short length = ( short )( writer.BaseStream.Position - start );
    
    // The entries must end before offset 511; for example, 100 bytes of entries get 411 zero
    // bytes, so Version lands at offset 511.
    if ( length >= 511 )
    {
      throw new Exception ( LanvoDex.Actions.PdfNamedAction.GetString ( "", key ) );
    }
    
    writer.Write ( new byte[ 511 - length ] );
    BinaryHelper.Write ( writer, Version );
  }
  
  private readonly ArrayList pages = new ArrayList ();
  private readonly ArrayList links = new ArrayList ();
  private short version;
}

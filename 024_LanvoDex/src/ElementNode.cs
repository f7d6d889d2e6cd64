internal partial class ElementNode : NodeBase , INode
{
  public StyleSet Style
  {
    get
    {
      return style ;
    }
    set
    {
      style = value ;
    }
  }

  public LayoutInfo Layout
  {
    get
    {
      return layout ;
    }
    set
    {
      layout = value ;
    }
  }

  public NodeLink Sibling
  {
    get
    {
      return sibling ;
    }
    set
    {
      sibling = value ;
    }
  }

  public BrushContext Owner
  {
    get
    {
      return owner ;
    }
    set
    {
      owner = value ;
    }
  }

  public override void Accept ( NodeVisitor2 visitor )
  {
    if ( Layout == null )
    {
      visitor.__n9400f1b21cb527d7fa3d3eab( this ) ;
      base.iku( visitor ) ;
      visitor.__nf5ca38f748a1d6eaf726b8a4( this ) ;
      return ;
    }

    if ( Layout.adfh( visitor.hwx ) )
    {
      visitor.__n9400f1b21cb527d7fa3d3eab( this ) ;
      base.iku( visitor ) ;
      visitor.__nf5ca38f748a1d6eaf726b8a4( this ) ;
      if ( NodeLink.akus( Sibling, ( NodeLink ) null ) )
      {
        Sibling = null ;
      }
      return ;
    }

    if ( !Layout.adfj( visitor.hwx ) )
    {
      if ( NodeLink.akus( Sibling, ( NodeLink ) null ) )
      {
        Sibling = null ;
      }
      return ;
    }

    // adff of 0 marks a layout not yet set up, so this block runs once; after it adff and adfg are
    // both at least 1.
    if ( Layout.adff == 0 )
    {
      int count = Layout.adfi( visitor.hwx ) ;
      if ( count <= 1 )
      {
        Layout.adff = 1 ;
        Layout.adfg = 1 ;
      }
      else
      {
        Layout.adff = count ;
        Layout.adfg = 1 ;
        // Only nodes with a count above 1 are added to the visitor's hww list, e.g. count 3 gives
        // adff 3, adfg 1.
        visitor.hww.Add( ( object ) this ) ;
      }
    }

    visitor.__n9400f1b21cb527d7fa3d3eab( this ) ;
    base.iku( visitor ) ;
    visitor.__nf5ca38f748a1d6eaf726b8a4( this ) ;

    // While adff exceeds adfg the Sibling is kept, so a later pass can still use it.
    if ( Layout.adff > Layout.adfg )
    {
      return ;
    }

    if ( NodeLink.akus( Sibling, ( NodeLink ) null ) )
    {
      Sibling = null ;
    }
  }

  public void InsertRange ( int index, ChartShape [] shapes )
  {
    for ( int i = 0 ; i < shapes.Length ; i++ )
    {
      // index advances per shape, so the shapes keep their array order; an empty array inserts
      // nothing.
      iku( index++, shapes[i] ) ;
    }
  }

  public ElementNode ShallowCopy ( )
  {
    // MemberwiseClone copies field references, so Style, Layout, Sibling and Owner are shared with
    // the original.
    return ( ElementNode ) MemberwiseClone() ;
  }

  public override ChartShape Clone ( )
  {
    // The base clone carries over the same Sibling and Owner references; the steps below replace
    // them on the copy.
    ElementNode copy = ( ElementNode ) base.Clone() ;
    if ( NodeLink.akus( Sibling, ( NodeLink ) null ) )
    {
      copy.Sibling = Sibling.akvc() ;
    }
    if ( Owner != null )
    {
      copy.Owner = ( BrushContext ) Owner.Clone() ;
    }
    return copy ;
  }

  public ElementNode ( )
  {
  }
}

/*
 * Represents a clip-path SVG element that carries a GraphicsPath and a clip rule for rendering
 * code to read through overridden properties. Both constructors create an empty GraphicsPath and
 * run init. init rebuilds the inherited name lists (element, gradient, path, text, style and
 * inheritable properties) from strings returned by PdfNamedAction.GetString, and adds two
 * presentation attributes with value 0. The second constructor also sets Id, Parent and Attributes
 * before init runs.
 */
using System.Collections;
using System.Drawing.Drawing2D;
using System.IO.IsolatedStorage;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Markup;

internal class SvgClipPathElement : SvgElement {
  /// <summary>
  /// Runs init before creating clipPath. init does not touch clipPath, so this order and the
  /// reverse order in the other constructor give the same state.
  /// </summary>
  public SvgClipPathElement ()
    {
      init ();
      clipPath = new GraphicsPath ();
    }
  
  /// <summary>
  /// Stores the given id, parent and attribute table on the inherited properties, then builds the
  /// path and name lists as the default constructor does.
  /// </summary>
  public SvgClipPathElement ( string id,Hashtable attributes,SvgElement parent ) : base () {
    Id = id;
    Parent = parent;
    Attributes = attributes;
    clipPath = new GraphicsPath ();
    init ();
  }
  
  /// <summary>
  /// Assigns a fresh ArrayList to each list, dropping whatever it held before.
  /// presentationAttributes is only added to, not recreated, so it must already exist when init
  /// runs.
  /// </summary>
  private void init () {
    // Every name below is fetched with this same key, so the entries differ only by the first
    // argument passed to GetString.
    int key = 1;
    // Five names, kept in the ArrayList in the same order as in the array.
    elementProperties = new ArrayList ( new string[] {
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key )
      } );
    // Three names, built the same way as the list above.
    gradientElementProperties = new ArrayList ( new string[] {
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key )
      } );
    pathProperties = new ArrayList ( new string[] {
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key )
      } );
    textAttributes = new ArrayList ( new string[] {
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key )
      } );
    // Ten names, the largest list apart from inheritableProperties.
    styleProperties = new ArrayList ( new string[] {
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key )
      } );
    // Sixty names; all but the third and sixth pass an empty string as the first argument to
    // GetString.
    inheritableProperties = new ArrayList ( new string[] {
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "D266D3DDD3DEC6D1CC", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "808485", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),
      LanvoDex.Actions.PdfNamedAction.GetString ( "", key )
      } );
    // Adds two entries, each with value 0, to the inherited presentationAttributes collection
    // rather than replacing it.
    presentationAttributes.Add ( LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),0 );
    presentationAttributes.Add ( LanvoDex.Actions.PdfNamedAction.GetString ( "", key ),0 );
  }
  
  /// <summary>
  /// Overrides the base clip rule with this element's clipRule field.
  /// </summary>
  public override LanvoDex.General.Paper.Svg.Rendering.SvgClipRule ClipRule {
    get { return clipRule; }
  }
  
  /// <summary>
  /// Returns the same GraphicsPath instance each time, so figures a caller adds to it change the
  /// clip path this element reports.
  /// </summary>
  public override GraphicsPath ClipPath {
    get { return clipPath; }
  }
  
  private LanvoDex.General.Paper.Svg.Rendering.SvgClipRule clipRule;
  private GraphicsPath clipPath;
}

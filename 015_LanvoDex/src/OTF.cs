#if LANVODEX_015_UNNAMED_COPIES
internal class TextTokenNode : MeasuredItem {
public TextTokenNode (LayoutParent owner, string pre, 
LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextTokenType type) 
: base (owner, pre, type)  
{
}
protected override string Text () 
{
return text;
}
protected override void Prepare () 
{
uao = uat ().__n4b227777d4dd1fc61c6f884f ().__n5feceb66ffc86f38d952786c(this);
}
}
#endif
#if LANVODEX_015_UNNAMED_COPIES // RectangleBox (a bounds box on IDrawable, held nowhere, whose Accept(ElementVisitor2) does nothing): named by no compiled file; it is the only namer of 024 ElementVisitor2.cs, out
internal class RectangleBox : IDrawable {
internal System.Drawing.RectangleF bounds;
internal int state;
internal RectangleBox ( float x, float y, float width, float height)
{
state = -1;
bounds.X = x;
bounds.Y = y;
bounds.Width = width;
bounds.Height = height;
}
internal RectangleBox (System.Drawing.RectangleF rect)
{
state = -1;
bounds = rect;
}
public bool Contains (RectangleBox irc)
{
if (bounds . X >= irc . bounds . X)
{
if (bounds . Y >= irc . bounds . Y)
{
if (bounds . Right <= irc . bounds . Right)
{
if (bounds . Bottom <= irc . bounds . Bottom)
{
return true;
}
}
}
}
return false;
}
public int CountFitting (RectangleBox dest)
{
System.Drawing.RectangleF rc1 = dest . bounds ;
System.Drawing.RectangleF rc2 = new System.Drawing.RectangleF ();
int num = 0;
for ( int widthtest = 0 ; widthtest < ( bounds . Width / rc1 . Width + 2.0f ) ; widthtest++ ) 
{
for ( int yStart = 0 ; yStart < ( bounds . Height / rc1 . Height + 2.0f ) ; yStart++ ) 
{
rc2 . X = rc1 . X + rc1 . Width * widthtest ;
rc2 . Y = rc1 . Y + rc1 . Height * yStart ;
rc2 . Width = rc1 . Width ;
rc2 . Height = rc1 . Height ;

if ( ranIntersect ( rc2 , bounds ))
num ++ ;

if ( rc2 . Left > bounds . Right && rc2 . Top > bounds . Bottom )
return num ;
}
}
return 1 ;
}
static private bool ranIntersect (System.Drawing.RectangleF source, System.Drawing.RectangleF with)
{
System.Drawing.RectangleF rcSour=new System.Drawing.RectangleF(source.Location, source.Size);
rcSour.Intersect(with);
System.Drawing.SizeF sizeTest=rcSour.Size;
if(sizeTest.Height<=1)
return false;
System.Drawing.SizeF sizeTest2=rcSour.Size;
if(sizeTest2.Width<=1)
return false;
return true;
}
public bool Intersects (RectangleBox rect)
{
System.Drawing.RectangleF rcSour=new System.Drawing.RectangleF(rect.bounds.Location, rect.bounds.Size);
rcSour.Intersect(bounds);
System.Drawing.SizeF sizeTest=rcSour.Size;
if(sizeTest.Height<=1)
return false;
System.Drawing.SizeF sizeTest2=rcSour.Size;
if(sizeTest2.Width<=1)
return false;
return true;
}
public override void Accept (ElementVisitor2 op)
{
return ;
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP
internal class ObjectIndexTable : ObjectTableBase {
private PropertyStore[] segmentHeaders;
private ByteBlock headerBlock;
private IndexBuffer[] segmentLists;
private PropertyStore[] segmentTables;
public ObjectIndexTable (
OffsetReader desstore, DataBlock p, IndexBuffer desSeg, 
PropertyStore desTable, IndexBuffer deslists, 
IndexBuffer deslsitattributs, IndexBuffer desTableAttri, ByteBlock2 desheatIndex)
:base (p, desSeg, desTable, deslists, deslsitattributs,
desTableAttri, desheatIndex)
{
if (desTable . Length () != 0 && desTable . Offset () != 0)
{
desstore . SeekTo (desTable . Length ());
headerBlock = ByteBlock . Read (desstore, desTableAttri . Count);

desstore . SeekTo (desTable . Offset ());
IndexBuffer icrr = desstore . CreateSubReader ();

segmentHeaders = new PropertyStore [icrr . Count];
segmentTables = new PropertyStore [icrr . Count];
segmentLists = new IndexBuffer [icrr . Count];
int i;
PropertyStore thead, table;
for (    i = 0 ; i < icrr . Count; i ++  ) 
{
thead = PropertySerializer . wef (icrr . GetItem ( i ));
segmentHeaders [ i ] = thead;
if (thead.SizeDefault() == 0)
throw new System.InvalidOperationException ("Pdf.Actions.PdfNamedAction.");
desstore . SeekTo (thead . SizeDefault ());

table = PropertySerializer . wef (desstore . ReadBytes(thead . Size ()));
segmentTables [ i ] = table;
if (table.Spacing () == 0)
{
segmentLists [ i ] = null;
continue;
}
desstore . SeekTo (thead . SizeDefault () + table . Spacing ());

segmentLists [ i ] = desstore . CreateSubReader ();
}
}
else
throw new System.InvalidOperationException ("Pdf.Actions.PdfNamedAction.");
}
public override void __n5feceb66ffc86f38d952786c (OutputWriter desstore)
{
RefashionSegment ();
LayoutSegments ();
ExpurgationSegment (desstore);
}
private void RefashionSegment ()
{
puv.ClearWeight();
puv.ClearSize();
if (pur == null)
puv.ClearStyle();
int i;
for (   i = 0 ; i < segmentHeaders . Length ; i ++  ) 
{
segmentHeaders [ i ]. ClearStyle ();
segmentHeaders [ i ]. ClearWeight ();
if ( segmentLists [ i ] == null )
segmentTables [ i ]. ClearSpacing ();
}
}
private void LayoutSegments ()
{
var top = this.puv.GetLength();
var topSize = IndexBuffer.GetEncodedSize(1, top);
var heartSize = put.Length() + pux.Size() 
+ topSize + puu.Size() + pus.Size();

var startHeatHeight = 0;

if (pur != null) 
{
puv.Style(heartSize);
startHeatHeight = pur.Length();
}

puv.Length(heartSize + startHeatHeight);
this.puv.Slant(this.puv.Length() 
+ headerBlock.Length);
puv.Offset(puv.Slant() + puw.Size());

var segmentsLength = 0;
for (    var index = 0 ; index < segmentHeaders . Length ; index ++  ) 
{
segmentsLength += segmentHeaders [ index ]. GetLength ();
}

var segHeight = IndexBuffer.GetEncodedSize(segmentHeaders.Length, segmentsLength);
var starHeatHeight = puv.Offset() + segHeight;

for (    var count = 0 ; count < segmentHeaders . Length ; count ++  ) 
{
segmentHeaders [ count ]. SizeDefault ( starHeatHeight );
var height = segmentTables [ count ]. GetLength ();
segmentHeaders [ count ]. Size ( height );
var listHeight = 0;
if ( segmentLists [ count ] != null )
{
segmentTables [ count ]. Spacing ( height );
listHeight = segmentLists [ count ]. Size;
}
starHeatHeight = starHeatHeight + height + listHeight;
 }
}
private void ExpurgationSegment (OutputWriter desstore)
{
var writer = new DataWriter(desstore);
put.WriteTo(writer);
pux.Write(writer);
puz(writer);
puu.Write(writer);
pus.Write(writer);
if (pur !=null)
pur.Write(writer);

headerBlock.Write(writer);
puw.Write(writer);

WriteSegmentIndex(writer);
var inh = default(int);
for (  inh = 0 ; inh < segmentTables . Length ; inh ++  ) 
   {
segmentTables [ inh ]. WriteTo ( desstore );
if ( segmentLists [ inh ] != null )
  { segmentLists [ inh ]. Write ( writer ); }
}
}
private void WriteSegmentIndex (DataWriter desstore)
{
System.Collections.ArrayList list=new System.Collections.ArrayList();
int index=0;
while(index<segmentHeaders.Length)
{
list.Add(segmentHeaders[index].Serialize());
index++;
}
IndexBuffer m_bHeap=new IndexBuffer(list);
m_bHeap.Write(desstore);
}
}
#endif
// TextNode: the DOM text node in the old (property/Kind) naming; the DOM document names the Get*-naming 015 TextNode.cs (: MutableText),
// and this copy stands on a text base (TextElement over DocumentNode) held by no compiled file; unreached (the DOM reaches the front only
// through 015 Segment.cs, a stream segment nothing constructs).
#if LANVODEX_015_OTF_TEXTNODE_COPY
internal class TextNode : TextElement  {
internal TextNode (string t)
          : this(t, null)
{
}
protected internal TextNode (string t, DocumentNode nDoc)
          : base(t, nDoc)
{
}
public TextNode SplitAt (int rO)
{
int count = Length() - rO;
string rest = Substring(rO, count);
__nb1556dea32e9d0cdbfed038f(rO, count);
TextNode node = OwnerDocument().CreateTextNode(rest);
ParentNode().InsertChildBefore(node, this);
return node;
}
public bool IsBlank()
{
string text = GetText();
for (  int i = 0 ; i < text.Length; ++i  ) 
    {     
            if (char.IsWhiteSpace(text[i]))  
                continue;
            return false;                
    }
return true;
}
public string TextContent2()
{
      return TextContent();
}
public TextNode AppendChild (string strData)
{
ClearChildren();
DomNode parent = ParentNode();
DomNode next = NextSibling();
ParentNode().RemoveChild(this);
if (string.IsNullOrEmpty(strData))
return null;
TextNode node = parent.OwnerDocument.CreateTextNode(strData);
if (next == null)
parent.AppendChild(node);
else
parent.InsertChildBefore(node, next);
return node;
}
public override string NodeName () { return OwnerDocument().afma; }
public override LanvoDex.General.Paper.Dom.NodeType Kind () { return LanvoDex.General.Paper.Dom.NodeType.Text; }
public override DomNode CloneNode (bool bVal) { return OwnerDocument().CreateTextNode(GetText()); }
public override string NodeValue () { return GetText(); }
public override string TextContent () { return NodeValue(); }
public override void TextContent (string value) { AppendChild(value); }
public override string GetRawText () {
   return __nb1556dea32e9d0cdbfed038f();
 }
public override string ToString3 ()
{
return base.ToString3();
}
}
#endif

// IdentifierLookup: a copy of the name lookup of the ValueExpression family (015 NameMatchEvaluator.cs, built); no compiled file names it.
#if LANVODEX_015_OTF_IDENTIFIERLOOKUP_COPY
internal class IdentifierLookup : Expression {
private string name;
public IdentifierLookup (string propName) { name = propName.ToUpper(); }
protected internal override double Evaluate2 (ItemCollection5 lstStyles)
{
foreach (NamedNumber item in lstStyles.Items)
{
if (item.Name.Equals(name))
return item.Value;
}
return double.NaN;
}
public override string Key () {
return name;
}
}
#endif
#if LANVODEX_HTML_DOM_GROUP // SumExpression: out with the HTML DOM group (named by nothing the public front reaches)
internal class SumExpression : BinaryExpression {

public SumExpression (ValueExpression left, ValueExpression right) : base(left, right) {
   
}
protected internal override double Evaluate (ItemCollection5 lstStyles) {
    return Left ().Evaluate (lstStyles) + Right().Evaluate(lstStyles);
}
public override string ToString () {
   
    return Left() + " - " + Right();
}
}
#endif
#if LANVODEX_CSS_WORD_GROUP // ColumnNameFormatter: the alphabetic CSS counter formatter of 015 CounterFormatter.cs (AlphabetSource naming), out with the counter-style model and the CSS engine group
internal class ColumnNameFormatter : CounterFormatter  {
public ColumnNameFormatter (AlphabetSource isr) : base(isr){   }
public override string FormatNumber (int u)  
{   
if ( u <= 0 )
return this.CounterStyle.wja().FormatValue(u);
System.Text.StringBuilder iStr = new System.Text.StringBuilder (); 
int iIndex = this.CounterStyle.wiy().Count ;  
do 
{  
u--;                              
       
          int mBase = u % iIndex;                           
    
   iStr.Insert(0, this.CounterStyle.wiy()[mBase]);            
   u = u / iIndex;

} while (u > 0);

return iStr.ToString(); 
}
}
#endif
#if LANVODEX_015_OTF_TABLELAYOUTPROPERTY_COPY
internal class TableLayoutProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.TableLayout> {

internal TableLayoutProperty(CssToken explore, System.Collections.Generic.IList<CssToken> buy) 
  : base(LanvoDex.General.Paper.Css.Model.PropertyType.TableLayout, explore, buy)  {   }
    
internal TableLayoutProperty(LanvoDex.General.Paper.Css.Model.TableLayout data) 
  : base(LanvoDex.General.Paper.Css.Model.PropertyType.TableLayout, data) { }
    
private TableLayoutProperty()   { }

protected override PropertyBase<StructValueNode<LanvoDex.General.Paper.Css.Model.TableLayout>> CreateInstance() 
{   return new TableLayoutProperty(); }

public static TableLayoutProperty AutoLayout() 
{
return new TableLayoutProperty(LanvoDex.General.Paper.Css.Model.TableLayout.Auto); 
}
     }
#endif
#if LANVODEX_015_OTF_SPEAKNUMERALPROPERTY_COPY
internal class SpeakNumeralProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.SpeakNumeral>
	{
		
        internal SpeakNumeralProperty(CssToken explore, System.Collections.Generic.IList<CssToken> buy) 
		    : base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakNumeral, explore, buy)        {    }
        
		internal SpeakNumeralProperty(LanvoDex.General.Paper.Css.Model.SpeakNumeral data) :
		    base(LanvoDex.General.Paper.Css.Model.PropertyType.SpeakNumeral, data)        {    }
        
		private SpeakNumeralProperty()        {    }

        protected override PropertyBase<StructValueNode<LanvoDex.General.Paper.Css.Model.SpeakNumeral>> CreateEmpty () { return new SpeakNumeralProperty();  }

        public static SpeakNumeralProperty Continuous() {
return new SpeakNumeralProperty(LanvoDex.General.Paper.Css.Model.SpeakNumeral.Continuous); }
	}
#endif
#if LANVODEX_015_OTF_RUBYSPANPROPERTY_COPY
internal class RubySpanProperty : PropertyBase<RubySpanValue> {

internal RubySpanProperty(CssToken explore, System.Collections.Generic.IList<CssToken> buy) 
: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubySpan, explore, buy)        {    }
        
internal RubySpanProperty(RubySpanValue data)
: base(LanvoDex.General.Paper.Css.Model.PropertyType.RubySpan, data)        {    }
        
private RubySpanProperty()        {    }

internal override RubySpanValue Parse (System.Collections.Generic.IList<CssToken> source)
        {
var iVal = new ValueReader(ilh(), source) ;
                        iVal .Validate();
            return new RubySpanValue(iVal .FirstValue);}
        protected override PropertyBase<RubySpanValue> CreateEmpty () {
return new RubySpanProperty();}

public static RubySpanProperty Initial() {
return new RubySpanProperty(RubySpanValue.aais()); }
	}
#endif
#if LANVODEX_015_OTF_ROTATIONPOINT_COPY
// Out: the compiled RotationPointProperty is 015 RotationPointProperty.cs (CssPropertyValue<BoxEdgeValue>: ElementStyle.RotationPoint, CreateDefault); this copy is on PropertyBase<MarginShorthand>, held nowhere.
internal class RotationPointProperty : PropertyBase<MarginShorthand>
    {
        internal RotationPointProperty(CssToken explore, System.Collections.Generic.IList<CssToken> buy) 
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, explore, buy)        {     }
       
        private RotationPointProperty()        {      }
        
        internal RotationPointProperty(MarginShorthand data) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RotationPoint, data)        {        }

        internal override MarginShorthand Parse (System.Collections.Generic.IList<CssToken> source)
        {
            return new MarginShorthand (source);
        }
        
        protected override PropertyBase<MarginShorthand> CreateEmpty () {
            return new RotationPointProperty();
        }

        public static RotationPointProperty DefaultRotation () {
return new RotationPointProperty(MarginShorthand.CreateDefault()) ;}
    }
#endif
#if LANVODEX_015_OTF_RICHNESSPROPERTY_COPY
internal class RichnessProperty : PropertyBase<CssNumberValue> {

internal RichnessProperty(CssToken explore, System.Collections.Generic.IList<CssToken> buy) 
: base(LanvoDex.General.Paper.Css.Model.PropertyType.Richness, explore, buy) {   }
        
internal RichnessProperty(CssNumberValue data) 
: base(LanvoDex.General.Paper.Css.Model.PropertyType.Richness, data) { }
   
private RichnessProperty()        {     }
       
internal override CssNumberValue ParseRichness (System.Collections.Generic.IList<CssToken> source) {
        
            var iVal = new ValueReader(ilh(), source) ;
            CssLength2 multiple ;
 if (!new CssLengthParser(true ).__n5feceb66ffc86f38d952786c (iVal .FirstValue, out multiple ))
  throw new CssUnexpectedTokenException(iVal .FirstValue);
if (
 multiple .Unit () != LanvoDex.General.Paper.Css.Model.CssUnitType.Number)  throw new CssUnexpectedTokenException(iVal .FirstValue);
if ( multiple .NumericValue () < 0f) throw new CssUnexpectedTokenException (iVal .FirstValue);
if(multiple .NumericValue ()>100f) throw new CssUnexpectedTokenException(iVal .FirstValue);
            return new CssNumberValue (iVal .FirstValue, multiple ) ;}

protected override PropertyBase<CssNumberValue> CreateEmpty () {
       return new RichnessProperty();}

public static RichnessProperty DefaultRichness() {
return new RichnessProperty(new CssNumberValue(CssToken.CreateEmpty(), 
new CssLength2(50, LanvoDex.General.Paper.Css.Model.CssUnitType.Number))) ;
    }
    }
#endif

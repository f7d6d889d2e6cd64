/*
 * Turns DML image-effect elements into effect objects. Find maps the element's name to a code
 * through a dictionary that is built once and shared. It then sends the element to the reader for
 * that effect kind, skips some recognized kinds, or reports the name as unknown. Every reader
 * binds its effect to the context's Fill and takes attribute values with fallbacks. The
 * color-change and duotone readers also read child elements and pass color building to the Style
 * factory.
 */
using System.Collections.Generic;
internal class ElementParser: ElementParserBase ,IElementFinder 
{
public ElementParser(ReaderContext context):base(context)
{
}
public IConverterFactory Style
{
get
{
// Created from the reader context on first read; if Style is set to null, a new default factory is
// created on the next read.
if(style==null)style=new DefaultConverterFactory(GetContext());
return style;
}
set
{
style=value;
}
}
/// <summary>
/// Returns null in three cases: the element has no name, the name is not in the table, or its kind
/// is skipped. OnElementStart runs before any of these checks.
/// </summary>
public EffectElement Find(DmlReader element)
{
string name;int code;
int key=12;
OnElementStart(element);
if((name=element.GetName())==null)
{
ReportUnknownElement();
return null;
}
// Built on the first call and stored in the static LookupTables field, so later calls and other
// instances reuse the same table.
if(LookupTables.StringCodeTable63==null)
{
// The capacity of 17 matches the 17 names added, which take codes 0 to 16.
var table=new Dictionary<string,int>(17);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),0);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),1);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),2);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),3);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),4);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),5);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),6);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),7);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),8);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),9);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),10);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),11);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),12);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),13);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),14);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),15);
table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),16);
LookupTables.StringCodeTable63=table;
}
if(!LookupTables.StringCodeTable63.TryGetValue(name,out code))
{
ReportUnknownElement();
return null;
}
// Codes 0 to 4 each produce an effect. Codes 5 to 16 are recognized, so SkipElement moves past the
// element and null is returned without reporting it.
switch(code)
{
case 0:return ReadBiLevel();
case 1:return ReadColorChange();
case 2:return ReadGrayscale();
case 3:return ReadLuminance();
case 4:return ReadDuotone();
case 5:
case 6:
case 7:
case 8:
case 9:
case 10:
case 11:
case 12:
case 13:
case 14:
case 15:
case 16:
SkipElement();
return null;
}
// Reached only for a code outside 0 to 16, which the table as built does not contain.
ReportUnknownElement();
return null;
}
private BiLevelEffectElement ReadBiLevel()
{
BiLevelEffectElement effect=new BiLevelEffectElement(GetContext().Fill);
// When the attribute is absent, 0 is wrapped in the ScaledValue.
effect.EffectParams=new ScaledValue(ElementReader.GetAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("",8),0d));
return effect;
}
private ColorChangeEffectElement ReadColorChange()
{
int key=4;
ColorChangeEffectElement effect=new ColorChangeEffectElement(GetContext().Fill);
// UseAlphaBlend stays true when the attribute is absent.
effect.UseAlphaBlend=ElementReader.GetAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("",key),true);
var parentName=ElementReader.GetName();
// Reads each child of this element. Children matching the two names become the Foreground and
// Background converters; a child with no name or another name is reported as unknown.
while(ElementReader.ReadChild(parentName))
{
string childName=ElementReader.GetName();
if(childName==null)
ReportUnknownElement();
else if(childName==LanvoDex.Actions.PdfNamedAction.DecryptString("",key))
effect.Foreground=Style.CreateConverter(ElementReader);
else if(childName==LanvoDex.Actions.PdfNamedAction.DecryptString("",key))
effect.Background=Style.CreateConverter(ElementReader);
else ReportUnknownElement();
}
return effect;
}
private GrayscaleEffectElement ReadGrayscale()
{
return new GrayscaleEffectElement(GetContext().Fill);
}
private LuminanceEffectElement ReadLuminance()
{
LuminanceEffectElement effect=new LuminanceEffectElement(GetContext().Fill);
// Brightness and contrast each fall back to 0 when their attribute is missing.
effect.Brightness=new ScaledValue(ElementReader.GetAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("",13),0d));
effect.Contrast=new ScaledValue(ElementReader.GetAttribute(LanvoDex.Actions.PdfNamedAction.DecryptString("",13),0d));
return effect;
}
private DuotoneEffectElement ReadDuotone()
{
DuotoneEffectElement effect=new DuotoneEffectElement(GetContext().Fill);
var parentName=ElementReader.GetName();
// Child names are not checked: the first child, if any, becomes PrimaryColor and the second
// becomes SecondaryColor. Missing children leave those colors unset.
if(ElementReader.ReadChild(parentName))
effect.PrimaryColor=Style.CreateReader(ElementReader);
if(ElementReader.ReadChild(parentName))
effect.SecondaryColor=Style.CreateReader(ElementReader);
return effect;
}
private IConverterFactory style;
}

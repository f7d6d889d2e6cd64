/*
 * Holds a label's name and a visibility flag that starts as true.
 */
using System;
internal class LabelOptions
{
public LabelOptions()
{

}
public string Name
{
get{return name;}
set
{
// A null value, or one that matches a fixed value after ToLower, is ignored, and the previous name
// stays.
if(value==null)return;
if(value.ToLower()==LanvoDex.Actions.PdfNamedAction.DecryptString("",1))return;
name=value;
}
}
public bool Visible
{
get{return visible;}
set
{
visible=value;
}
}
private string name;
private bool visible=true;
}

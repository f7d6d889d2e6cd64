/// <summary>
/// Holds three boolean settings, with enabled and visible defaulting to true and locked to false,
/// and exposes each as a getter and setter method pair. Each constructor sets the inherited lum
/// kind, to CellKind4.OptionFlags or to a kind the caller supplies, and the copy constructor then
/// passes the source to luy.
/// </summary>
class OptionFlags : OptionBase
{
bool locked;
bool enabled=true;
bool visible=true;
public OptionFlags()
{
this.lum = CellKind4.OptionFlags;
}
public OptionFlags(CellKind4 kind)
{
this.lum = kind;
}
internal OptionFlags(OptionBase source)
{
this.lum = CellKind4.OptionFlags;
this.luy(source);
}
[System.Runtime.CompilerServices.SpecialName]
public bool Enabled()
{
 return this.enabled;
}
[System.Runtime.CompilerServices.SpecialName]
public void Enabled(bool value)
{
 this.enabled = value;
}
[System.Runtime.CompilerServices.SpecialName]
public bool Visible()
{
 return this.visible;
}
[System.Runtime.CompilerServices.SpecialName]
public void Visible(bool value)
{
 this.visible = value;
}
[System.Runtime.CompilerServices.SpecialName]
public bool Locked()
{
 return this.locked;
}
[System.Runtime.CompilerServices.SpecialName]
public void Locked(bool value)
{
 this.locked = value;
}
}

/// <summary>
/// Base class whose equality and hash code come from the string GetKey returns; objects that are
/// not KeyedObject fall back to reference equality.
/// </summary>
internal abstract class KeyedObject
{
public abstract string GetKey();
public override bool Equals(object obj)
{
KeyedObject other = obj as KeyedObject;
if (other != null)
{
return string.Compare(this.GetKey(), other.GetKey()) == 0;
}
return base.Equals(obj);
}
public override int GetHashCode()
{
return this.GetKey().GetHashCode();
}
protected KeyedObject()
{
}
}

/*
 * Immutable key made of a name, an owning event listener and an exact-match flag, with equality
 * and hashing over all three fields, so separately built keys with equal parts find the same entry
 * in hash-based collections.
 */
using LanvoDex.Actions;
using System;

class CacheKey : IEquatable<CacheKey>
{
  private readonly bool isExact;
  private readonly string name;
  private readonly IEventListener owner;

  /// <summary>
  /// A null name or owner is rejected with ArgumentNullException, so the accessors never return
  /// null.
  /// </summary>
  public CacheKey(string name, IEventListener owner, bool isExact)
  {
    if (name == null)
      throw new ArgumentNullException(PdfNamedAction.b("\tqvvis;Rh\u007buk~t=c{p|N]Xy{K}q~s", 7));
    if (owner == null)
      throw new ArgumentNullException(PdfNamedAction.b("\tqrsw{igglon<E{rxd_Jtz{eYZ", 7));
    this.name = name;
    this.isExact = isExact;
    this.owner = owner;
  }

  public string Name()
  {
    return this.name;
  }

  public IEventListener Owner()
  {
    return this.owner;
  }

  public bool IsExact()
  {
    return this.isExact;
  }

  public override int GetHashCode()
  {
    // Combines the name hash, then the owner hash, then the flag, multiplying by 397 before each
    // XOR so that field order affects the result.
    return (this.name != null ? this.name.GetHashCode() * 397 ^ (this.owner != null ? this.owner.GetHashCode() : 0) : 0) * 397 ^ this.isExact.GetHashCode();
  }

  public static bool IsEqual(CacheKey left, CacheKey right)
  {
    return object.Equals(left, right);
  }

  public static bool IsNotEqual(CacheKey left, CacheKey right)
  {
    return !object.Equals(left, right);
  }

  public bool Equals(CacheKey other)
  {
    if (object.ReferenceEquals(null, other))
      return false;
    if (object.ReferenceEquals(this, other))
      return true;
    return string.Equals(this.name, other.name) && this.isExact.Equals(other.isExact) && object.Equals(this.owner, other.owner);
  }

  public override bool Equals(object obj)
  {
    if (object.ReferenceEquals(null, obj))
      return false;
    if (object.ReferenceEquals(this, obj))
      return true;
    // Requiring the exact runtime type means an instance of a derived type never equals a plain
    // CacheKey, even with equal fields.
    if (obj.GetType() != this.GetType())
      return false;
    return this.Equals((CacheKey) obj);
  }
}

// OwnerMap's Owner setter under the name of its interface AttributeBag (Owner(owner); the getter is its explicit Instance()).
internal partial class OwnerMap
{
    void AttributeBag.Owner(IAttributeOwner owner)
    {
        this.Owner = owner;
    }
}

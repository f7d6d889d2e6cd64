/*
 * Keeps one visible flag under key 15540; after the base check, it admits only OfficeMath
 * containers whose jgi() result is 7, not 24 or 25.
 */
using WelriTec;
using WelriTec.Documents;

internal class OfficeMathTypeFilter : AttributeStore
{
    internal override bool __n5feceb66ffc86f38d952786c(DocumentObject docObj)
    {
        if (base.__n5feceb66ffc86f38d952786c(docObj))
            return true;
        if (docObj.DocumentObjectType != DocumentObjectType.OfficeMath)
            return false;
        return ((ContainerObject)docObj).jgi().__n5feceb66ffc86f38d952786c() == (ColorIndex)7;
    }

    override internal ColorIndex __n5feceb66ffc86f38d952786c()
    {
        return (ColorIndex)23;
    }

    internal bool GetVisible()
    {
        return (bool)dbt(15540);
    }

    internal void SetVisible(bool value)
    {
        // The third argument mirrors the value.
        SetAttr(15540, value, value);
    }
}

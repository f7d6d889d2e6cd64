/*
 * Keeps one hidden flag under key 15550, admitting the same objects as MathRunProperties: anything
 * the base check accepts, else only OfficeMath containers whose jgi() result is 24 or 25.
 */
using WelriTec;
using WelriTec.Documents;

internal class OfficeMathFilter : AttributeStore
{
    internal override bool __n5feceb66ffc86f38d952786c(DocumentObject docObj)
    {
        if (base.__n5feceb66ffc86f38d952786c(docObj))
            return true;
        if (docObj.DocumentObjectType != DocumentObjectType.OfficeMath)
            return false;
        ColorIndex docObjType = ((ContainerObject)docObj).jgi().__n5feceb66ffc86f38d952786c();
        return docObjType == (ColorIndex)24 || docObjType == (ColorIndex)25;
    }

    override internal ColorIndex __n5feceb66ffc86f38d952786c()
    {
        return (ColorIndex)28;
    }

    internal bool GetHidden()
    {
        return (bool)dbt(15550);
    }

    internal void SetHidden(bool value)
    {
        // The third argument is the value itself, so false passes false.
        SetAttr(15550, value, value);
    }
}

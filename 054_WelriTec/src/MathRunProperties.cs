/*
 * Keeps math-run settings in an AttributeStore under fixed integer keys, each with a Get/Set pair:
 * getters cast what dbt returns for the key, and setters write through SetAttr. The acceptance
 * override takes anything the base check accepts, then admits only OfficeMath containers whose
 * jgi() result is 24 or 25.
 */
using WelriTec;
using WelriTec.Documents;

internal class MathRunProperties : AttributeStore
{
    internal const char IntegralSymbol = '\u222b';


    internal override bool __n5feceb66ffc86f38d952786c(DocumentObject docObj)
    {
        if (base.__n5feceb66ffc86f38d952786c(docObj))
            return true;
        // A non-OfficeMath object is rejected here, so the ContainerObject cast below never runs
        // on it.
        if (docObj.DocumentObjectType != DocumentObjectType.OfficeMath)
            return false;
        ColorIndex docObjType = ((ContainerObject)docObj).jgi().__n5feceb66ffc86f38d952786c();
        return docObjType == (ColorIndex)24 || docObjType == (ColorIndex)25;
    }
    internal override ColorIndex __n5feceb66ffc86f38d952786c()
    {
        return (ColorIndex)21;
    }

    internal char GetSymbol()
    {
        // Unboxing needs a stored char; any other type throws InvalidCastException.
        return (char)dbt(15045);
    }

    internal void SetSymbol(char value)
    {
        // The third argument is false only when value is the IntegralSymbol character.
        SetAttr(15045, value, value != '\u222b');
    }

    internal bool GetSpaced()
    {
        return (bool)dbt(15210);
    }

    internal void SetSpaced(bool value)
    {
        // For boolean settings the third argument is the value itself.
        SetAttr(15210, value, value);
    }

    internal Trend GetAlignment()
    {
        return (Trend)dbt(15510);
    }

    internal void SetAlignment(Trend value)
    {
        // The third argument is false only for (Trend)(-1).
        SetAttr(15510, value, value != (Trend)(-1));
    }

    internal bool GetHidesText()
    {
        return (bool)dbt(15520);
    }

    internal void SetHidesText(bool value)
    {
        SetAttr(15520, value, value);
    }

    internal bool GetOverlay()
    {
        return (bool)dbt(15530);
    }

    internal void SetOverlay(bool value)
    {
        SetAttr(15530, value, value);
    }
}

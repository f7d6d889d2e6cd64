internal class PsObjectChecks
{
    public static bool IsReference(ITransformable A_0)
    {
        if (HasNullValue(A_0))
        {
            return true;
        }
        if (IsEmpty(A_0))
        {
            return true;
        }
        if (!(A_0 is PdfPath2))
        {
            return false;
        }
        return IsEmpty(A_0 as PdfPath2);
    }

    public static bool HasNullValue(ITransformable A_0)
    {
        if (TransformMatrix3.ᜀ(A_0.ᜀ(), null))
        {
            return !A_0.ᜀ().ᜈ();
        }
        return false;
    }

    public static bool IsEmpty(ITransformable A_0)
    {
        if (A_0.ᜁ() != null)
        {
            return !(A_0.ᜁ().ᜋ() == 0);
        }
        return false;
    }

    public static bool IsEmpty(PdfPath2 A_0)
    {
        if (A_0.ᜀ() == null)
        {
            return !(A_0.ᜈ() == null);
        }
        return true;
    }
}

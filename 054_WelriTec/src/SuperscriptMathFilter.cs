/// <summary>
/// A math filter that accepts an object when the base filter does, or when it is an OfficeMath
/// element whose fgl() type is SuperscriptPart. It reports Supercript as its own math object type.
/// </summary>
internal class SuperscriptMathFilter : MathFilter {
    internal override bool __n5feceb66ffc86f38d952786c(WelriTec.DocumentObject obj) {
        if (base.__n5feceb66ffc86f38d952786c(obj)) {
            return true;
        }

        if (obj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.OfficeMath) {
            return false;
        }

        return ((MathElement) obj).fgl().__n5feceb66ffc86f38d952786c() == WelriTec.Fields.Caculation.MathObjectType.SuperscriptPart;
    }

    internal override WelriTec.Fields.Caculation.MathObjectType __n5feceb66ffc86f38d952786c() {
        return WelriTec.Fields.Caculation.MathObjectType.Supercript;
    }
}

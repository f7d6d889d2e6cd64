/// <summary>
/// Builds a Color2 from the input's first three values unchanged, with the fourth multiplied by
/// irs().ainf() and passed through AngleConverter.ajge.
/// </summary>
internal class ScalingCloner : CloneBase {
    public override Color2 __n4e07408562bedb8b60ce05c1(Color2 color) {
        return new Color2(color.aawk(), color.aawl(), color.aawm(), AngleConverter.ajge(color.aawn() * irs().ainf()));
    }
    protected override CloneBase __n4e07408562bedb8b60ce05c1() {
        // Each call returns a new ScalingCloner.
        return new ScalingCloner();
    }
}

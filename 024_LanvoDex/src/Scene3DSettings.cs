/// <summary>
/// Holds 3D scene settings for a shape as plain mutable state: camera and light rig elements, top
/// and bottom bevels, depth, width, height, a material preset and an outline. Each accessor pair
/// reads or replaces one private field without validation, and setters store the given reference,
/// so callers share those objects. The constructor sets nothing, so until a setter runs the
/// reference fields are null, the numbers are zero and the material preset holds its enum's default
/// value.
/// </summary>
class Scene3DSettings
{
/// <summary>
/// Camera and light rig share the SceneElement type, so passing one to the other's setter compiles
/// without complaint.
/// </summary>
private SceneElement camera;
private SceneElement lightRig;
/// <summary>
/// Top and bottom bevels are stored independently, so one may be set while the other stays null.
/// </summary>
private CellRow topBevel;
private CellRow bottomBevel;
/// <summary>
/// Depth, width and height are stored as given; zero or negative values are not rejected here.
/// </summary>
private double depth;
private double width;
private double height;
private LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType materialPreset;
private ShapeOutline outline;
[System.Runtime.CompilerServices.SpecialName]
internal SceneElement Camera()
{
return this.camera;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetCamera(SceneElement value)
{
this.camera = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal SceneElement LightRig()
{
return this.lightRig;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetLightRig(SceneElement value)
{
this.lightRig = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal CellRow TopBevel()
{
return this.topBevel;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetTopBevel(CellRow value)
{
this.topBevel = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal CellRow BottomBevel()
{
return this.bottomBevel;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetBottomBevel(CellRow value)
{
this.bottomBevel = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal double Depth()
{
return this.depth;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetDepth(double value)
{
this.depth = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal double Width()
{
return this.width;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetWidth(double value)
{
this.width = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal double Height()
{
return this.height;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetHeight(double value)
{
this.height = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal ShapeOutline Outline()
{
return this.outline;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetOutline(ShapeOutline value)
{
this.outline = value;
}
[System.Runtime.CompilerServices.SpecialName]
internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType MaterialPreset()
{
return this.materialPreset;
}
[System.Runtime.CompilerServices.SpecialName]
internal void SetMaterialPreset(LanvoDex.General.Paper.Drawing.Rendering.Dml.Scene3D.DmlPresetMaterialType value)
{
this.materialPreset = value;
}
public Scene3DSettings()
{
}
}

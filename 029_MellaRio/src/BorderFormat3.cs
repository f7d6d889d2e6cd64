// Written from its callers (ChartItem, ColorParser scene3d reader, RecordXmlWriter.WriteScene3D, MellaRio.cs
// SheetPropertiesAdapter): the 3-D scene (ECMA-376 a:scene3d) a ChartItem owns next to its StyleContext
// (the shape's sp3d): the camera (TimeoutSettings: kind, fov, zoom, rotation), the light rig (FormatSet: rig kind,
// direction, rotation) and the optional backdrop (SeriesFormat: anchor, normal, up vectors). Camera and light rig are
// built on first use, as ColorParser and RecordXmlWriter always read them; the backdrop only when ColorParser reads one.
internal class BorderFormat3
{
    private object owner;
    private TimeoutSettings camera;
    private FormatSet lightRig;
    private SeriesFormat backdrop;

    internal BorderFormat3(object owner)
    {
        this.owner = owner;
    }

    internal TimeoutSettings hlm()
    {
        if (camera == null)
        {
            camera = new TimeoutSettings();
        }
        return camera;
    }

    internal FormatSet hlo()
    {
        if (lightRig == null)
        {
            lightRig = new FormatSet();
        }
        return lightRig;
    }

    internal SeriesFormat hlp()
    {
        return backdrop;
    }

    internal SeriesFormat hlq()
    {
        if (backdrop == null)
        {
            backdrop = new SeriesFormat();
        }
        return backdrop;
    }

    internal void CopyFrom(BorderFormat3 source)
    {
        if (source.camera != null)
        {
            camera = new TimeoutSettings();
            camera.CopyFrom(source.camera);
        }
        if (source.lightRig != null)
        {
            lightRig = new FormatSet();
            lightRig.CopyFrom(source.lightRig);
        }
        if (source.backdrop != null)
        {
            backdrop = new SeriesFormat();
            backdrop.CopyFrom(source.backdrop);
        }
    }
}

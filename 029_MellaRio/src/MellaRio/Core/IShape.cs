// Interface held by no folder: a shape on a sheet as the drawing readers and writers take it (XlsShape implements it),
// written from its callers: the drawing writer's xfrm reads its rotation (degrees).
namespace MellaRio.Core
{
    public interface IShape
    {
        int Rotation { get; }
    }
}

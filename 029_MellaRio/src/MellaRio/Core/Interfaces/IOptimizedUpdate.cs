// Interface held by no folder: an object whose changes can be grouped between BeginUpdate and EndUpdate
// (written from its users: the colour-scale and condition-value wrappers call the two members on it;
// CommonWrapper implements it).
namespace MellaRio.Core.Interfaces
{
    public interface IOptimizedUpdate
    {
        void BeginUpdate();

        void EndUpdate();
    }
}

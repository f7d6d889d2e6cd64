/// <summary>
/// Abstract base specializing spr5078 with spr3728, adding only a protected constructor.
/// </summary>
internal abstract class ResolvedValueBase : spr5078<spr3728> {
    protected ResolvedValueBase() 
        : base() {
    }
}

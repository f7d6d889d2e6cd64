/// <summary>
/// Subclasses ActionRegistry without adding members; its empty constructor only runs the base
/// parameterless constructor.
/// </summary>
class DefaultComponent : ActionRegistry{
public DefaultComponent(){
}
}

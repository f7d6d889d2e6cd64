/*
 * Creates one ActionData at construction and returns that same instance from every GetData call.
 */
using LanvoDex.Actions;

internal class ActionDataHolder
{
	private ActionData data;

    [System.Runtime.CompilerServices.SpecialName]
    public ActionData GetData()
    {
        return data;
    }

    public ActionDataHolder()
    {
        data = new ActionData();
    }
}

/// <summary>
/// Non-instantiable holder of a handler that ignores its arguments.
/// </summary>
internal class StubHelper
{
    private StubHelper()
    { 
    }

    internal static void ProcessNothing(DocumentReader reader, sprῩ context)
    {
    }
}

/*
 * Contract for getting and setting an int flag value under an object key.
 */
#nullable disable

internal interface IKeyedValue
{
    int GetFlagValue(object key, int flag);

    void SetFlagValue(object key, int flag);
}

/// <summary>
/// Contract exposing one name through GetName and a name array through GetNames.
/// </summary>
internal interface INameProvider {
    string GetName();

    string[] GetNames();
}

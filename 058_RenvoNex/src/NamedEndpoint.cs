/// <summary>
/// Pairs a name string with an Endpoint; both are set only in the constructor and returned
/// unchanged by the two getters.
/// </summary>
internal class NamedEndpoint {
    private string name;
    private Endpoint endpoint;
    public NamedEndpoint(string name, Endpoint endpoint) {
        this.name = name;
        this.endpoint = endpoint;
    }
    public Endpoint GetEndpoint() {
        return endpoint;
    }
    public string GetName() {
        return name;
    }
}

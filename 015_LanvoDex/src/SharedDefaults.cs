/// <summary>
/// Single shared IAcceptor whose only handler ignores the embedded file it receives.
/// </summary>
internal class SharedDefaults : IAcceptor {
    public static readonly SharedDefaults Instance = new SharedDefaults();

    private SharedDefaults() {
    }

    public void __n5feceb66ffc86f38d952786c(EmbeddedFile file) {
    }
}

/// <summary>
/// Exception raised with or without a message, built on System.Exception.
/// </summary>
internal class StyleException : System.Exception {
    public StyleException() {
    }

    public StyleException(string message) : base(message) {
    }
}

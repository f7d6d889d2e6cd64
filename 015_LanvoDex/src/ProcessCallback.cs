/// <summary>
/// Processes three Element2 values using caller-supplied state and returns an int result.
/// </summary>
delegate int ProcessCallback(Element2 first, Element2 second, Element2 third, object state);

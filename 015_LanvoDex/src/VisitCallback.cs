/// <summary>
/// Visits one Element2 using caller-supplied state and returns an int result.
/// </summary>
delegate int VisitCallback(Element2 element, object state);

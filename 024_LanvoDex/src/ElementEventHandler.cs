/// <summary>
/// Callback that receives a single ElementArgs value whenever an element event is raised.
/// </summary>
delegate void ElementEventHandler(ElementArgs args
);

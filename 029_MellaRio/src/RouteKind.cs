/// <summary>
/// Four route kinds with int values 0 through 3.
/// </summary>
internal enum RouteKind : int
{
    Route0 = 0,

    Route1 = 1,

    Route2 = 2,

    Route3 = 3
}

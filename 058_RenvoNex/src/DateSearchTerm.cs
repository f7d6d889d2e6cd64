/// <summary>
/// Represents a date condition used to search for messages.
/// </summary>
internal sealed class DateSearchTerm : HeaderField{
    internal DateSearchTerm(string dateHeaderName, MessageSearchTerms terms) : base(dateHeaderName, terms) {}
    /// <summary>
    /// Matches messages with a date before the specified date.
    /// </summary>
    public SearchQuery LessThan(System.DateTime date){
        return CompareDate(FieldName, date, "<");
    }
    
    /// <summary>
    /// Matches messages with a date on or after the specified date.
    /// </summary>
    public SearchQuery GreaterThanOrEqual(System.DateTime date){
        return CompareDate(FieldName, date, ">=");
    }
    
    /// <summary>
    /// Matches messages with a date equal to the specified date.
    /// </summary>
    /// <param name="date"></param>
    /// <returns>Returns a SearchQuery</returns>
    public SearchQuery Equal(System.DateTime date){
        return CompareDate(FieldName, date, "=");
    }
    
    /// <summary>
    /// Matches messages with a date not equal to the specified date.
    /// </summary>
    /// <param name="date"></param>
    /// <returns>Returns a SearchQuery</returns>
    public SearchQuery NotEqual(System.DateTime date){
        return CompareDate(FieldName, date, "!=");
    }
    
    private SearchQuery CompareDate(string headerName, System.DateTime date, string comparer){
        return AddParameter(headerName, date.ToString("d-MMM-yyy",
            System.Globalization.CultureInfo.CreateSpecificCulture("en-US")), comparer);
    }
}

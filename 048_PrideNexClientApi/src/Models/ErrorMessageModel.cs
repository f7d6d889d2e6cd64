namespace PrideNex.Models
{
    /// <summary>
    /// The error body the servers answer with.
    /// </summary>
    public class ErrorMessageModel
    {
        public string Message { get; set; }
    }
}

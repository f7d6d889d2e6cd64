using System.Xml.Serialization;

// Web-service proxy data class: the response base ResponseCompletedEventArgs3.Result() (Services.cs) casts results[0] to,
// missing from the library's generated proxy (the left-out ServiceResponse.cs derives from it). No member of it is read.
[XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
internal class ServiceResponseBase
{
}

/*
 * Data contract for an incoming JSON request; every member is optional, so fields absent from the
 * JSON deserialize as null and are checked by the request handler.
 */
using System.Runtime.Serialization;

namespace OldtimerPrinterService
{
    [DataContract]
    class Message
    {
        [DataMember(IsRequired = false)]
        public string messageEvent { get; set; }
        [DataMember(IsRequired = false)]
        public string pdfUrl { get; set; }
        [DataMember(IsRequired = false)]
        public string printer { get; set; }
        [DataMember(IsRequired = false)]
        public string paperTray { get; set; }
        [DataMember(IsRequired = false)]
        public string resourceType { get; set; }
    }
}

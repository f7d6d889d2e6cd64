/*
 * Data contract for the JSON reply: state holds SUCCESS_STATE or ERROR_STATE, message explains
 * errors, and the remaining members carry printer and paper-tray listings.
 */
using System.Runtime.Serialization;

namespace OldtimerPrinterService
{
    [DataContract]
    class ResponseMessage
    {
        public static readonly string SUCCESS_STATE = "success";
        public static readonly string ERROR_STATE = "error";

        [DataMember]
        public string state { get; set; }
        [DataMember]
        public string message { get; set; }
        [DataMember]
        public string[] printers { get; set; }
        [DataMember]
        public string printer { get; set; }
        [DataMember]
        public string[] paperTrays { get; set; }
    }
}

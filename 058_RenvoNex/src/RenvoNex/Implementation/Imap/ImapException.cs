/*
 * Carries an IMAP status code alongside an exception message and keeps that code across
 * serialization. Constructors either build the message from the status code, sometimes with the
 * server's response text appended, or take the message as given. Serialization stores the status
 * as an int under "Status", and the protected constructor reads it back from the same key.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace RenvoNex.Implementation.Imap
{
    [Serializable]
    internal class ImapException : Exception, ISerializable
    {
        /// <summary>
        /// Constructors that take no status leave this at the enum's default value.
        /// </summary>
        private ImapStatusCode status;
        private static string CreateMessage(ImapStatusCode status, string message)
        {
            // For example, No with "x" gives "Command failure. Server response : x".
            return ImapException.CreateMessage(status) + " " + String.Format("Server response : {0}", message);
        }
        private static string CreateMessage(ImapStatusCode status)
        {
           switch (status)
           {
               case ImapStatusCode.No:
                   return ("Command failure.");
               case ImapStatusCode.Bad:
                   return ("Protocol error such as unreconized command or command syntax error.");
               case ImapStatusCode.Ok:
               // Ok and any value not listed above share this message.
               default:
                   return ("Command Sucessed.");
           }
        }
        internal ImapException(ImapStatusCode status) :
            base(ImapException.CreateMessage(status))
        {
            this.status = status;

        }
        
        internal ImapException(ImapStatusCode status, string message)
            : base(message)
        {
            this.status = status;
        }

        /// <summary>
        /// The status defaults to Bad, so the message is the protocol-error text.
        /// </summary>
        public ImapException()
            : this(ImapStatusCode.Bad)
        {

        }
        public ImapException(string message)
            : base(message)
        {
        }

        public ImapException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected ImapException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // This key must match the one written in GetObjectData, or deserialization fails to
            // find the value.
            this.status = (ImapStatusCode)info.GetInt32("Status");
        }

        internal ImapException(ImapStatusCode status, String message, bool bCreateMsg)
            : base(ImapException.CreateMessage(status, message))
        {
            this.status = status;

        }

        internal ImapException(string message, string contextMessage)
            : base(message+" "+String.Format("Server response : {0}", contextMessage))
        {
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Forwards to the public override so both serialization paths store the status.
            this.GetObjectData(info, context);
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo serializationInfo, StreamingContext streamingContext)
        {
            base.GetObjectData(serializationInfo, streamingContext);
            serializationInfo.AddValue("Status", (int)this.status, typeof(int));
        }

        internal ImapStatusCode StatusCode 
        {
            get { return this.status; }
        }

        /// <summary>
        /// Changes only the status; the message built at construction stays as it was.
        /// </summary>
        internal void SetStatusCode(ImapStatusCode value)
        {
            this.status = value;
        }
    }
}

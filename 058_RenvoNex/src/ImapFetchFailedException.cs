internal class ImapFetchFailedException : System.Exception{
    private MailMessage2 context;
    public ImapFetchFailedException(){}
    public ImapFetchFailedException(string message) : base(message){}
    public ImapFetchFailedException(string message, System.Exception inner) : base(message, inner){}
    public ImapFetchFailedException(System.Runtime.Serialization.SerializationInfo info,System.Runtime.Serialization.StreamingContext context) : base(info, context){}

    internal MailMessage2 GetContext(){
        return context;
    }

    internal void SetContext(MailMessage2 value){
        context = value;
    }
}

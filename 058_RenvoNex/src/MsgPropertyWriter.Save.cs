// The name MessageModel.SaveToStream calls the .msg writer by (writer.Save(stream, model)).
using System.IO;

internal sealed partial class MsgPropertyWriter
{
    public void Save(Stream stream, MessageModel message)
    {
        Write(stream, message);
    }
}

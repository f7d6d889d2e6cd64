/// <summary>
/// Holds an attachment's name and byte data; the setters store, and the getters return, the same
/// references without copying.
/// </summary>
class AttachmentRecord
{
    private string name;
    private byte[] data;

    public string GetName()
    {
        return this.name; 
    }

    public void SetName(string value)
    {
	    this.name = value; 
    }

    public byte[] GetData()
    {
        return this.data; 
    }

    public void SetData(byte[] value)
    {
	    this.data = value; 
    }

    public AttachmentRecord()
    {
    }
}

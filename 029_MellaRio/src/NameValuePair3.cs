internal class NameValuePair3
{
    public string key;
    public string value;

    public void CopyFrom(NameValuePair3 other)
    {
        this.key = other.key;
        this.value = other.value;
    }
}

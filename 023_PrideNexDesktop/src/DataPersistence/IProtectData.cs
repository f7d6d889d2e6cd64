namespace PrideNex.Desktop.DataPersistence
{
    public interface IProtectData
    {
        byte[] Protect(byte[] plainData);

        byte[] Unprotect(byte[] protectedData);
    }
}

namespace PrideNex.Desktop.DataPersistence
{
    public interface IPersistData
    {
        bool Exists(string key);

        void Delete(string key);

        void Store(string key, object data);

        T Retrieve<T>(string key);
    }
}

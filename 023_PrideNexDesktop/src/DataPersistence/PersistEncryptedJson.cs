using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace PrideNex.Desktop.DataPersistence
{
    /// <summary>
    /// Provides a means of storing JSON objects.  The particular implementation, Encrypted JSON, serializes objects and stores them in an encrypted string (to help protect sensitive data).
    /// For example, this can be used to store Refresh tokens that can persist onto the disk.
    /// </summary>
    public class PersistEncryptedJson : IPersistData
    {
        private const string sawtoothBaseFolder = "Northwind Labs";
        private readonly IProtectData dataProtector;
        private readonly string basePath;

        /// <summary>
        /// Creates an instance of the PersistEncryptedJson class.
        /// </summary>
        /// <param name="dataProtector">An instance of a data protector implementation.  Example: DpApiDataProtector</param>
        /// <param name="roamingFolderName">A folder name to create inside of the current user's AppData/Roaming folder.  This folder name cannot have invalid characters in any part of the folder or the path.  Example: "Optiwriter\\RefreshTokenKeeper"</param>
        public PersistEncryptedJson(IProtectData dataProtector, string roamingFolderName)
        {
            this.dataProtector = dataProtector;
            this.basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), sawtoothBaseFolder, roamingFolderName);

            Directory.CreateDirectory(basePath);
        }

        /// <summary>
        /// Gets the base path.
        /// </summary>
        /// <value>
        /// The base path used for storage.
        /// </value>
        public string BasePath
        {
            get { return basePath; }
        }

        /// <summary>
        /// Determines whether the file exists.
        /// </summary>
        /// <param name="key">The key.</param>
        public bool Exists(string key)
        {
            return File.Exists(Path.Combine(basePath, key));
        }

        /// <summary>
        /// Deletes the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public void Delete(string key)
        {
            File.Delete(Path.Combine(basePath, key));
        }

        /// <summary>
        /// Stores the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="data">The data.</param>
        public void Store(string key, object data)
        {
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(data);
            var plainBytes = Encoding.UTF8.GetBytes(json);
            var protectedData = dataProtector.Protect(plainBytes);
            File.WriteAllBytes(Path.Combine(basePath, key), protectedData);
        }

        /// <summary>
        /// Retrieves the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        public T Retrieve<T>(string key)
        {
            var result = default(T);
            try
            {
                byte[] protectedData = File.ReadAllBytes(Path.Combine(basePath, key));
                byte[] plainBytes = dataProtector.Unprotect(protectedData);

                result = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(plainBytes));
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            return result;
        }
    }
}

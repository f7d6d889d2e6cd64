// Peldarex.Aws: the in-house S3 helpers that ActualizadorForm calls, written over AWSSDK.S3.
// Credentials come from the SDK's own chain (appSettings AWSAccessKey/AWSSecretKey, profile, environment);
// the appSetting AWSServiceURL, when set, sends the calls to another S3 endpoint instead of the region's.
using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;

namespace Peldarex.Aws
{
    internal static class Cliente
    {
        public static string ServiceUrl => ConfigurationManager.AppSettings["AWSServiceURL"];

        public static AmazonS3Client Crear(string region)
        {
            var config = new AmazonS3Config { RegionEndpoint = RegionEndpoint.GetBySystemName(region) };
            if (!string.IsNullOrEmpty(ServiceUrl))
            {
                config.ServiceURL = ServiceUrl;
                config.AuthenticationRegion = region;
                config.ForcePathStyle = true;
            }
            return new AmazonS3Client(config);
        }
    }

    public static class AgregarArchivo
    {
        /// <summary>Uploads the file as keyPrefix + its file name. True when S3 accepted it.</summary>
        public static async Task<bool> AgregarAsync(string region, string bucket, string keyPrefix, string path)
        {
            using (var s3 = Cliente.Crear(region))
            {
                var resp = await s3.PutObjectAsync(new PutObjectRequest
                {
                    BucketName = bucket,
                    Key = keyPrefix + Path.GetFileName(path),
                    FilePath = path
                });
                return (int)resp.HttpStatusCode / 100 == 2;
            }
        }
    }

    public static class GenerarLink
    {
        /// <summary>A presigned GET link to the object, valid until expira.</summary>
        public static string Generar(string region, string bucket, string key, DateTime expira)
        {
            using (var s3 = Cliente.Crear(region))
            {
                return s3.GetPreSignedURL(new GetPreSignedUrlRequest
                {
                    BucketName = bucket,
                    Key = key,
                    Verb = HttpVerb.GET,
                    Expires = expira,
                    Protocol = (Cliente.ServiceUrl ?? "https:").StartsWith("http:", StringComparison.OrdinalIgnoreCase) ? Protocol.HTTP : Protocol.HTTPS
                });
            }
        }
    }
}

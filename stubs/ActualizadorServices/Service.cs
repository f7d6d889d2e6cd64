// Stand-in for the web services of 002_ActualizadorDB, on 127.0.0.1 over HttpListener:
//   POST /oauth2/v2/client_credentials/get_token  {clientId, clientSecret, userId, userPassword} -> {bearer_token, user_id}
//   GET  /updater/updater1/{contrato}/{version}   records the contract's new version in AutoServicio
//   GET  /deleted/deletedbdrut1/{contrato}/{numeroLegal}  takes an inactive company off the contract
// Both GETs need a bearer token from the first call and answer a JSON array of {db, estado, respuesta}.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ActualizadorServices
{
    public class Service
    {
        readonly HttpListener listener = new HttpListener();
        readonly string conn, clientId, clientSecret;
        readonly ConcurrentDictionary<string, string> tokens = new ConcurrentDictionary<string, string>();
        public readonly ConcurrentDictionary<string, string> Users = new ConcurrentDictionary<string, string>();

        public Service(string prefix, string autoServicioConn, string clientId, string clientSecret)
        {
            listener.Prefixes.Add(prefix);
            conn = autoServicioConn; this.clientId = clientId; this.clientSecret = clientSecret;
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(OnRequest, null);
        }

        public void Stop() => listener.Close();

        void OnRequest(IAsyncResult ar)
        {
            HttpListenerContext ctx;
            try { ctx = listener.EndGetContext(ar); listener.BeginGetContext(OnRequest, null); }
            catch (Exception) { return; }
            int status = 200; object body;
            try
            {
                var path = ctx.Request.Url.AbsolutePath.Trim('/').Split('/');
                if (ctx.Request.HttpMethod == "POST" && ctx.Request.Url.AbsolutePath == "/oauth2/v2/client_credentials/get_token")
                    body = Token(new StreamReader(ctx.Request.InputStream).ReadToEnd(), ref status);
                else if (path.Length == 4 && (path[0] == "updater" || path[0] == "deleted"))
                {
                    var auth = ctx.Request.Headers["Authorization"] ?? "";
                    if (!auth.StartsWith("Bearer ") || !tokens.ContainsKey(auth.Substring(7)))
                    { status = 401; body = new { error = "invalid_token" }; }
                    else if (path[0] == "updater") body = Update(int.Parse(path[2]), int.Parse(path[3]));
                    else body = Delete(int.Parse(path[2]), int.Parse(path[3]));
                }
                else { status = 404; body = new { error = "not_found" }; }
            }
            catch (Exception e) { status = 500; body = new { error = e.Message }; }
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        object Token(string json, ref int status)
        {
            var r = JObject.Parse(json);
            string user = (string)r["userId"], pwd = (string)r["userPassword"];
            if ((string)r["clientId"] != clientId || (string)r["clientSecret"] != clientSecret
                || user == null || !Users.TryGetValue(user, out var known) || known != pwd)
            {
                status = 401;
                return new { error = "invalid_grant", error_description = "Credenciales inválidas" };
            }
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = user;
            return new { bearer_token = token, user_id = user };
        }

        /// <summary>Moves the contract to the version when it exists and is not older than the current one;
        /// one entry per active company database.</summary>
        List<object> Update(int contrato, int version)
        {
            var r = new List<object>();
            using (var cn = new SqlConnection(conn))
            {
                cn.Open();
                var actual = Scalar(cn, "SELECT versionDB FROM ContratosDetallesErp WHERE idContrato = @c", contrato, version);
                bool existe = Scalar(cn, "SELECT COUNT(*) FROM SISTEMAVERSIONES WHERE versionDB = @v", contrato, version) is int n && n > 0;
                string error = actual == null ? "contrato sin detalle ERP" : !existe ? "versión inexistente"
                    : Convert.ToInt32(actual) > version ? "versión menor a la actual (" + actual + ")" : null;
                if (error == null)
                    using (var cmd = new SqlCommand("UPDATE ContratosDetallesErp SET versionDB = @v WHERE idContrato = @c", cn))
                    { cmd.Parameters.AddWithValue("@c", contrato); cmd.Parameters.AddWithValue("@v", version); cmd.ExecuteNonQuery(); }
                foreach (var numeroLegal in Empresas(cn, contrato))
                    r.Add(new { db = "PELDAREX_" + numeroLegal, estado = error == null ? "OK" : "ERROR", respuesta = error ?? "actualizada a versión " + version });
            }
            return r;
        }

        /// <summary>Takes the company off the contract when it is inactive.</summary>
        List<object> Delete(int contrato, int numeroLegal)
        {
            using (var cn = new SqlConnection(conn))
            using (var cmd = new SqlCommand("DELETE FROM ContratosEmpresas WHERE idContrato = @c AND numeroLegal = @n AND activo = 0", cn))
            {
                cn.Open();
                cmd.Parameters.AddWithValue("@c", contrato); cmd.Parameters.AddWithValue("@n", numeroLegal);
                bool ok = cmd.ExecuteNonQuery() > 0;
                return new List<object> { new { db = "PELDAREX_" + numeroLegal, estado = ok ? "ELIMINADA" : "ERROR",
                    respuesta = ok ? "base eliminada del contrato " + contrato : "empresa inexistente o activa" } };
            }
        }

        static object Scalar(SqlConnection cn, string sql, int contrato, int version)
        {
            using (var cmd = new SqlCommand(sql, cn))
            {
                cmd.Parameters.AddWithValue("@c", contrato); cmd.Parameters.AddWithValue("@v", version);
                var v = cmd.ExecuteScalar();
                return v is DBNull ? null : v;
            }
        }

        static List<int> Empresas(SqlConnection cn, int contrato)
        {
            var r = new List<int>();
            using (var cmd = new SqlCommand("SELECT numeroLegal FROM ContratosEmpresas WHERE idContrato = @c AND activo = 1 ORDER BY numeroLegal", cn))
            {
                cmd.Parameters.AddWithValue("@c", contrato);
                using (var rd = cmd.ExecuteReader()) while (rd.Read()) r.Add(rd.GetInt32(0));
            }
            return r;
        }
    }
}

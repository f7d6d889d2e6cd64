/*
 * Loads one contract's connection data from an admin database through a stored procedure and
 * decrypts its four parts. Problems are reported as text next to the entity. The message is empty
 * on success, but a non-empty message may still come with a non-null entity.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace ActualizadorDB
{
    public static class PeldarexInstanceHandler
    {
        public static Tuple<PeldarexInstanceEntity, string> Read(string adminConn, string contrato)
        {
            PeldarexInstanceEntity instancia = null;
            string mensajeError = string.Empty;
            try
            {
                using (SqlConnection l_conn = new SqlConnection(adminConn))
                {
                    l_conn.Open();
                    using (SqlCommand l_cmd = new SqlCommand("sp_contratoInstanciasSel", l_conn))
                    {
                        l_cmd.CommandType = CommandType.StoredProcedure;
                        l_cmd.Parameters.AddWithValue("@contrato", contrato);
                        using (SqlDataReader l_dr = l_cmd.ExecuteReader())
                        {
                            // Each row replaces the previous entity, so with several rows only the
                            // last one is returned.
                            while (l_dr.Read())
                            {
                                instancia = new PeldarexInstanceEntity()
                                {
                                    Contrato = Convert.ToString(l_dr["key"]),
                                    Instancia = Convert.ToString(l_dr["value"]),
                                    Descripcion = Convert.ToString(l_dr["description"]),
                                };
                                // The setter has already split the encrypted value; without four
                                // parts the fields are blank and DatosOk later reports corruption.
                                var instanciaData = instancia.Instancia.Split(new[] { "&&&" }, StringSplitOptions.None);
                                if (instanciaData.Length == 4) // Hay bases encriptadas.
                                {
                                    // A part that is not valid Base64 or fails to decrypt throws;
                                    // the catch turns that into a message while the partly filled
                                    // entity is still returned.
                                    instancia.DataSource = PeldarexCrypto.Decrypt(instanciaData[0]);
                                    instancia.InitialCatalog = PeldarexCrypto.Decrypt(instanciaData[1]);
                                    instancia.User = PeldarexCrypto.Decrypt(instanciaData[2]);
                                    instancia.Password = PeldarexCrypto.Decrypt(instanciaData[3]);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception l_ex)
            {
                mensajeError = "Error instancia: " + l_ex.Message;
            }

            // Messages are appended without a separator, e.g. "Error instancia: ...Instancia
            // corrupta." when an exception left a half-decrypted entity.
            if (instancia == null)
                mensajeError += "Respuesta nula.";
            else if (!instancia.DatosOk())
                mensajeError += "Instancia corrupta.";

            return Tuple.Create(instancia, mensajeError);
        }
    }
}

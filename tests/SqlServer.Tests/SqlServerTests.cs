using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace SqlServer.Tests
{
    /// <summary>Starts the stand-in on a free 127.0.0.1 port with an empty data folder and creates the
    /// AutoServicio tables that 002_ActualizadorDB reads.</summary>
    public class StandIn : IDisposable
    {
        readonly Process process;
        readonly string data = Path.Combine(Path.GetTempPath(), "sqlserver-tests-" + Guid.NewGuid().ToString("N"));
        public string Server { get; }

        public StandIn()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs"))) dir = dir.Parent;
            var dll = Directory.GetFiles(Path.Combine(dir.FullName, "stubs", "SqlServer", "bin"), "SqlServer.dll", SearchOption.AllDirectories)
                .OrderByDescending(File.GetLastWriteTimeUtc).First();
            process = Process.Start(new ProcessStartInfo("dotnet", $"\"{dll}\" 0 \"{data}\"") { UseShellExecute = false, RedirectStandardOutput = true });
            var line = process.StandardOutput.ReadLine();
            Server = "127.0.0.1," + line.Split(':')[1].Split(',')[0];
            Exec("master", "CREATE DATABASE AutoServicio");
            Exec("AutoServicio",
                "CREATE TABLE Contratos (idContrato INT PRIMARY KEY, descripcionContrato NVARCHAR(100), activoContrato BIT) " +
                "CREATE TABLE ContratosDetallesErp (idContrato INT, versionDB INT) " +
                "INSERT INTO Contratos VALUES (7, N'Norte', 1), (8, N'Sur', 1) " +
                "INSERT INTO dbo.ContratosDetallesErp VALUES (7, 12)");
        }

        public string Conn(string db) =>
            new SqlConnectionStringBuilder { DataSource = Server, InitialCatalog = db, UserID = "sa", Password = "CHANGE_ME", ConnectTimeout = 10 }.ConnectionString;

        public int Exec(string db, string sql)
        {
            using (var cn = new SqlConnection(Conn(db)))
            using (var cmd = new SqlCommand(sql, cn)) { cn.Open(); return cmd.ExecuteNonQuery(); }
        }

        public void Dispose()
        {
            SqlConnection.ClearAllPools();
            try { process.Kill(); process.WaitForExit(5000); } catch (InvalidOperationException) { }
            try { Directory.Delete(data, true); } catch (IOException) { }
        }
    }

    public class SqlServerTests : IClassFixture<StandIn>
    {
        readonly StandIn s;
        public SqlServerTests(StandIn standIn) { s = standIn; }

        [Fact]
        public void ParameterizedInsertIntoLogTableIsCountedAndReadBack()
        {
            // RegistrarErrorScript in 002: create the log table when missing, then a parameterized insert.
            using (var cn = new SqlConnection(s.Conn("AutoServicio")))
            using (var cmd = cn.CreateCommand())
            {
                cn.Open();
                cmd.CommandText = @"IF OBJECT_ID('dbo.LogErroresScripts','U') IS NULL
BEGIN CREATE TABLE dbo.LogErroresScripts (Id INT IDENTITY(1,1) PRIMARY KEY, Fecha DATETIME DEFAULT(GETDATE()), Contrato INT, NumeroLegal INT, Script NVARCHAR(200), Error NVARCHAR(MAX)) END";
                cmd.ExecuteNonQuery();
                cmd.ExecuteNonQuery(); // the table exists now: nothing happens
                cmd.CommandText = "INSERT INTO dbo.LogErroresScripts (Contrato,NumeroLegal,Script,Error) VALUES (@c,@n,@s,@e)";
                cmd.Parameters.AddWithValue("@c", 7);
                cmd.Parameters.AddWithValue("@n", 123);
                cmd.Parameters.AddWithValue("@s", "001_alta.sql");
                cmd.Parameters.AddWithValue("@e", new string('x', 5000));
                Assert.Equal(1, cmd.ExecuteNonQuery());
                cmd.Parameters.Clear();
                cmd.CommandText = "SELECT Id, Fecha, Contrato, Script, Error FROM LogErroresScripts WHERE NumeroLegal = 123";
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal(1, r.GetInt32(0));
                    Assert.True((DateTime.Now - r.GetDateTime(1)).Duration() < TimeSpan.FromMinutes(5));
                    Assert.Equal(7, r.GetInt32(2));
                    Assert.Equal("001_alta.sql", r.GetString(3));
                    Assert.Equal(5000, r.GetString(4).Length);
                    Assert.False(r.Read());
                }
            }
        }

        [Fact]
        public void SelectWithJoinConcatenatesAndFindsDatabases()
        {
            // CargarTextVersion and DatabaseExists in 002.
            using (var cn = new SqlConnection(s.Conn("AutoServicio")))
            {
                cn.Open();
                var cmd = new SqlCommand("SELECT 'version- '+CONVERT(VARCHAR,vd.versionDB)+' '+c.descripcionContrato " +
                    "FROM Contratos c JOIN ContratosDetallesErp vd ON c.idContrato=vd.idContrato WHERE vd.idContrato=@idContrato", cn);
                cmd.Parameters.AddWithValue("@idContrato", "7");
                Assert.Equal("version- 12 Norte", cmd.ExecuteScalar());
                var exists = new SqlCommand("SELECT COUNT(*) FROM sys.databases WHERE name=@n", cn);
                exists.Parameters.AddWithValue("@n", "AutoServicio");
                Assert.Equal(1, (int)exists.ExecuteScalar());
                exists.Parameters[0].Value = "PELDAREX_1";
                Assert.Equal(0, (int)exists.ExecuteScalar());
            }
            var ex = Assert.Throws<SqlException>(() => s.Exec("PELDAREX_1", "SELECT 1"));
            Assert.Equal(4060, ex.Number);
        }

        [Fact]
        public void StoredProcedureRunsItsBodyWithTheParameter()
        {
            // PeldarexInstanceHandler.Read in 002 calls sp_contratoInstanciasSel and reads key/value/description.
            s.Exec("AutoServicio", "CREATE PROCEDURE dbo.sp_contratoInstanciasSel @contrato VARCHAR(20) AS BEGIN SET NOCOUNT ON " +
                "SELECT CAST(idContrato AS VARCHAR(10)) AS [key], descripcionContrato AS [value], 'instancia' AS [description] " +
                "FROM Contratos WHERE idContrato = @contrato END");
            using (var cn = new SqlConnection(s.Conn("AutoServicio")))
            using (var cmd = new SqlCommand("sp_contratoInstanciasSel", cn) { CommandType = CommandType.StoredProcedure })
            {
                cn.Open();
                cmd.Parameters.AddWithValue("@contrato", "8");
                using (var r = cmd.ExecuteReader())
                {
                    Assert.True(r.Read());
                    Assert.Equal("8", Convert.ToString(r["key"]));
                    Assert.Equal("Sur", Convert.ToString(r["value"]));
                    Assert.Equal("instancia", Convert.ToString(r["description"]));
                    Assert.False(r.Read());
                }
                cmd.Parameters.Clear();
                var ex = Assert.Throws<SqlException>(() => cmd.ExecuteReader());
                Assert.Equal(201, ex.Number);
            }
        }

        [Fact]
        public void FailingStatementsRaiseSqlExceptionWithTheirNumber()
        {
            // 002 runs scripts and logs exSql.Message; a missing table and a duplicate key as SQL Server reports them.
            var missing = Assert.Throws<SqlException>(() => s.Exec("AutoServicio", "UPDATE dbo.CyvEncabezado SET urlAwsPdf417 = ''"));
            Assert.Equal(208, missing.Number);
            Assert.Equal(16, missing.Class);
            Assert.Contains("CyvEncabezado", missing.Message);
            var dup = Assert.Throws<SqlException>(() => s.Exec("AutoServicio", "INSERT INTO Contratos VALUES (7, 'Otra', 1)"));
            Assert.Equal(2627, dup.Number);
        }

        [Fact]
        public void RolledBackTransactionLeavesTheRowsAsTheyWere()
        {
            // 005 saves the chart of accounts in one transaction with "use <db>" batches; a failure rolls back.
            using (var cn = new SqlConnection(s.Conn("master")))
            {
                cn.Open();
                var tx = cn.BeginTransaction(IsolationLevel.Serializable, "plan_cuentas42");
                var cmd = new SqlCommand("use AutoServicio update Contratos set activoContrato = 'false' where idContrato = 7", cn, tx);
                Assert.Equal(1, cmd.ExecuteNonQuery());
                cmd.CommandText = "use AutoServicio delete from Contratos where activoContrato = 'false'";
                Assert.Equal(1, cmd.ExecuteNonQuery());
                tx.Rollback();
                var check = new SqlCommand("SELECT COUNT(*) FROM AutoServicio..Contratos WHERE activoContrato = 'true'", cn);
                Assert.Equal(2, (int)check.ExecuteScalar());
            }
        }
    }
}

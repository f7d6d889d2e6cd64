using Xunit;

namespace obdazoidad.Tests
{
    [Collection("stand")]
    public class UsageCheckTests
    {
        readonly Stand s;
        public UsageCheckTests(Stand stand) { s = stand; }

        [Fact]
        public void TheSeededCompanyIsNotEnabledAndTheOfflineCounterRefusesFromTheTenthStart()
        {
            var f = new funciones_publicas();
            Globales.var_cuit_empresa = "30-71234567-8";
            Globales.var_det_empresa = "NORTE CONTABLE SA";
            Ui.Messages.Clear();
            Assert.False(new control_uso().verifica_habilitado());
            Assert.Contains("Este sistema no está habilitado para esta empresa", Ui.Messages);

            // Offline: the usage server does not answer.
            f.escribe_registro("url_servidor_sql_actualizaciones", "127.0.0.1,1", true);
            f.escribe_registro(f.Encriptar("counter"), f.Encriptar("9"), true);
            try
            {
                Assert.False(new control_uso().verifica_habilitado());  // the 10th offline start
                Assert.Equal("9", f.Desencriptar(f.lee_registro(f.Encriptar("counter"))));
            }
            finally
            {
                f.escribe_registro("url_servidor_sql_actualizaciones", s.Server, true);
            }
        }
    }
}

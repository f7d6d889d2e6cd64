namespace obdazoidad.informes
{
    /// <summary>
    /// Report laid out over the data table its caller hands to the preview. It carries the three
    /// title parameters the preview fills in.
    /// </summary>
    public class informe_egresos_por_grupo_gastos : Telerik.Reporting.Report
    {
        public informe_egresos_por_grupo_gastos()
        {
            Name = "informe_egresos_por_grupo_gastos";
            for (int i = 1; i <= 3; i++)
                ReportParameters.Add(new Telerik.Reporting.ReportParameter { Name = "parametro_" + i, Value = "" });
        }
    }
}

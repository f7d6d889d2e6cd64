namespace obdazoidad
{
    /// <summary>
    /// Report laid out over the data table its caller hands to the preview. It carries the three
    /// title parameters the preview fills in.
    /// </summary>
    public class informe_permisos : Telerik.Reporting.Report
    {
        public informe_permisos()
        {
            Name = "informe_permisos";
            for (int i = 1; i <= 3; i++)
                ReportParameters.Add(new Telerik.Reporting.ReportParameter { Name = "parametro_" + i, Value = "" });
        }
    }
}

namespace obdazoidad.informes
{
    /// <summary>
    /// Report laid out over the data table its caller hands to the preview. It carries the three
    /// title parameters the preview fills in and the table tabla_0 the preview binds the rows to.
    /// </summary>
    public class informe_egresos_por_grupo_gastos : Telerik.Reporting.Report
    {
        public informe_egresos_por_grupo_gastos()
        {
            Name = "informe_egresos_por_grupo_gastos";
            for (int i = 1; i <= 3; i++)
                ReportParameters.Add(new Telerik.Reporting.ReportParameter { Name = "parametro_" + i, Value = "" });
            // The detail lays out the table the preview binds by position (tabla_0: the caller's rows).
            var detail = new Telerik.Reporting.DetailSection { Name = "detail" };
            detail.Items.Add(new Telerik.Reporting.Table { Name = "tabla_0" });
            Items.Add(detail);
        }
    }
}

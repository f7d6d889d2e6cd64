/*
 * Lays out a Telerik report that lists the records of an embedded JSON data source, one detail row
 * each: account number and name, date as dd/MM/yyyy, entry type, entry number, description, and
 * debit and credit amounts with two decimals. Rows flagged anulado show 0.00 in both amount
 * columns. Records are grouped by Fields.mes_asiento. Page footers pass each page's sums to
 * norvetro, and page headers read back the previous page's totals.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;

namespace obdazoidad.informes
{
    /// <summary>
    /// Summary description for informe_libro_diario.
    /// </summary>
    public class informe_libro_diario : Telerik.Reporting.Report
    {
        /// <summary>
        /// InitializeComponent builds every section, text box and parameter, so the report is empty
        /// until this runs.
        /// </summary>
        public informe_libro_diario()
        {
            //
            // Required for telerik Reporting designer support
            //
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for telerik Reporting designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(informe_libro_diario));
            Telerik.Reporting.Group group1 = new Telerik.Reporting.Group();
            Telerik.Reporting.ReportParameter reportParameter1 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter2 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.ReportParameter reportParameter3 = new Telerik.Reporting.ReportParameter();
            Telerik.Reporting.Drawing.StyleRule styleRule1 = new Telerik.Reporting.Drawing.StyleRule();
            this.jsonDataSource1 = new Telerik.Reporting.JsonDataSource();
            this.detail = new Telerik.Reporting.DetailSection();
            this.txt_nro_cuenta = new Telerik.Reporting.TextBox();
            this.txt_descripcion_cuenta = new Telerik.Reporting.TextBox();
            this.txt_fecha = new Telerik.Reporting.TextBox();
            this.txt_detalle_tipo_asiento = new Telerik.Reporting.TextBox();
            this.txt_nro_asiento = new Telerik.Reporting.TextBox();
            this.Txt_descripcion_asiento = new Telerik.Reporting.TextBox();
            this.txt_debito = new Telerik.Reporting.TextBox();
            this.txt_credito = new Telerik.Reporting.TextBox();
            this.pageFooterSection1 = new Telerik.Reporting.PageFooterSection();
            this.txt_transporte_debitos_abajo = new Telerik.Reporting.TextBox();
            this.txt_transporte_creditos_abajo = new Telerik.Reporting.TextBox();
            this.txt_titulo_transporte_abajo = new Telerik.Reporting.TextBox();
            this.pageHeaderSection1 = new Telerik.Reporting.PageHeaderSection();
            this.txt_nombre_fantasia = new Telerik.Reporting.TextBox();
            this.txt_titulo = new Telerik.Reporting.TextBox();
            this.txt_nro_pagina = new Telerik.Reporting.TextBox();
            this.txt_titulo_nro_cuenta = new Telerik.Reporting.TextBox();
            this.txt_titulo_descripcion_cuenta = new Telerik.Reporting.TextBox();
            this.txt_titulo_debitos = new Telerik.Reporting.TextBox();
            this.txt_titulo_detalle = new Telerik.Reporting.TextBox();
            this.txt_titulo_asiento = new Telerik.Reporting.TextBox();
            this.txt_titulo_fecha = new Telerik.Reporting.TextBox();
            this.txt_titulo_creditos = new Telerik.Reporting.TextBox();
            this.shape1 = new Telerik.Reporting.Shape();
            this.txt_titulo_transporte_arriba = new Telerik.Reporting.TextBox();
            this.txt_transporte_debitos_arriba = new Telerik.Reporting.TextBox();
            this.textBox1 = new Telerik.Reporting.TextBox();
            this.groupHeaderSection = new Telerik.Reporting.GroupHeaderSection();
            this.groupFooterSection = new Telerik.Reporting.GroupFooterSection();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // groupFooterSection
            // 
            this.groupFooterSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13200001418590546D);
            this.groupFooterSection.Name = "groupFooterSection";
            this.groupFooterSection.PageBreak = Telerik.Reporting.PageBreak.After;
            // 
            // groupHeaderSection
            // 
            this.groupHeaderSection.Height = Telerik.Reporting.Drawing.Unit.Cm(0.13200001418590546D);
            this.groupHeaderSection.Name = "groupHeaderSection";
            // 
            // jsonDataSource1
            // 
            this.jsonDataSource1.Name = "jsonDataSource1";
            this.jsonDataSource1.Source = resources.GetString("jsonDataSource1.Source");
            // 
            // detail
            // 
            this.detail.Height = Telerik.Reporting.Drawing.Unit.Cm(0.80000001192092896D);
            this.detail.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txt_nro_cuenta,
            this.txt_descripcion_cuenta,
            this.txt_fecha,
            this.txt_detalle_tipo_asiento,
            this.txt_nro_asiento,
            this.Txt_descripcion_asiento,
            this.txt_debito,
            this.txt_credito});
            this.detail.Name = "detail";
            this.detail.PageBreak = Telerik.Reporting.PageBreak.None;
            this.detail.Style.Visible = true;
            // 
            // txt_nro_cuenta
            // 
            this.txt_nro_cuenta.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.txt_nro_cuenta.Name = "txt_nro_cuenta";
            this.txt_nro_cuenta.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.9149999618530273D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_nro_cuenta.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_nro_cuenta.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_nro_cuenta.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_nro_cuenta.Value = "= Fields.numero_cuenta";
            // 
            // txt_descripcion_cuenta
            // 
            this.txt_descripcion_cuenta.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(2.3149999618530273D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.txt_descripcion_cuenta.Name = "txt_descripcion_cuenta";
            this.txt_descripcion_cuenta.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.5669999122619629D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_descripcion_cuenta.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_descripcion_cuenta.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_descripcion_cuenta.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_descripcion_cuenta.Value = "= Fields.det_cuenta";
            // 
            // txt_fecha
            // 
            this.txt_fecha.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6.8820002079010012D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.txt_fecha.Name = "txt_fecha";
            this.txt_fecha.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.9649999141693115D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_fecha.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_fecha.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_fecha.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_fecha.Value = "= Fields.fecha_asiento.ToString(\"dd/MM/yyyy\")";
            // 
            // txt_detalle_tipo_asiento
            // 
            this.txt_detalle_tipo_asiento.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.8469996452331543D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.txt_detalle_tipo_asiento.Name = "txt_detalle_tipo_asiento";
            this.txt_detalle_tipo_asiento.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.2059999704360962D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_detalle_tipo_asiento.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_detalle_tipo_asiento.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_detalle_tipo_asiento.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_detalle_tipo_asiento.Value = "= Trim(Fields.det_tipo_asiento_abr) ";
            // 
            // txt_nro_asiento
            // 
            this.txt_nro_asiento.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(10.052999496459961D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.txt_nro_asiento.Name = "txt_nro_asiento";
            this.txt_nro_asiento.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.0739998817443848D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_nro_asiento.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_nro_asiento.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_nro_asiento.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_nro_asiento.Value = "=Fields.numero_asiento";
            // 
            // Txt_descripcion_asiento
            // 
            this.Txt_descripcion_asiento.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(11.127000331878662D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.Txt_descripcion_asiento.Name = "Txt_descripcion_asiento";
            this.Txt_descripcion_asiento.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.5330002307891846D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.Txt_descripcion_asiento.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.Txt_descripcion_asiento.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.Txt_descripcion_asiento.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.Txt_descripcion_asiento.Value = "= Fields.descripcion";
            // 
            // txt_debito
            // 
            this.txt_debito.Format = "{0:N2}";
            this.txt_debito.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(15.659999847412109D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.txt_debito.Name = "txt_debito";
            this.txt_debito.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4200000762939453D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_debito.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_debito.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_debito.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_debito.Value = "= iif(Fields.anulado = False, Fields.debito, 0.00)";
            // 
            // txt_credito
            // 
            this.txt_credito.Format = "{0:N2}";
            this.txt_credito.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(18.079999923706055D), Telerik.Reporting.Drawing.Unit.Cm(0.10000000149011612D));
            this.txt_credito.Name = "txt_credito";
            this.txt_credito.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4889998435974121D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_credito.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_credito.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_credito.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_credito.Value = "= iif(Fields.anulado = False, Fields.credito, 0.00)";
            // 
            // pageFooterSection1
            // 
            this.pageFooterSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(1.3999999761581421D);
            this.pageFooterSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txt_transporte_debitos_abajo,
            this.txt_transporte_creditos_abajo,
            this.txt_titulo_transporte_abajo});
            this.pageFooterSection1.Name = "pageFooterSection1";
            // 
            // txt_transporte_debitos_abajo
            // 
            this.txt_transporte_debitos_abajo.Format = "{0:N2}";
            this.txt_transporte_debitos_abajo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(15.659999847412109D), Telerik.Reporting.Drawing.Unit.Cm(0.26600003242492676D));
            this.txt_transporte_debitos_abajo.Name = "txt_transporte_debitos_abajo";
            this.txt_transporte_debitos_abajo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4200000762939453D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_transporte_debitos_abajo.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_transporte_debitos_abajo.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_transporte_debitos_abajo.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_transporte_debitos_abajo.Value = "=norvetro.transporte_debitos_pagina_actual(PageExec(\"txt_debito\", Sum(iif(Fields.anu" +
    "lado = False, Fields.debito, 0.00))))";
            // 
            // txt_transporte_creditos_abajo
            // 
            this.txt_transporte_creditos_abajo.Format = "{0:N2}";
            this.txt_transporte_creditos_abajo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(18.079999923706055D), Telerik.Reporting.Drawing.Unit.Cm(0.26600003242492676D));
            this.txt_transporte_creditos_abajo.Name = "txt_transporte_creditos_abajo";
            this.txt_transporte_creditos_abajo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4889998435974121D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_transporte_creditos_abajo.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_transporte_creditos_abajo.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_transporte_creditos_abajo.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_transporte_creditos_abajo.Value = "=norvetro.transporte_creditos_pagina_actual(PageExec(\"txt_credito\", Sum(iif(Fields.a" +
    "nulado = False, Fields.credito, 0.00))))";
            // 
            // txt_titulo_transporte_abajo
            // 
            this.txt_titulo_transporte_abajo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(0.26600003242492676D));
            this.txt_titulo_transporte_abajo.Name = "txt_titulo_transporte_abajo";
            this.txt_titulo_transporte_abajo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.1600000858306885D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_transporte_abajo.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_transporte_abajo.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_titulo_transporte_abajo.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_transporte_abajo.Value = "TRANSPORTE:";
            // 
            // pageHeaderSection1
            // 
            this.pageHeaderSection1.Height = Telerik.Reporting.Drawing.Unit.Cm(2.5999999046325684D);
            this.pageHeaderSection1.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.txt_nombre_fantasia,
            this.txt_titulo,
            this.txt_nro_pagina,
            this.txt_titulo_nro_cuenta,
            this.txt_titulo_descripcion_cuenta,
            this.txt_titulo_debitos,
            this.txt_titulo_detalle,
            this.txt_titulo_asiento,
            this.txt_titulo_fecha,
            this.txt_titulo_creditos,
            this.shape1,
            this.txt_titulo_transporte_arriba,
            this.txt_transporte_debitos_arriba,
            this.textBox1});
            this.pageHeaderSection1.Name = "pageHeaderSection1";
            // 
            // txt_nombre_fantasia
            // 
            this.txt_nombre_fantasia.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D), Telerik.Reporting.Drawing.Unit.Cm(0.60000002384185791D));
            this.txt_nombre_fantasia.Name = "txt_nombre_fantasia";
            this.txt_nombre_fantasia.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6.2999997138977051D), Telerik.Reporting.Drawing.Unit.Cm(0.60000002384185791D));
            this.txt_nombre_fantasia.Style.Font.Bold = false;
            this.txt_nombre_fantasia.Style.Font.Italic = false;
            this.txt_nombre_fantasia.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_nombre_fantasia.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_nombre_fantasia.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_nombre_fantasia.TextWrap = false;
            this.txt_nombre_fantasia.Value = "= ToUpper(norvetro.Nombre_fantasia())";
            // 
            // txt_titulo
            // 
            this.txt_titulo.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6.8000001907348633D), Telerik.Reporting.Drawing.Unit.Cm(0.60000002384185791D));
            this.txt_titulo.Multiline = false;
            this.txt_titulo.Name = "txt_titulo";
            this.txt_titulo.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(7.2999997138977051D), Telerik.Reporting.Drawing.Unit.Cm(0.60000002384185791D));
            this.txt_titulo.Style.Font.Bold = false;
            this.txt_titulo.Style.Font.Italic = false;
            this.txt_titulo.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Center;
            this.txt_titulo.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo.Style.Visible = true;
            this.txt_titulo.TextWrap = false;
            this.txt_titulo.Value = "=norvetro.Espacios_Cadena(\"DIARIO GENERAL EN \" + Parameters.parametro_1.Value, 1)";
            // 
            // txt_nro_pagina
            // 
            this.txt_nro_pagina.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(14.199999809265137D), Telerik.Reporting.Drawing.Unit.Cm(0.60000002384185791D));
            this.txt_nro_pagina.Name = "txt_nro_pagina";
            this.txt_nro_pagina.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(6.3690004348754883D), Telerik.Reporting.Drawing.Unit.Cm(0.60000002384185791D));
            this.txt_nro_pagina.Style.Font.Bold = false;
            this.txt_nro_pagina.Style.Font.Italic = false;
            this.txt_nro_pagina.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_nro_pagina.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_nro_pagina.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_nro_pagina.Style.Visible = true;
            this.txt_nro_pagina.TextWrap = false;
            this.txt_nro_pagina.Value = "= \"Hoja: \" + CStr(PageNumber) \r\n\r\n";
            // 
            // txt_titulo_nro_cuenta
            // 
            this.txt_titulo_nro_cuenta.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D), Telerik.Reporting.Drawing.Unit.Cm(1.2999999523162842D));
            this.txt_titulo_nro_cuenta.Name = "txt_titulo_nro_cuenta";
            this.txt_titulo_nro_cuenta.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.9149999618530273D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_nro_cuenta.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_nro_cuenta.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_titulo_nro_cuenta.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_nro_cuenta.Value = "Nr. CUENTA";
            // 
            // txt_titulo_descripcion_cuenta
            // 
            this.txt_titulo_descripcion_cuenta.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(2.3149999618530273D), Telerik.Reporting.Drawing.Unit.Cm(1.2999999523162842D));
            this.txt_titulo_descripcion_cuenta.Name = "txt_titulo_descripcion_cuenta";
            this.txt_titulo_descripcion_cuenta.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.5669999122619629D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_descripcion_cuenta.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_descripcion_cuenta.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_titulo_descripcion_cuenta.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_descripcion_cuenta.Value = "D E S C R I P C I O N";
            // 
            // txt_titulo_debitos
            // 
            this.txt_titulo_debitos.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(15.659999847412109D), Telerik.Reporting.Drawing.Unit.Cm(1.2999999523162842D));
            this.txt_titulo_debitos.Name = "txt_titulo_debitos";
            this.txt_titulo_debitos.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4200000762939453D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_debitos.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_debitos.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_titulo_debitos.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_debitos.Value = "DEBITOS\r\n";
            // 
            // txt_titulo_detalle
            // 
            this.txt_titulo_detalle.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(11.128000259399414D), Telerik.Reporting.Drawing.Unit.Cm(1.2999999523162842D));
            this.txt_titulo_detalle.Name = "txt_titulo_detalle";
            this.txt_titulo_detalle.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(4.5320000648498535D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_detalle.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_detalle.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_titulo_detalle.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_detalle.Value = "D  E  T  A  L  L  E\r\n";
            // 
            // txt_titulo_asiento
            // 
            this.txt_titulo_asiento.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(8.8469996452331543D), Telerik.Reporting.Drawing.Unit.Cm(1.2999999523162842D));
            this.txt_titulo_asiento.Name = "txt_titulo_asiento";
            this.txt_titulo_asiento.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.2799999713897705D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_asiento.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_asiento.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_titulo_asiento.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_asiento.Value = "A  S  I  E  N  T O \r\n";
            // 
            // txt_titulo_fecha
            // 
            this.txt_titulo_fecha.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(6.8820002079010012D), Telerik.Reporting.Drawing.Unit.Cm(1.2999999523162842D));
            this.txt_titulo_fecha.Name = "txt_titulo_fecha";
            this.txt_titulo_fecha.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(1.9649999141693115D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_fecha.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_fecha.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Left;
            this.txt_titulo_fecha.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_fecha.Value = "FECHA\r\n";
            // 
            // txt_titulo_creditos
            // 
            this.txt_titulo_creditos.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(18.079999923706055D), Telerik.Reporting.Drawing.Unit.Cm(1.2999999523162842D));
            this.txt_titulo_creditos.Name = "txt_titulo_creditos";
            this.txt_titulo_creditos.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4889998435974121D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_creditos.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_creditos.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_titulo_creditos.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_creditos.Value = "CREDITOS\r\n";
            // 
            // shape1
            // 
            this.shape1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(0.40000000596046448D), Telerik.Reporting.Drawing.Unit.Cm(1.7999999523162842D));
            this.shape1.Name = "shape1";
            this.shape1.ShapeType = new Telerik.Reporting.Drawing.Shapes.LineShape(Telerik.Reporting.Drawing.Shapes.LineDirection.EW);
            this.shape1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(20.169000625610352D), Telerik.Reporting.Drawing.Unit.Cm(0.20000000298023224D));
            // 
            // txt_titulo_transporte_arriba
            // 
            this.txt_titulo_transporte_arriba.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(13.5D), Telerik.Reporting.Drawing.Unit.Cm(2D));
            this.txt_titulo_transporte_arriba.Name = "txt_titulo_transporte_arriba";
            this.txt_titulo_transporte_arriba.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.1600000858306885D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_titulo_transporte_arriba.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_titulo_transporte_arriba.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_titulo_transporte_arriba.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_titulo_transporte_arriba.Value = "TRANSPORTE:";
            // 
            // txt_transporte_debitos_arriba
            // 
            this.txt_transporte_debitos_arriba.Format = "{0:N2}";
            this.txt_transporte_debitos_arriba.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(15.659999847412109D), Telerik.Reporting.Drawing.Unit.Cm(2D));
            this.txt_transporte_debitos_arriba.Name = "txt_transporte_debitos_arriba";
            this.txt_transporte_debitos_arriba.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4200000762939453D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.txt_transporte_debitos_arriba.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.txt_transporte_debitos_arriba.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.txt_transporte_debitos_arriba.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.txt_transporte_debitos_arriba.Value = "=norvetro.transporte_debitos_pagina_anterior(PageNumber)";
            // 
            // textBox1
            // 
            this.textBox1.Format = "{0:N2}";
            this.textBox1.Location = new Telerik.Reporting.Drawing.PointU(Telerik.Reporting.Drawing.Unit.Cm(18.079999923706055D), Telerik.Reporting.Drawing.Unit.Cm(2D));
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new Telerik.Reporting.Drawing.SizeU(Telerik.Reporting.Drawing.Unit.Cm(2.4889998435974121D), Telerik.Reporting.Drawing.Unit.Cm(0.5D));
            this.textBox1.Style.Font.Size = Telerik.Reporting.Drawing.Unit.Point(8D);
            this.textBox1.Style.TextAlign = Telerik.Reporting.Drawing.HorizontalAlign.Right;
            this.textBox1.Style.VerticalAlign = Telerik.Reporting.Drawing.VerticalAlign.Top;
            this.textBox1.Value = "=norvetro.transporte_creditos_pagina_anterior(PageNumber)";
            // 
            // informe_libro_diario
            // 
            this.DataSource = this.jsonDataSource1;
            group1.GroupFooter = this.groupFooterSection;
            group1.GroupHeader = this.groupHeaderSection;
            group1.Groupings.Add(new Telerik.Reporting.Grouping("= Fields.mes_asiento"));
            group1.Name = "mes_asiento";
            this.Groups.AddRange(new Telerik.Reporting.Group[] {
            group1});
            this.Items.AddRange(new Telerik.Reporting.ReportItemBase[] {
            this.groupHeaderSection,
            this.groupFooterSection,
            this.detail,
            this.pageFooterSection1,
            this.pageHeaderSection1});
            this.Name = "informe_libro_diario";
            this.PageNumberingStyle = Telerik.Reporting.PageNumberingStyle.ResetNumberingAndCount;
            this.PageSettings.ContinuousPaper = false;
            this.PageSettings.Landscape = false;
            this.PageSettings.Margins = new Telerik.Reporting.Drawing.MarginsU(Telerik.Reporting.Drawing.Unit.Mm(0D), Telerik.Reporting.Drawing.Unit.Mm(0D), Telerik.Reporting.Drawing.Unit.Mm(0D), Telerik.Reporting.Drawing.Unit.Mm(0D));
            this.PageSettings.PaperKind = System.Drawing.Printing.PaperKind.A4;
            reportParameter1.Name = "parametro_1";
            reportParameter1.Value = "=\"\"";
            reportParameter2.Name = "parametro_2";
            reportParameter2.Value = "=\"\"";
            reportParameter3.Name = "parametro_3";
            reportParameter3.Value = "=\"\"";
            this.ReportParameters.Add(reportParameter1);
            this.ReportParameters.Add(reportParameter2);
            this.ReportParameters.Add(reportParameter3);
            styleRule1.Selectors.AddRange(new Telerik.Reporting.Drawing.ISelector[] {
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.TextBox)),
            new Telerik.Reporting.Drawing.TypeSelector(typeof(Telerik.Reporting.CheckBox))});
            styleRule1.Style.Padding.Left = Telerik.Reporting.Drawing.Unit.Point(2D);
            styleRule1.Style.Padding.Right = Telerik.Reporting.Drawing.Unit.Point(2D);
            this.StyleSheet.AddRange(new Telerik.Reporting.Drawing.StyleRule[] {
            styleRule1});
            this.Width = Telerik.Reporting.Drawing.Unit.Cm(20.849000930786133D);
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
        private DetailSection detail;
        private PageFooterSection pageFooterSection1;
        private PageHeaderSection pageHeaderSection1;
        private TextBox txt_nombre_fantasia;
        private TextBox txt_nro_pagina;
        /// <summary>
        /// The title is "DIARIO GENERAL EN " plus parametro_1, passed through
        /// norvetro.Espacios_Cadena with 1. All three parameters default to an empty string, so
        /// without a value the title ends at "EN ".
        /// </summary>
        private TextBox txt_titulo;
        private JsonDataSource jsonDataSource1;
        private TextBox txt_nro_cuenta;
        private TextBox txt_descripcion_cuenta;
        private TextBox txt_fecha;
        private TextBox txt_detalle_tipo_asiento;
        private TextBox txt_nro_asiento;
        private TextBox Txt_descripcion_asiento;
        private TextBox txt_debito;
        private TextBox txt_credito;
        private TextBox txt_titulo_nro_cuenta;
        private TextBox txt_titulo_descripcion_cuenta;
        private TextBox txt_titulo_debitos;
        private TextBox txt_titulo_detalle;
        private TextBox txt_titulo_asiento;
        private TextBox txt_titulo_fecha;
        private TextBox txt_titulo_creditos;
        private Shape shape1;
        /// <summary>
        /// The footer carry totals sum this page's debits and credits through PageExec and pass
        /// them to norvetro, and they repeat the detail rule that voided entries count as zero. If
        /// that rule changes in txt_debito or txt_credito, it must change here too, or the carried
        /// totals stop matching the printed rows.
        /// </summary>
        private TextBox txt_transporte_debitos_abajo;
        private TextBox txt_transporte_creditos_abajo;
        private TextBox txt_titulo_transporte_abajo;
        /// <summary>
        /// The header carry values ask norvetro for the totals of the page before, keyed by
        /// PageNumber, so they depend on the footer values having been recorded first.
        /// </summary>
        private TextBox txt_transporte_debitos_arriba;
        private TextBox txt_titulo_transporte_arriba;
        /// <summary>
        /// The credit counterpart of txt_transporte_debitos_arriba, reading
        /// norvetro.transporte_creditos_pagina_anterior(PageNumber) in the header.
        /// </summary>
        private TextBox textBox1;
        private GroupHeaderSection groupHeaderSection;
        /// <summary>
        /// Its PageBreak.After starts each mes_asiento group on a new page.
        /// </summary>
        private GroupFooterSection groupFooterSection;
    }
}

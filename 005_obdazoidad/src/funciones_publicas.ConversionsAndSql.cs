using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using System.Linq;

using Telerik.WinControls.UI;
using Telerik.WinControls;
using Telerik.Reporting;
using Telerik.Reporting.Processing;

using System.Data.SqlClient;
using LanvoDex;
using LanvoDex.Graphics;
using System.Net.Mime;

namespace obdazoidad
{
public partial class funciones_publicas
{

    // INICIO FUNCIONES DE FORMULARIOS (VENTANAS)


    // ACA NOMBRO A LA "OBJETO FUNCIONES!!"
    // CREA EL RADPAGEVIWEW
    public RadPageViewPage crea_rad_pageview_page(string par_name, int par_tabindex, string par_texto)
    {
        RadPageViewPage obj = new RadPageViewPage();
        obj.Name = par_name;
        obj.AutoSize = false;
        obj.TabIndex = par_tabindex;
        obj.Text = par_texto;

        return obj;
    }

    //ESTA FUNCION ME CREA EL OBJ NECESARIO PARA DARLE FUNCIONALIDAD A UN PAGEVIEW (VENTANA). X ES PREDETERMINADO EL OBJETO "TABFORM1"
    //CON ESTO ME EVITO ESCRIBIR TANTAS LINEAS DE CODIGO...!!
    public RadPageViewStripElement crea_RadPageViewStripElement(RadPageView par_RadPageView, System.Windows.Forms.MouseButtons par_ActionMouseButton, StripViewNewItemVisibility par_NewItemVisibility,
                                                                bool par_ShowItemCloseButton, bool par_ShowHorizontalLine, bool par_ShowItemPinButton, bool par_ShowKeyboardCues, string par_ToolTipText)
    {
        RadPageViewStripElement obj = par_RadPageView.ViewElement as RadPageViewStripElement;
        obj.ActionMouseButton = par_ActionMouseButton;
        obj.NewItemVisibility = par_NewItemVisibility;
        obj.ShowItemCloseButton = par_ShowItemCloseButton;
        obj.ShowHorizontalLine = par_ShowHorizontalLine;
        obj.ShowItemPinButton = par_ShowItemPinButton;
        obj.ShowKeyboardCues = par_ShowKeyboardCues;
        obj.NewItem.ToolTipText = par_ToolTipText;

        return obj;
    }
    
    // FIN FUNCIONES DE FORMULARIOS (VENTANAS)

    // **********************************************************************************************************************************************************

 
    // INICIO FUNCIONES ENVIO DE EMAIL


    public bool envia_email(string[] par_ruta_nombre_archivo_enviar, string par_servidor_smtp, string par_usuario_smtp, string par_contraseña_smtp, bool par_enable_ssl, int par_puerto, string par_direccion_email_origen, string par_direccion_email_destino, string par_asunto, string par_texto_mensaje)
    {
        try
        {
            // uso la "clase" SmtpClient para armar el "servidor" de envio de email
            System.Net.Mail.SmtpClient o_servidor_smtp = new System.Net.Mail.SmtpClient();
            o_servidor_smtp.Host = par_servidor_smtp.Trim(); // se le indica el servidor
            o_servidor_smtp.Port = par_puerto; // se le indica el puerto
            o_servidor_smtp.EnableSsl = par_enable_ssl;// se le indica si le gusta o no que se use la transacion encriptada
            o_servidor_smtp.UseDefaultCredentials = false; // si o no que use el usuario por defecto.. depende del servidor
            o_servidor_smtp.Credentials = new NetworkCredential(par_usuario_smtp, par_contraseña_smtp); // le paso el usuario y la contraseña
            o_servidor_smtp.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;

            // uso la "clase" MailMessage para facilitarme, componer el email

            System.Net.Mail.MailMessage o_mensaje = new System.Net.Mail.MailMessage();
            o_mensaje.IsBodyHtml = true; // el formato del cuerpo del mensaje... quiero en TXT o en HTML
            o_mensaje.Priority = System.Net.Mail.MailPriority.Normal; // la urgencia del sistema... 
            o_mensaje.From = new System.Net.Mail.MailAddress(par_direccion_email_origen.Trim()); // el servidor me pregunta quien envia el email...
            o_mensaje.Subject = par_asunto.Trim(); // le asigno el tema del email
            o_mensaje.Body = par_texto_mensaje.Trim(); // le asigno el mensaje del email

            o_mensaje.To.Add(new System.Net.Mail.MailAddress(par_direccion_email_destino.Trim())); // le asigno el email destino

            // aca "importo los archivos que van como adjuntos"
            for (int i = 0;i<par_ruta_nombre_archivo_enviar.Length;i++)
            {
                string s_ruta_nombre_archivo_enviar = par_ruta_nombre_archivo_enviar[i];
                o_mensaje.Attachments.Add(new System.Net.Mail.Attachment(s_ruta_nombre_archivo_enviar));

            }

            accede_barra_de_estado(0, 100, 100, 0, "ENVIANDO EMAIL...");
            Application.DoEvents();
            // envio el email
            try
            {
                o_servidor_smtp.Send(o_mensaje);
            }
            finally
            {
                // elimino los adjuntos
                o_mensaje.Attachments.Dispose();

                // elimino los objetos...
                o_mensaje.Dispose();
                o_servidor_smtp.Dispose();
            }

            accede_barra_de_estado(0, 0, 0,0, "");
            return true;
        }
        catch (Exception ex)
        {
            accede_barra_de_estado(0, 0,0,0, "");
            Application.DoEvents();
           mensaje_error("No se pudo enviar el Email: " + ex.Message.Trim(), "");
            Clipboard.SetText(ex.Message.Trim());
            return false;
        }
    } // envia_email


    // FIN FUNCIONES ENVIO DE EMAIL


    // **********************************************************************************************************************************************************
    // INICIO FUNCIONES DE EVENTOS


    public void minimiza_maximiza(object sender, EventArgs e)
    {
        if (sender is RadForm)
        {
            RadForm f = (RadForm)sender;
            if (f.WindowState == FormWindowState.Minimized)
            {
            }
            if (f.WindowState == FormWindowState.Normal)
            {
            }
        }
    }


    // FIN FUNCIONES DE EVENTOS

    // **********************************************************************************************************************************************************
    // INICIO FUNCIONES INFORMES REPORTVIEW

    public string copias_informes(string numero_copia)
    {
        if (Convert.ToInt32(numero_copia) == 1)
        {
            return "ORIGINAL";
        }
        else { if (Convert.ToInt32(numero_copia) == 2) { return "DUPLICADO"; } 
            else { if (Convert.ToInt32(numero_copia) == 3) { return "TRIPLICADO"; } 
            else { if (Convert.ToInt32(numero_copia) == 4) { return "CUADRUPLICADO"; } 
            else { if (Convert.ToInt32(numero_copia) == 5) { return "QUINTUPLICADO"; } 
            else { if (Convert.ToInt32(numero_copia) == 6) { return "SEXTUPLICADO"; } }
            } } }
        }


        return "";
    }

    // FIN FUNCIONES INFORMES REPORTVIEW

    // **********************************************************************************************************************************************************
    // INICIO FUNCIONES DE DATATABLE



    // FUNCION PARA RENOMBRAR LA DATATABLE
    public DataTable renombra_datatable_column(DataTable tabla_modificar, string columna_buscar, string nuevo_nombre_columna)
    {
        // renombra la tabla
        tabla_modificar.Columns.Remove(columna_buscar.Trim());
        tabla_modificar.Columns[nuevo_nombre_columna.Trim()].ColumnName = columna_buscar.Trim();
        tabla_modificar.AcceptChanges();

        return tabla_modificar;
    }


    // FIN FUNCIONES DE DATATABLE

    // **********************************************************************************************************************************************************
    // INICIO FUNCIONES TELERIK

    //FUNCION PARA CREAR RADDESKTOPALERT
    public RadDesktopAlert crea_rad_desktopalert(string CaptionText, string ContentText, bool autoclose, int autoclose_delay, bool ShowOptionsButton, bool ShowCloseButton, bool ShowPinButtonm, bool CanMove, int Opacity, AlertScreenPosition Posicion)
    {

        RadDesktopAlert o_alerta = new RadDesktopAlert();
        o_alerta.AutoClose = autoclose;
        o_alerta.AutoCloseDelay = autoclose_delay;
        o_alerta.ThemeName = Globales.var_tema;
        o_alerta.ShowOptionsButton = ShowOptionsButton;
        o_alerta.ShowCloseButton = ShowCloseButton;
        o_alerta.ShowPinButton = ShowPinButtonm;
        o_alerta.CanMove = CanMove;
        o_alerta.CaptionText = CaptionText;
        o_alerta.ContentText = ContentText;
        o_alerta.Opacity = (float)Opacity;
        o_alerta.ScreenPosition = Posicion;

        return o_alerta;
    }



    //FUNCION PARA CREAR RADRADIOBUTTON
    public RadRadioButton crea_rad_radiobutton(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto,
                                         string par_nombre_fte, float par_tamaño_fte, System.Drawing.FontStyle par_estilo_fte, System.Drawing.ContentAlignment par_alineacion)
    {
        RadRadioButton o_objeto = new RadRadioButton();
        o_objeto.AutoSize = false;
        o_objeto.Location = new System.Drawing.Point(par_izquierda, par_arriba);
        o_objeto.Size = new System.Drawing.Size(par_ancho, par_alto);
        o_objeto.Font = new System.Drawing.Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        o_objeto.ThemeName = Globales.var_tema;
        o_objeto.Text = par_texto;
        o_objeto.TextAlignment = par_alineacion;
        o_objeto.Name = par_name;
        o_objeto.TabIndex = par_tabindex;

        return o_objeto;
    }

    //FUNCION PARA CREAR RADCHECKBOX
    public RadCheckBox crea_rad_checkbox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, 
                                         string par_nombre_fte, float par_tamaño_fte, System.Drawing.FontStyle par_estilo_fte, System.Drawing.ContentAlignment par_alineacion_texto
        , System.Drawing.ContentAlignment par_ubicacion_texto = System.Drawing.ContentAlignment.MiddleLeft)
    {
        RadCheckBox o_objeto = new RadCheckBox();
        o_objeto.AutoSize = false;
        o_objeto.Location = new System.Drawing.Point(par_izquierda, par_arriba);
        o_objeto.Size = new System.Drawing.Size(par_ancho, par_alto);
        o_objeto.Font = new System.Drawing.Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        o_objeto.ThemeName = Globales.var_tema;
        o_objeto.Text = par_texto;
        o_objeto.TextAlignment = par_alineacion_texto;
        o_objeto.Name = par_name;
        o_objeto.CheckAlignment = par_ubicacion_texto;
        o_objeto.TabIndex = par_tabindex;

        return o_objeto;
    }

    public RadCheckedListBox crea_Rad_CheckedListBox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, string par_nombre_fte, float par_tamaño_fte, System.Drawing.FontStyle par_estilo_fte)
    {
        RadCheckedListBox o_objeto = new RadCheckedListBox();
        o_objeto.AutoSize = false;
        o_objeto.Location = new System.Drawing.Point(par_izquierda, par_arriba);
        o_objeto.Size = new System.Drawing.Size(par_ancho, par_alto);
        o_objeto.Font = new System.Drawing.Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        o_objeto.ThemeName = Globales.var_tema;
        o_objeto.Text = par_texto;
        o_objeto.CheckBoxesAlignment = Telerik.WinControls.UI.CheckBoxesAlignment.Left;
        o_objeto.Name = par_name;
        o_objeto.TabIndex = par_tabindex;

        return o_objeto;
    }

    // FIN FUNCIONES TELERIK

    // **********************************************************************************************************************************************************
    // INICIO FUNCIONES FECHAS



    public string convierte_string_datetime_a_string_date(string fecha_hora)
    {
        return fecha_hora.Substring(0, 10);
    }

    // convierte fecha tipo string JULIANA!!! ejemplo:::> 20151221 en fecha Latina
    public string convierte_string_fecha_juliano_a_fecha_string(string fecha_juliana)
    {
        try
        {
            string s_anio;
            string s_mes;
            string s_dia;

            s_anio = fecha_juliana.Substring(0, 4);//AÑO
            s_mes = fecha_juliana.Substring(4, 2);//MES
            s_dia = fecha_juliana.Substring(6, 2);//DIA
            return s_dia + "/" + s_mes + "/" + s_anio;
        }
        catch (Exception EX)
        {
            mensaje_informacion(EX.Message.Trim(), "");
            return "";
        }
        
    }

    // convierte una fecha date de la forma dd/mm/aaaa a su equivalente juliano int32
    public int convierte_string_date_a_int_date_juliano(string fecha)
    {
        string s_anio;
        string s_mes;
        string s_dia;
        string s_fecha_juliana;

       
        s_anio = fecha.Substring(6, 4);
        s_mes = fecha.Substring(3, 2);
        s_dia = fecha.Substring(0, 2);
        s_fecha_juliana = s_anio.Trim() + s_mes.Trim() + s_dia.Trim();
        return Convert.ToInt32(s_fecha_juliana);
    }

    // obtiene fecha y hora tipo DATETIME, covierte en string dd/mm/aaaa
    public string convierte_datetime_a_string_date(DateTime fecha_hora)
    {
        string s_fecha;

        string s_año;
        string s_mes;
        string s_dia;

        s_año = fecha_hora.Year.ToString().Trim().PadLeft(4, '0');
        s_mes = fecha_hora.Month.ToString().Trim().PadLeft(2, '0');
        s_dia = fecha_hora.Day.ToString().Trim().PadLeft(2, '0');

        s_fecha = s_dia.Trim() + '/' + s_mes.Trim() + '/' + s_año.Trim();

        return s_fecha;
    }

    // obtiene fecha y hora tipo DATETIME, covierte en INT64 en fecha Juliana + hora (20151224163059 = 2015 AÑO 12 MES 24 DIA 16 hs 30 min 59 seg)
    public long convierte_datetime_a_long_juliano(DateTime fecha_hora)
    {
        string s_fecha;

        string s_año;
        string s_mes;
        string s_dia;
        string s_hora;
        string s_minuto;
        string s_segundo;
        
        s_año = fecha_hora.Year.ToString().Trim().PadLeft(4,'0');
        s_mes = fecha_hora.Month.ToString().Trim().PadLeft(2, '0');
        s_dia = fecha_hora.Day.ToString().Trim().PadLeft(2, '0');
        s_hora = fecha_hora.Hour.ToString().Trim().PadLeft(2, '0');
        s_minuto = fecha_hora.Minute.ToString().Trim().PadLeft(2, '0');
        s_segundo = fecha_hora.Second.ToString().Trim().PadLeft(2, '0');

        s_fecha = s_año.Trim() + s_mes.Trim() + s_dia.Trim() + s_hora.Trim() + s_minuto.Trim() + s_segundo.Trim();

        return long.Parse(s_fecha);
    }

    // obtiene fecha y hora tipo DATETIME, covierte en INT64 en fecha Juliana (20251231 = 2025 AÑO 12 MES 31 DIA)
    public long convierte_datetime_a_date_long_juliano(DateTime fecha_hora)
    {
        string s_fecha_juliana;

        string s_año;
        string s_mes;
        string s_dia;

        s_año = fecha_hora.Year.ToString().Trim().PadLeft(4, '0');
        s_mes = fecha_hora.Month.ToString().Trim().PadLeft(2, '0');
        s_dia = fecha_hora.Day.ToString().Trim().PadLeft(2, '0');

        s_fecha_juliana = s_año.Trim() + s_mes.Trim() + s_dia.Trim();

        return long.Parse(s_fecha_juliana);
    }

    // FIN FUNCIONES FECHAS

    // *********************************************************************************************************************************************************
    // INICIO FUNCIONES PICTURE TO BASE64 // IMAGENES
    public String ToBase64String(Image image)
    {
        String imageBase64 = string.Empty;
        System.IO.MemoryStream stream = new System.IO.MemoryStream();
        image.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
        stream.Position = 0;
        byte[] imageBytes = stream.ToArray();
        stream.Close();
        imageBase64 = Convert.ToBase64String(imageBytes);
        imageBytes = null;

        return imageBase64;
    }

    // FIN FUNCIONES PICTURE TO BASE64 // IMAGENES
    // *********************************************************************************************************************************************************
    // INICIO FUNCIONES CODIGO DE BARRAS
    public string genera_texto_codigo_barras(string texto_codigo_barras)
    {
        // este codigo de barras debe generar con tipo de lectura "i2of5"
        // largo pardo
        int i = 0;
        int suma_impar = 0;
        int suma_par = 0;
        int multiplicacion = 0;
        int simestra_num = 0;
        int intag = 0;
        string texto_final = "";

        //for para sumar la asuma par
        for (i = 0; i <= (texto_codigo_barras.Length - 1); i = i + 2)
        {
            suma_par = suma_par + Convert.ToInt32(texto_codigo_barras.Trim().Substring(i, 1));
        }

        //multiplicacion para sacar el numero constante para sacar los impares
        multiplicacion = suma_par * 3;

        //for para sumar la asuma impar
        for (i = 1; i <= (texto_codigo_barras.Length - 1); i = i + 2)
        {
            suma_impar = suma_impar + Convert.ToInt32(texto_codigo_barras.Trim().Substring(i, 1));
        }

        //  intaga = suma impar + constante par;
        intag = multiplicacion + suma_impar;

        //for para sacar el codigo verificador
        for (int simi = 1; simi <= 9; simi++)
        {
            int si = intag + simi;
            if ((si % 10) == 0)
            {
                simestra_num = simi;
                break;
            }
        }

        // unimos el código y veridicador en un texto
        texto_final = texto_codigo_barras.Trim() + simestra_num.ToString().Trim();

        // esto es necesario cuando los numeros de entrada no son pares...
        // arroja error en le momento de generar el codigo de barras
        if ((texto_final.Trim().Length % 2) == 0)
        {
            return texto_final;
        }
        else
        {
            return "0" +  texto_final.Trim();
        }

      
    }
    // FIN FUNCIONES CODIGO DE BARRAS
    // *********************************************************************************************************************************************************
    // INICIO FUNCIONES CREATE PDF


    private Stream CreateStream(string name, 
    string fileNameExtension, Encoding encoding, 
    string mimeType, bool willSeek)
    {
        Stream stream = new MemoryStream();
        m_streams.Add(stream);
        return stream;
    }

    // FIN FUNCIONES CREATE PDF

    // **********************************************************************************************************************************************************
    // INICIO FUNCIONES UTILIDADES

    // funcion para transformar un IEnumerable en algo tipo datatable
    // esto es muy util para LINQ!!

    public static DataTable ToDataTable<T>(IEnumerable<T> source)
    {
        var properties = typeof(T).GetProperties();

        // Prepare the table
        var table = new DataTable();

        // Create appropriate DataColumns
        foreach (var pi in properties)
        {
            table.Columns.Add(pi.Name, pi.PropertyType);
        }
        // Fill the table with data
        foreach (var item in source)
        {
            var row = table.NewRow();

            foreach (var pi in properties)
            {
                row[pi.Name] = pi.GetValue(item, null);
            }

            table.Rows.Add(row);
        }

        return table;
    }

    // SIMPLE PERO NO BORRAR!!
    public string reemplaza_caracteres_especiales_sql(string cadena)
    {
        cadena = cadena.Replace("'", "''");
        cadena = cadena.Replace("*/", "");
        cadena = cadena.Replace("/*", "");
        return cadena;
    }

    /*CLAVE!!!! LINQ DATATABLE*/

    public DataTable linq_to_datatable<T>(IEnumerable<T> varlist)
    {
        DataTable dtReturn = new DataTable();

        PropertyInfo[] oProps = null;

        if (varlist == null) return dtReturn;

        foreach (T rec in varlist)
        {
            // Use reflection to get property names, to create table, Only first time, others will follow

            if (oProps == null)
            {
                oProps = ((Type)rec.GetType()).GetProperties();

                foreach (PropertyInfo pi in oProps)
                {
                    Type colType = pi.PropertyType;

                    if ((colType.IsGenericType) && (colType.GetGenericTypeDefinition()
                        == typeof(Nullable<>)))
                    {
                        colType = colType.GetGenericArguments()[0];
                    }

                    dtReturn.Columns.Add(new DataColumn(pi.Name, colType));
                }
            }

            DataRow dr = dtReturn.NewRow();

            foreach (PropertyInfo pi in oProps)
            {
                dr[pi.Name] = pi.GetValue(rec, null) == null ? DBNull.Value : pi.GetValue
                (rec, null);
            }

            dtReturn.Rows.Add(dr);
        }
        return dtReturn;
    }

    // FIN FUNCIONES UTILIDADES

    // **********************************************************************************************************************************************************
    // INICIO FUNCIONES ENCRIPTACION

    // esta funcion resuelve la encriptación y devuelve la cadena cifrada
    public string Encriptar(string texto)
    {
        try
        {
            string secretkey = "<CLAVE_SECRETA>"; // aca se asigna la clave del objeto "quien se encarga" de decodificar el texto

            byte[] keyArray;
            byte[] Arreglo_a_Cifrar = UTF8Encoding.UTF8.GetBytes(texto);

            //Se utilizan las clases de encriptación provistas por el Framework
            //La clave se obtiene del hash de 128 bits de la contraseña
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(secretkey));
            hashmd5.Clear();

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateEncryptor();
            byte[] ArrayResultado = cTransform.TransformFinalBlock(Arreglo_a_Cifrar, 0, Arreglo_a_Cifrar.Length);
            tdes.Clear();
            //se retorna, encadenando el resultado en la cadena segun el "sistema de codificacion"
            return Convert.ToBase64String(ArrayResultado, 0, ArrayResultado.Length);
        }
        catch (Exception ex)
        {

            mensaje_error(ex.Message, "");
            return null;
        }

    } // FIN Encriptar

    // esta funcion resuelve la Desencriptación y devuelve texto claro
    public string Desencriptar(string textoEncriptado)
    {
        try
        {
            string secretkey = "<CLAVE_SECRETA>"; // aca se asigna la clave del objeto "quien se encarga" de decodificar el texto

            byte[] keyArray;

            // aca convierto la cadena del array "textoEncriptado" a un array bytes
            byte[] Array_a_Descifrar = Convert.FromBase64String(textoEncriptado);

            //Se utilizan las clases de encriptación provistas por el Framework
            MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
            keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes(secretkey));
            hashmd5.Clear();

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            ICryptoTransform cTransform = tdes.CreateDecryptor();
            byte[] resultado = cTransform.TransformFinalBlock(Array_a_Descifrar, 0, Array_a_Descifrar.Length);
            tdes.Clear();

            // me devuelve la cadena en formato original
            return UTF8Encoding.UTF8.GetString(resultado);
        }
        catch (Exception ex)
        {
            mensaje_error(ex.Message, "");
            return null;
        }

    }

    //FIN ENCRIPTACION


    // INICIO VALIDA DOC

    /*CODIGO DE VALIDAR CUIT*/
    // tiene dos parametro.. el primero es el CUIT y le segundo es
    // si el cuit se pasa con o sin separadores "-"
    public bool valida_cuit(string par_numero_cuit_validar, bool par_con_separadores =  true)
    {
        try
        {
            string numero_cuit_validar = "";
            if (par_con_separadores)
            {
                // remueve los separadores del cuit para poder usarlo en la validacion
                numero_cuit_validar = par_numero_cuit_validar.Replace("-", string.Empty);
            }
            else
            {
                numero_cuit_validar = par_numero_cuit_validar;
            }

            // verifica que sea un cuit y que tenga al menos 11 digitos
            if (numero_cuit_validar.Length < 11)
            {
                return false;
            }

            //Comienza con la validacion
            //Coeficientes para multiplicar cada dígito ingresado del CUIT
            int[] coeficientes = { 5, 4, 3, 2, 7, 6, 5, 4, 3, 2 };
            //Se genera un array de caracteres para recorrer cada digito del CUIT
            char[] caracteres = numero_cuit_validar.ToCharArray();
            //Se inicializa un acumulador para sumar los productos
            // de r(i) * c[i] --->>> c[i] = coeficientes
            int sumatotal = 0;

            //Ciclo de sumatoria multiplicacion
            for (int i = 0; i < coeficientes.Length; i++)
            {
                sumatotal += int.Parse(caracteres[i].ToString().Trim()) * coeficientes[i];
            }

            // saco el residuo funcion mod
            int residuo = sumatotal % 11;

            int digito_verificador = residuo == 0 ? 0 : residuo == 1 ? 9 : 11 - residuo; // el % es el "mod"

            // convierto el digito a string y comparo
            if (Convert.ToString(digito_verificador).Trim() == numero_cuit_validar.Substring(10, 1).Trim())
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        catch (Exception ex)
        {

            mensaje_error(ex.Message, "");
            return false;
        }

    } // Fin valida_cuit

    // FIN VALIDA DOC
    //********************************************************************************************************************
    // BASE DE DATOS

    //SQL COMMAND PARA TRANSACCIONES
    // libcon1_transaction NO CIERRA!! DEBE CERRARSE FUERA DESDE EL POST!!!
         public SqlDataReader libcon1_transaction(SqlCommand par_sql_command, string par_consulta)
        {

            accede_barra_de_estado(0, 2,1,1, "");
            par_sql_command.CommandText = par_consulta;
            accede_barra_de_estado(0, 2, 2, 2, "");
            SqlDataReader o_lector_datos = par_sql_command.ExecuteReader();
       
        accede_barra_de_estado(0, 0, 0, 0, "");

            return o_lector_datos;

        } // libcon1_transaction


    //SIN SQL COMMAND


    public SqlDataReader libcon1(SqlConnection par_coneccion_sql, string par_consulta)
    {
        try
        {

            accede_barra_de_estado(0, 2, 1, 1, "");
            SqlCommand o_sql_command = new SqlCommand(par_consulta, par_coneccion_sql);
            o_sql_command.CommandTimeout = 99999;
            accede_barra_de_estado(0, 2, 2, 2, "");
            SqlDataReader o_lector_datos = o_sql_command.ExecuteReader();
            accede_barra_de_estado(0, 0, 0, 0, "");
            return o_lector_datos;
        }
        catch ( Exception ex)
        {
            mensaje_error(ex.Message, "");
            return null;
        }
        
    } // FIN FUNCION libcon1

    // libcon1_a_datatable CON LECTURA DIRECTA
    public DataTable libcon1_a_datatable(SqlConnection par_coneccion_sql, string par_consulta, bool par_muestra_estado_en_barra = true)
    {
        try
        {

            DataTable o_datatable_return = new DataTable();

            SqlCommand o_sql_command = new SqlCommand(par_consulta, par_coneccion_sql);
            o_sql_command.CommandTimeout = 99999;

            SqlDataAdapter o_data_adapter = new SqlDataAdapter(o_sql_command);
            o_datatable_return.RowChanged += (sender, e) => obj_datatable_return_RowChanged(sender, e, par_muestra_estado_en_barra);

            o_data_adapter.Fill(o_datatable_return);
            o_data_adapter.Dispose();
            foreach (DataColumn col in o_datatable_return.Columns)
            {
                col.ReadOnly = false;
                // si la columna es de tipo string, como regla general debe admitir nulos...
                if (col.DataType == typeof(string))
                {
                    col.AllowDBNull = true;
                }
            }
            if (par_muestra_estado_en_barra)
            {
                accede_barra_de_estado(0, 0, 0, 0, "");
            }

            return o_datatable_return;
        }
        catch (Exception ex)
        {
            mensaje_error(ex.Message, "");
            return null;
        }

    } // FIN FUNCION libcon1_a_datatable

    // extrae la proxima palabra de una cadena
    // esta funcion no debería estar aca!! debería estar en la de PARSE!

    string extrae_proxima_palabra(string par_cadena, string par_palabra_buscar)
    {
        string[] cuenta_palabras_cadena = par_cadena.Split(' ');

        for (int i = 0; i < cuenta_palabras_cadena.Length - 1; i++)
        {

            if (cuenta_palabras_cadena[i].ToString().Trim() == par_palabra_buscar.Trim())
            {
                return par_palabra_buscar.Trim() + " " + (cuenta_palabras_cadena[i + 1]).ToString().Trim();
            }
        }

        return "";
    }

    // esto se utiliza para monitorear via progress bar la cantidad de registros consultados!
    private void obj_datatable_return_RowChanged(Object sender, DataRowChangeEventArgs e, bool par_muestra_en_barra)
    {
        try
        {
            // me muestra cada registro que se va agregando a la tabla....
            //ESTA PIOLA LA FORMA DE ACCEDER A LAS COLUMNAS Y FILAS DEL DATATABLE QUE INSPIRA LA FUNCION!!
            if (par_muestra_en_barra)
            {
                DataTable datatable_return = (DataTable)sender;
                if (e.Action == DataRowAction.Add)
                {
                    accede_barra_de_estado(0, datatable_return.Rows.Count, datatable_return.Rows.Count, datatable_return.Rows.Count, "Consultando " + datatable_return.Rows.Count.ToString().Trim() + " registro/s");
                }
            }
        }
        catch (Exception ex)
        {

            mensaje_error(ex.Message, "");
        }

    } // FIN FUNCION obj_datatable_return_RowChanged

    // libcon1_a_datatable CON SQLCOMMAND PARA CONSULTAS TRANSACCIONALES//
    public DataTable libcon1_a_datatable_transaction(SqlCommand par_sql_command, string par_consulta)
    {
       accede_barra_de_estado(0,5,1,1, "");
        // creo la tabla que retornara el resultado!!!
        DataTable o_datatable_return = new DataTable();
        // le agrego la consulta al sql command
        accede_barra_de_estado(0, 5, 2, 2, "");
        par_sql_command.CommandText = par_consulta;
        // ejecuto la consulta y guardo el resultado en sql_command
        SqlDataReader sql_command = par_sql_command.ExecuteReader();
        accede_barra_de_estado(0, 5, 3, 3, "");
        // cargo la tabla con el resultado
        try
        {
            o_datatable_return.Load(sql_command);
        }
        finally
        {
            sql_command.Close();
        }
        accede_barra_de_estado(0, 5, 4, 4, "");
        sql_command.Close();
        accede_barra_de_estado(0, 5, 5, 5, "");
        foreach (DataColumn col in o_datatable_return.Columns)
            col.ReadOnly = false;

       
        accede_barra_de_estado(0, 0, 0, 0, "");

        // retorno la tabla
        return o_datatable_return;

    } // FIN FUNCION libcon1_a_datatable_transaction

    // libins1 // INSERT OR UPDATE //
    public bool libins1(SqlCommand par_sql_command, string par_insert_update)
    {
        try
        {
            par_insert_update = par_insert_update.Replace("/*", " ");
            par_insert_update = par_insert_update.Replace("*/", " ");

            accede_barra_de_estado(0, 2, 1, 1, "");
            par_sql_command.CommandText = par_insert_update;
            accede_barra_de_estado(0, 2, 2, 2, "");
            // se ejecuta el insert
            par_sql_command.ExecuteNonQuery();
            accede_barra_de_estado(0, 0, 0, 0, "");

            // devuelve true por que todo salió ok!
            return true;
        }
        catch (Exception ex)
        {

            mensaje_error(ex.Message, "");
            return false;
        }

    } // FIN FUNCION LIBINS1

    // LIBINS1 CON SQL COMMAND PARA TRANSACCIONES
    public int libins1_transaction(SqlCommand par_sql_command, string par_insert_update)
    {
        // limpia la cadena de comentarios para evitar mensaje de error...
        par_insert_update = par_insert_update.Replace("/*", " ");
        par_insert_update = par_insert_update.Replace("*/", " ");


        accede_barra_de_estado(0, 2, 1, 1, "");
        par_sql_command.CommandText = par_insert_update;
        accede_barra_de_estado(0, 2, 2, 2, "");
        // se ejecuta el insert
        int filas_afectadas = par_sql_command.ExecuteNonQuery();
        accede_barra_de_estado(0, 0, 0, 0, "");
        // devuelve la cantidad de filas afectadas
        return filas_afectadas;

    } // FIN FUNCION LIBINS1 CON SQL COMMAND


    // CREA SQL TRANSACTION
    public SqlTransaction crea_transaccion(SqlConnection par_coneccion_sql, string par_nombre_transaccion)
    {
        // sql transaction
        try
        {
            Random random = new Random();
            string numero_aleatorio = random.NextDouble().ToString().Replace(".", "").Replace(",", "").Trim();
            SqlTransaction sql_transaction;
            sql_transaction = par_coneccion_sql.BeginTransaction(System.Data.IsolationLevel.Serializable, par_nombre_transaccion.Trim() + numero_aleatorio);
            return sql_transaction;

        }
        catch (Exception ex)
        {

            mensaje_error(ex.Message, "");
            return null;
        }

    } // FIN FUNCION CREA TRANSACCION
    // CREA SQL COMMAND
    public SqlCommand crea_command(SqlConnection par_coneccion_sql)
    {
        try
        {
            SqlCommand sql_command = par_coneccion_sql.CreateCommand();
            sql_command.Connection = par_coneccion_sql;
            // sql command
            sql_command.CommandTimeout = 99999;

            return sql_command;

        }
        catch (Exception ex)
        {

            mensaje_error(ex.Message, "");
            return null;
        }

    } // FIN FUNCION CREA COMMAND



    // FUNCIONES ABRE SQL


    /*CODIGO PARA TEST SQL*/
    public bool testea_servidor_sql(string par_servidor)
    {
        string coneccion = "";
        coneccion = "Server=" + par_servidor.Trim() + ";User Id=" + lee_recursos("usuario_sql") + ";Password=" + lee_recursos("key_sql") + ";";

        accede_barra_de_estado(0, 2, 1, 1, "");
        SqlConnection objeto_sql = new SqlConnection(coneccion);
        try
        {
            //abre conexion
            objeto_sql.Open();
            accede_barra_de_estado(0, 2, 2, 2, "");
            objeto_sql.Close();
            accede_barra_de_estado(0, 0, 0, 0, "");

            return true;

        }
        catch
        {
            accede_barra_de_estado(0, 0, 0, 0, "");
            return false;
        }
    }

    /*CODIGO PARA CONEXION A SQL*/
    // ABRE SQL


    public SqlConnection abre_sql(bool par_sin_mensaje_error = false, string par_servidor_sql = "", string par_base_por_defecto = "")
    {
        // este primer IF controla si se indica otra base por defecto...
        string par_base_por_defecto_obdazoidad = "";
       
        if (par_base_por_defecto.Trim() != string.Empty)
        {
            par_base_por_defecto_obdazoidad = par_base_por_defecto.Trim();
        }

        // declara variables para guardar usuario y contraseña para el acceso a sqlserver
        string usuario_sql = "";
        string contraseña_sql = "";

        // si el usuario no esta en el registro, usa los recursos...
        if (lee_registro("usuario_sql") == "" || lee_registro("contraseña_sql") == "")
        {
            // guarda el usuario y la contraseña de los recursos en las variables
            usuario_sql = lee_recursos("usuario_sql").ToString().Trim();
            contraseña_sql = lee_recursos("key_sql").ToString().Trim();
        }
        else // si esta en el registro
        {
            usuario_sql = Desencriptar(lee_registro("usuario_sql").ToString().Trim());
            contraseña_sql = Desencriptar(lee_registro("contraseña_sql").ToString().Trim());
        }

        // arma la cadena de conexión
        if (par_servidor_sql.Trim() == string.Empty)
        {
            var_cadena_coneccion = "Server=" + Globales.var_servidor_sql.Trim() + ";User Id=" + usuario_sql + ";Password=" + contraseña_sql + ";";
            var_cadena_coneccion_dependency = "Database = " + par_base_por_defecto_obdazoidad + ";Server=" + Globales.var_servidor_sql.Trim() + ";User Id=" + usuario_sql + ";Password=" + contraseña_sql + ";";
        }

        else
        {
            var_cadena_coneccion = "Server=" + par_servidor_sql.Trim() + ";User Id=" + usuario_sql + ";Password=" + contraseña_sql + ";";
            var_cadena_coneccion_dependency = "Database = " + par_base_por_defecto_obdazoidad + ";Server=" + par_servidor_sql.Trim() + ";User Id=" + usuario_sql + ";Password=" + contraseña_sql + ";";

        }

        SqlConnection objeto_sql = new SqlConnection(var_cadena_coneccion);

        try
        {
            //CONECTA A LA BASE
            accede_barra_de_estado(0,1, 1, 1, ""); // ACCEDE A LA BARRA DE ESTADO CON MINIMO 0 MAXIMO 1
            objeto_sql.Open(); // ABRE CONEXION
            accede_barra_de_estado(0, 0, 0, 0, "");
            return objeto_sql; // devuelve la conexion
        }
        catch (Exception ex)
        {
            if (!par_sin_mensaje_error)
            {
                mensaje_error(ex.Message, "");
            }
            return null; // si hay error devuelve nulo
        }

    } // FIN FUNCION ABRE SQL

    // funcion para realizar una consulta a sql que abre la conexión en el uso directo... no hace falta declarar nada!
    public DataTable abre_sql_consulta_a_datatable_cierra_sql(string par_consulta)
    {
        // abre sql
        SqlConnection par_sql_coneccion = abre_sql();
        // si la coneccion devuelve null (sea por error o problema de coneccion), retorna nulo.. si no,...
        if (par_sql_coneccion == null)
        {
            return null;
        }
        // esto solo se ejecuta si la coneccion abrió en con exito... CONEXION EXITOSA
        else
        {
            // hace la consulta y guarda todo en la tabla a retornar
            DataTable datatable_respuesta_consulta = libcon1_a_datatable(par_sql_coneccion, par_consulta);

            // cierra la conexión
            par_sql_coneccion.Close();

            // devuelve el resultado de la consulta
            return datatable_respuesta_consulta;
        }// FIN ELSE DEL SQL_CONN                    
    } // FIN FUNCION ABRE_SQL_CONSULTA_A_DATATABLE_CIERRA_SQL

    // este codigo te obtiene la fecha y hora del servidor sql.. par_sql_command  lo genera en forma externa...
    public DateTime obtiene_fecha_hora_servidor_sql(SqlConnection par_coneccion_sql, SqlCommand par_sql_command)
    {
        // creo el string con la consulta
        string consulta_str = "select getdate() as fecha_hora";


        // si no pasa el parámetro SQL_COMMAND!!! ese es el objeto para hacer consultas y es transaccional en el sentido de las incorporaciones
        if (par_sql_command == null)
        {
            // creo el objeto de coneccion sql
            SqlConnection o_sql_conn = new SqlConnection();

            // verifico que la coneccion no haya sido establecida por una instancia por fuera de esta funcion
            if (par_coneccion_sql == null)
            {
                //sino se pasa el connection le pido el abro uno nuevo!
                o_sql_conn = abre_sql();
            }
            else
            {
                // si se pasa el connection uso ese y ya esta, me evito hacer lo que hago antes!
                o_sql_conn = par_coneccion_sql;
            }

            // si la coneccion es null, no hay servidor sql
            if (o_sql_conn == null)
            {
                // devuelve la fecha 01/01/1900
                return new DateTime(1900, 1, 1, 0, 0, 0);
            }
            else
            {
                // realiza la consulta y guarda el resultado en la tabla..
                DataTable tablaDatos_fechaHora_servidorSql = libcon1_a_datatable(o_sql_conn, consulta_str);

                // si no use coneccion externa, cierra la conexion por las dudas, en las funciones anteriores las abre por las dudas...
                if (par_coneccion_sql == null)
                {
                    o_sql_conn.Close();
                }
                // si la consulta falla o la tabla no tiene registros devuelve la fecha 01/01/1900
                if (tablaDatos_fechaHora_servidorSql == null || tablaDatos_fechaHora_servidorSql.Rows.Count == 0)
                {
                    return new DateTime(1900, 1, 1, 0, 0, 0);
                }
                else // si todo sale bien, se devuelve la fecha y hora
                {
                    return Convert.ToDateTime(tablaDatos_fechaHora_servidorSql.Rows[0]["fecha_hora"]);
                }
            }
        }
        // si el parámetro SQL_COMMAND esta establecido!!! lo uso para hacer la consulta transaccional
        else
        {
            // usa el objeto sql_command traido desde afuera... 
            DataTable datatable_fecha_hora_servidor = libcon1_a_datatable_transaction(par_sql_command, consulta_str);

            // acá no se cierra la conexion por que la coneccion es transaccional y es casi obligatorio que termine en el funcion "commit" tipo SQL
            // valido que tenga registros
            if (datatable_fecha_hora_servidor.Rows.Count == 0)
            {
                // devuelve la fecha 01/01/1900
                return new DateTime(1900, 1, 1, 0, 0, 0);
            }
            else // si todo sale joya!! se devuelve la fecha y hora...
            {
                return Convert.ToDateTime(datatable_fecha_hora_servidor.Rows[0]["fecha_hora"]);
            }

        }

    } // FIN FUNCION obtiene_fecha_hora_server_sql



    // FIN BASE DE DATOS
    //********************************************************************************************************************

    //INICIO UTILIDADES
    // convertidor de números en letras
    public string numeros_a_letras(string numero)
    {
        string var_decimal;
        string salida;
        Int64 entero;
        int decimales;
        Double Numero;

        try
        {
            Numero = Convert.ToDouble(numero);
        }
        catch
        {
            return "";
        }

        entero = Convert.ToInt64(Math.Truncate(Numero));
        decimales = Convert.ToInt32(Math.Round((Numero - entero) * 100, 2));
        if (decimales > 0)
        {
            var_decimal = " CON " + decimales.ToString().Trim() + "/100";
        }
        else
        {
            var_decimal = "";
        }

        salida = toText(Convert.ToDouble(entero)) + var_decimal;


        return salida;


    }

    //FIN UTILIDADES
}
}

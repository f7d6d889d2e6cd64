/*
 * Helper methods for a Telerik WinForms front end. They build themed controls from position, size
 * and font values, and edit strings, file paths and images. They also post SOAP requests and pick
 * values out of XML, load the company's configuration row into a global table, call a method by
 * its class and name through reflection, split account numbers into sectors, and show message
 * boxes. Shared state lives in the static Globales (theme, images, company, exercise,
 * configuration table). Most methods catch their own exceptions, report them through mensaje_error
 * or a message box, and return a neutral value such as 0, "", -1 or null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Telerik.WinControls;
using Telerik.WinControls.Localization;
using Telerik.WinControls.UI;
using XmlRender;

namespace obdazoidad
{
public partial class funciones_publicas
{
	private List<Stream> m_streams;

	//variables publicas de funciones_publicas - variables publicas de la clase funciones_publicas
	public string var_cadena_coneccion;
	//variables publicas de funciones_publicas - variables publicas de la clase funciones_publicas
	public string var_cadena_coneccion_dependency;

	/// <summary>
	/// Scans Rows from the top and returns the index of the first selected row, or -1 when no row
	/// is selected or the grid is empty. The index is a position in Rows, the same collection used
	/// to read the selection.
	/// </summary>
	public int retorna_indice_seleccionado_radgridview(RadGridView par_RadGridView)
	{
		RadGridView vRadGridView = par_RadGridView;
		int i = 0;
		while (i < vRadGridView.Rows.Count)
		{
			if (!vRadGridView.Rows[i].IsSelected)
			{
				i++;
			}
			else
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Returns a borderless or bordered white panel holding one label that carries the title text
	/// and font. The label sits 3 px in and 1 px down, and is 10 px narrower and 2 px shorter than
	/// the panel, so a 200x30 panel gets a 190x28 label. Panel and label get the same Name.
	/// </summary>
	public RadPanel crea_RadPanel_titulo(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, ElementVisibility par_visibilidad_linea, string par_texto, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte, ContentAlignment par_alineacion)
	{
		RadPanel vRadPanel = new RadPanel()
		{
			Name = par_name,
			BackColor = Color.White,
			AutoSize = false,
			Location = new Point(par_izquierda, par_arriba),
			Size = new Size(par_ancho, par_alto),
			ThemeName = Globales.var_tema,
			TabIndex = par_tabindex
		};
		vRadPanel.PanelElement.PanelBorder.Visibility = par_visibilidad_linea;
		RadLabel vRadLabel = new RadLabel()
		{
			AutoSize = false,
			Location = new Point(3, 1),
			Size = new Size(par_ancho - 10, par_alto - 2),
			Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte),
			ThemeName = Globales.var_tema,
			Text = par_texto,
			TextAlignment = par_alineacion,
			Name = par_name
		};
		vRadLabel.AutoSize = false;
		vRadPanel.Controls.Add(vRadLabel);
		return vRadPanel;
	}

	/// <summary>
	/// find is used as a regular expression pattern, not as literal text. With matchWholeWord true,
	/// find "cat" becomes \bcat\b, so in "cat concat" only the first word is replaced.
	/// </summary>
	public string reemplaza_cadena_con_valor_exacto(string input, string find, string replace, bool matchWholeWord)
	{
		string patron = (matchWholeWord ? string.Format("\\b{0}\\b", find) : find);
		return System.Text.RegularExpressions.Regex.Replace(input, patron, replace);
	}

	/// <summary>
	/// Returns a small "required" icon with a tooltip. When both par_arriba and par_izquierda are
	/// non-zero, the icon goes 5 px up and left of that point. Otherwise it is placed over the
	/// top-right corner of par_object. For a text box at Left 100, Width 150, Top 40, that gives
	/// Left 245, Top 35.
	/// </summary>
	public RadPictureBox crea_obligatorio(string par_name, int par_ancho, int par_alto, object par_object, int par_arriba = 0, int par_izquierda = 0)
	{
		int top = 0;
		int left = 0;
		RadPictureBox vRadPictureBox = new RadPictureBox()
		{
			Name = par_name.Trim(),
			ThemeName = Globales.var_tema,
			AutoSize = false,
			Width = par_ancho,
			Height = par_alto,
			Image = Globales.var_imagen_obligatorio,
			ShowItemToolTips = true
		};
		vRadPictureBox.PictureBoxElement.ToolTipText = "Obligatorio";
		if (par_arriba != 0 && par_izquierda != 0)
		{
			vRadPictureBox.Top = par_arriba - 5;
			vRadPictureBox.Left = par_izquierda - 5;
		}
		else
		{
			if (par_object is RadDropDownList)
			{
				RadDropDownList vRadDropDownList = par_object as RadDropDownList;
				top = vRadDropDownList.Top - 5;
				left = vRadDropDownList.Left + vRadDropDownList.Width - 5;
			}
			if (par_object is RadTextBox)
			{
				RadTextBox vRadTextBox = par_object as RadTextBox;
				top = vRadTextBox.Top - 5;
				left = vRadTextBox.Left + vRadTextBox.Width - 5;
			}
			if (par_object is RadSpinEditor)
			{
				RadSpinEditor vRadSpinEditor = par_object as RadSpinEditor;
				top = vRadSpinEditor.Top - 5;
				left = vRadSpinEditor.Left + vRadSpinEditor.Width - 5;
			}
			vRadPictureBox.Top = top;
			vRadPictureBox.Left = left;
		}
		return vRadPictureBox;
	}

	public RadSeparator crea_rad_separator(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, System.Windows.Forms.Orientation par_orientation)
	{
		RadSeparator vRadSeparator = new RadSeparator()
		{
			Name = par_name.Trim(),
			ThemeName = Globales.var_tema,
			AutoSize = false,
			Location = new Point(par_izquierda, par_arriba),
			Size = new Size(par_ancho, par_alto),
			TabIndex = par_tabindex,
			Orientation = par_orientation
		};
		return vRadSeparator;
	}

	/// <summary>
	/// Wraps the trimmed message in a single error element after a UTF-8 declaration. The text is
	/// inserted as is, so it must already be valid element content for the result to parse as XML.
	/// </summary>
	public string genera_xml_de_texto(string par_mensaje)
	{
		return string.Concat("<?xml version=\"1.0\" encoding=\"utf-8\"?><error>", par_mensaje.Trim(), "</error>");
	}

	/// <summary>
	/// new Bitmap(image, size) draws the source scaled to the new size. The source is left as it
	/// is, and the caller disposes both bitmaps.
	/// </summary>
	public Bitmap cambia_tamaño_imagen(Bitmap par_Bitmap, int par_ancho, int par_alto)
	{
		return new Bitmap(par_Bitmap, new Size(par_ancho, par_alto));
	}

	/// <summary>
	/// Creates every level of a path that does not exist yet, rebuilding the path one segment at a
	/// time. Segments come from getwordcount and getwordnum split on backslash, with a backslash
	/// appended to each. For segments C:, a and b, the passes check C:\, then C:\a\, then C:\a\b\.
	/// It returns false when there are no segments, or after reporting an exception.
	/// </summary>
	public bool crea_carpatas_y_sub_carpetas(string par_carpetas)
	{
		bool resultado;
		try
		{
			int cantidad_carpetas = getwordcount(par_carpetas, "\\");
			if (cantidad_carpetas == 0)
			{
				resultado = false;
			}
			else
			{
				string ruta_acumulada = "";
				for (int i = 0; i < cantidad_carpetas; i++)
				{
					string carpeta = string.Concat(getwordnum(par_carpetas, i, "\\"), "\\");
					ruta_acumulada = string.Concat(ruta_acumulada, carpeta);
					if (!System.IO.Directory.Exists(ruta_acumulada))
					{
						System.IO.Directory.CreateDirectory(ruta_acumulada);
					}
				}
				resultado = true;
			}
		}
		catch (Exception exception)
		{
			this.mensaje_error(exception.Message.Trim(), "");
			resultado = false;
		}
		return resultado;
	}

	/// <summary>
	/// Returns an XML viewer. A blank par_texto_xml leaves it without a document. Malformed XML
	/// makes LoadXml throw, and nothing here catches it, so the exception reaches the caller.
	/// </summary>
	public XmlBrowser crea_XmlBrowser(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto_xml)
	{
		XmlBrowser vXmlBrowser = new XmlBrowser()
		{
			Name = par_name.Trim(),
			AutoSize = false,
			Location = new Point(par_izquierda, par_arriba),
			Size = new Size(par_ancho, par_alto),
			TabIndex = par_tabindex
		};
		if (par_texto_xml.Trim() != "")
		{
			XmlDocument vXmlDocument = new XmlDocument();
			vXmlDocument.LoadXml(par_texto_xml);
			vXmlBrowser.XmlDocument = vXmlDocument;
		}
		return vXmlBrowser;
	}

	/// <summary>
	/// Array.IndexOf compares with Equals on the boxed values. So InList(3, 1, 3) is true, but an
	/// int 3 does not match a long 3, and a null expression matches a null item.
	/// </summary>
	public bool InList(object toExpression, params object[] toItems)
	{
		return Array.IndexOf<object>(toItems, toExpression) > -1;
	}

	public string elimina_caracter_final_cadena(string par_cadena, int par_cant_car_eliminar = 1)
	{
		// The cut is taken from the text without trailing spaces, so "abc " gives "ab". A count
		// larger than that length throws.
		return (!(par_cadena.Trim() != "") ? "" : par_cadena.TrimEnd().Substring(0, par_cadena.TrimEnd().Length - par_cant_car_eliminar));
	}

	/// <summary>
	/// Replaces characters a Windows file name cannot hold, plus a few others, with underscores.
	/// "&lt;" and "&gt;" become the words _menor_ and _mayor_. Only the curly opening quote “ is in
	/// the list; the plain ASCII double quote is left unchanged.
	/// </summary>
	public string reemplaza_caracteres_no_permitidos_nombre_archivo(string par_nombre_archivo)
	{
		return par_nombre_archivo.Replace('~', '_').Replace('“', '_').Replace('#', '_').Replace('%', '_').Replace('&', '_').Replace('*', '_').Replace(':', '_').Replace("<", "_menor_").Replace(">", "_mayor_").Replace('?', '_').Replace('/', '_').Replace('\\', '_').Replace('{', '_').Replace('|', '_').Replace('}', '_');
	}

	/// <summary>
	/// Puts two images side by side with par_space pixels between them, on a black canvas as tall
	/// as the taller image. For 100x50 and 80x70 images with space 10, the canvas is 190x70 and the
	/// second image starts at x 110. If either image is null it returns null; exceptions are shown
	/// in a plain MessageBox and also give null.
	/// </summary>
	public Bitmap junta_dos_imagenes_divide_tamaño_cada_una(Image par_image1, Image par_image2, int par_space)
	{
		Bitmap bitmap;
		try
		{
			if (par_image1 != null && par_image2 != null)
			{
				Bitmap bitmap_resultado = new Bitmap(par_image1.Width + par_image2.Width + par_space, Math.Max(par_image1.Height, par_image2.Height));
				using (Graphics graphic = Graphics.FromImage(bitmap_resultado))
				{
					graphic.Clear(Color.Black);
					// Drawn without a size, the first image is sized by GDI+ from its resolution,
					// so it may not match its pixel width exactly.
					graphic.DrawImage(par_image1, 0, 0);
					// The second image is drawn at its own width and height, matching the canvas
					// width that uses both original widths.
					graphic.DrawImage(par_image2, par_image1.Width + par_space, 0, par_image2.Width, par_image2.Height);
				}
				bitmap = bitmap_resultado;
			}
			else
			{
				bitmap = null;
			}
		}
		catch (Exception exception)
		{
			System.Windows.Forms.MessageBox.Show(exception.Message.Trim(), "");
			bitmap = null;
		}
		return bitmap;
	}

	/// <summary>
	/// Same layout as the method above, but both images are drawn with their pixel width and height
	/// given explicitly. Neither is rescaled for resolution, so each fills exactly the space the
	/// canvas was sized for.
	/// </summary>
	public Bitmap junta_dos_imagenes_duplica_tamaño_final(Image par_image1, Image par_image2, int par_space)
	{
		Bitmap bitmap;
		try
		{
			if (par_image1 != null && par_image2 != null)
			{
				int width = par_image1.Width;
				int height = par_image1.Height;
				int width2 = par_image2.Width;
				int height2 = par_image2.Height;
				Bitmap bitmap_resultado = new Bitmap(width + width2 + par_space, Math.Max(height, height2));
				using (Graphics graphic = Graphics.FromImage(bitmap_resultado))
				{
					graphic.Clear(Color.Black);
					graphic.DrawImage(par_image1, 0, 0, width, height);
					graphic.DrawImage(par_image2, width + par_space, 0, width2, height2);
				}
				bitmap = bitmap_resultado;
			}
			else
			{
				bitmap = null;
			}
		}
		catch (Exception exception)
		{
			System.Windows.Forms.MessageBox.Show(exception.Message.Trim(), "");
			bitmap = null;
		}
		return bitmap;
	}

	/// <summary>
	/// Returns every integer from par_numero_inicial to par_numero_final once each, in random
	/// order, as rows of column "numero". It draws random values and keeps only those the table
	/// does not already hold. The loop ends when the row count reaches the size of the range: for 1
	/// to 3 the upper limit is 4, so it stops at 3 rows. Wide ranges need many redraws near the
	/// end.
	/// </summary>
	public DataTable genera_numero_al_azar_entre_rangos(int par_numero_inicial, int par_numero_final)
	{
		DataTable dataTable;
		try
		{
			// Random.Next excludes its upper bound, so 1 is added to make par_numero_final
			// reachable.
			int limite_superior = par_numero_final + 1;
			DataTable dataTable_numeros = new DataTable();
			dataTable_numeros.Columns.Add("numero", typeof(int));
			Random random = new Random();
			while (true)
			{
				int numero = random.Next(par_numero_inicial, limite_superior);
				// DataTable.Select looks for an existing row with this value; a match means the
				// draw is thrown away.
				DataRow[] dataRowArray = dataTable_numeros.Select(string.Concat("numero = ", numero.ToString().Trim()));
				if (dataRowArray.Length == 0)
				{
					dataTable_numeros.Rows.Add(new object[] { numero });
					dataTable_numeros.AcceptChanges();
				}
				if (dataTable_numeros.Rows.Count >= limite_superior - par_numero_inicial)
				{
					break;
				}
			}
			dataTable = dataTable_numeros;
		}
		catch (Exception exception)
		{
			this.mensaje_error(exception.Message.Trim(), "");
			dataTable = null;
		}
		return dataTable;
	}

	/// <summary>
	/// Posts a SOAP envelope and returns 1 with the cleaned response text, or -1 with an error
	/// message. Parsing the envelope with LoadXml first means malformed input fails before anything
	/// is sent. An empty cleaned response counts as a failure, "Respuesta Vacía".
	/// </summary>
	public int envia_recibe(string xml, string url, string soap_action, out string ret_resultado, out string ret_mensaje_error)
	{
		int resultado;
		try
		{
			// These ServicePointManager settings are process-wide, so they also affect every later
			// HTTP request in the application.
			System.Net.ServicePointManager.Expect100Continue = true;
			System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
			System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
			httpWebRequest.Headers.Add("SOAPAction", soap_action);
			httpWebRequest.ContentType = "text/xml; charset=utf-8";
			httpWebRequest.Accept = "text/xml; charset=utf-8";
			httpWebRequest.Method = "POST";
			// 30 000 ms. A timeout raises a WebException, which the catch turns into -1 and the
			// exception's message.
			httpWebRequest.Timeout = 30000;
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			using (Stream requestStream = httpWebRequest.GetRequestStream())
			{
				xmlDocument.Save(requestStream);
			}
			System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)httpWebRequest.GetResponse();
			StreamReader streamReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
			string respuesta = streamReader.ReadToEnd();
			streamReader.Close();
			response.Close();
			// The raw body passes through htmlEntities, so callers receive text with accents
			// removed and some escaped markup turned into real tags.
			ret_resultado = this.htmlEntities(respuesta);
			if (ret_resultado == string.Empty)
			{
				ret_mensaje_error = "Respuesta Vacía";
				resultado = -1;
			}
			else
			{
				ret_mensaje_error = "";
				resultado = 1;
			}
		}
		catch (Exception exception)
		{
			ret_resultado = "";
			ret_mensaje_error = exception.Message.Trim();
			resultado = -1;
		}
		return resultado;
	}

	/// <summary>
	/// Replaces acute-accented vowels with plain ones and drops several named entities. It also
	/// turns &amp;quot; into a quote. The XML declaration is removed only in this exact form:
	/// double quotes, uppercase UTF-8 and standalone yes.
	/// </summary>
	private string htmlEntities(string par_cadena)
	{
		string str = par_cadena.Replace("á", "a");
		str = str.Replace("é", "e");
		str = str.Replace("í", "i");
		str = str.Replace("ó", "o");
		str = str.Replace("ú", "u");
		str = str.Replace("Á", "A");
		str = str.Replace("É", "E");
		str = str.Replace("Í", "I");
		str = str.Replace("Ó", "O");
		str = str.Replace("Ú", "U");
		str = str.Replace("&nbsp;", "");
		// Escaped markup in the response turns into real tags, so later XML parsing treats it as
		// elements. &amp; is dropped rather than decoded.
		str = str.Replace("&lt;", "<");
		str = str.Replace("&gt;", ">");
		str = str.Replace("&amp;", "");
		str = str.Replace("&cent;", "");
		str = str.Replace("&pound;", "");
		str = str.Replace("&yen;", "");
		str = str.Replace("&euro;", "");
		str = str.Replace("&copy;", "");
		str = str.Replace("&reg;", "");
		str = str.Replace("&quot;", "\"");
		str = str.Replace("&#xA5;", "#");
		str = str.Replace("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>", "");
		return str;
	}

	/// <summary>
	/// Applies each replacement pair in par_cadena_eliminar_xml_original first, column 0 replaced
	/// by column 1, both trimmed. Then it parses the XML and evaluates each XPath in turn, so
	/// ret_respuestas[j] lines up with par_nodos_extraer_valor[j]. A path that matches nothing
	/// gives "". A parse or XPath error gives -1, and the answer array keeps null entries.
	/// </summary>
	private int extrae_repuesta(string par_xml_extraer_valor, string[,] par_cadena_eliminar_xml_original, string[] par_nodos_extraer_valor, out string[] ret_respuestas, out string ret_mensaje_error)
	{
		for (int i = 0; i < par_cadena_eliminar_xml_original.GetLength(0); i++)
		{
			// These replacements run outside the try, so a null pair value throws to the caller
			// instead of returning -1.
			par_xml_extraer_valor = par_xml_extraer_valor.Replace(par_cadena_eliminar_xml_original[i, 0].Trim(), par_cadena_eliminar_xml_original[i, 1].Trim());
		}
		int cantidad_nodos = par_nodos_extraer_valor.Length;
		ret_respuestas = new string[cantidad_nodos];
		int resultado;
		try
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(par_xml_extraer_valor);
			XmlNode[] xmlNodeArray = new XmlNode[cantidad_nodos];
			for (int j = 0; j < cantidad_nodos; j++)
			{
				string xpath = par_nodos_extraer_valor[j].Trim();
				xmlNodeArray[j] = xmlDocument.SelectSingleNode(xpath);
				if (xmlNodeArray[j] != null)
				{
					ret_respuestas[j] = xmlNodeArray[j].InnerText.Trim();
				}
				else
				{
					ret_respuestas[j] = "";
				}
			}
			ret_mensaje_error = "";
			resultado = 1;
		}
		catch (Exception exception)
		{
			ret_mensaje_error = string.Concat("Error al extraer el valor del XML: ", exception.Message.Trim());
			resultado = -1;
		}
		return resultado;
	}

	/// <summary>
	/// Returns the text of every descendant element with the given name, in document order, or null
	/// after an information box if parsing fails. The name carries no namespace, so elements inside
	/// a namespace are not matched. No match gives an empty array.
	/// </summary>
	public string[] extra_valor_xml(string par_cadena_xml, string par_clave)
	{
		string[] strArrays;
		try
		{
			XElement xElement = XElement.Parse(par_cadena_xml);
			int num = 0;
			// The first pass only counts matches, so the array can be sized before the second pass
			// fills it.
			foreach (XElement XelementReferenta in xElement.Descendants(par_clave.Trim()))
			{
				num++;
			}
			string[] valores = new string[num];
			// Starts at -1 because the index is advanced before each store.
			num = -1;
			foreach (XElement xElementValor in xElement.Descendants(par_clave.Trim()))
			{
				num++;
				valores[num] = xElementValor.Value;
			}
			strArrays = valores;
		}
		catch (Exception exception)
		{
			this.mensaje_informacion(string.Concat("Error al extraer el valor del XML: ", exception.Message.Trim()), "");
			strArrays = null;
		}
		return strArrays;
	}

    /// <summary>
    /// Reads the configuration row for Globales.var_id_empresa from the database named by the
    /// "base_configuracion" registry entry. Every column except id_empresa is copied into row 0 of
    /// Globales.obj_datatable_configuracion. Any exception returns -1 with no message, and a query
    /// with no rows still returns 1.
    /// </summary>
    public int asigna_configuracion_sistema_a_datatable_global(string par_sistema)
    {
       int resultado;
        try
        {
            using (SqlConnection sqlConnection = this.abre_sql(false, "", ""))
            {
                string var_nombre_basedatos = this.lee_registro("base_configuracion");
                string consulta = string.Concat("SET DATEFORMAT dmy use ", var_nombre_basedatos.Trim(), " select * from configuracion where id_empresa = ", Globales.var_id_empresa.ToString().Trim());
                using (SqlDataReader sqlDataReader = this.libcon1(sqlConnection, consulta))
                {
                    if (sqlDataReader.HasRows)
                    {
                        // The global table gets one empty row the first time, so values can then
                        // be written into Rows[0].
                        if (Globales.obj_datatable_configuracion.Rows.Count == 0)
                        {
                            Globales.obj_datatable_configuracion.Rows.Add(Array.Empty<object>());
                        }
                        // Only the first row returned is read; any further rows for the same
                        // company are ignored.
                        sqlDataReader.Read();
                        for (int i = 0; i < sqlDataReader.FieldCount; i++)
                        {
                            string nombre_campo = sqlDataReader.GetName(i).ToString().Trim();
                            if (nombre_campo != "id_empresa")
                            {
                                object valor_campo = sqlDataReader[i];
                                // Each column is added with the database field type. The global
                                // table must not already have a column with that name, or
                                // Columns.Add throws and the method returns -1.
                                Globales.obj_datatable_configuracion.Columns.Add(nombre_campo, sqlDataReader.GetFieldType(i));
                                Globales.obj_datatable_configuracion.Rows[0][nombre_campo] = valor_campo;
                            }
                        }
                    }
                    sqlDataReader.Close();
                }
                sqlConnection.Close();
            }
            resultado = 1;
        }
        catch (Exception)
        {
            resultado = -1;
        }
        return resultado;
    }

	/// <summary>
	/// Calls a public method named as "Clase.Funcion" on a new instance and returns its result,
	/// which must be an object[]. The return can take three other shapes: a name without exactly
	/// two parts gives {false, message}, a missing method gives {""}, and any exception gives null.
	/// Exceptions include an unknown class, no parameterless constructor, overloaded methods, wrong
	/// arguments or a non-array result.
	/// </summary>
	public object[] ejecuta_clase_y_funcion(string par_clase_punto_funcion, object[] par_objeto_parametros_enviar, bool par_sin_detalle_sistema = false)
	{
		object[] objArray;
		try
		{
			if (getwordcount(par_clase_punto_funcion, ".") != 2)
			{
				objArray = new object[] { false, "El parametro par_clase_punto_funcion no contiene la informacion correcta" };
			}
			else
			{
				string nombre_clase = getwordnum(par_clase_punto_funcion, 0, ".").Trim();
				string nombre_funcion = getwordnum(par_clase_punto_funcion, 1, ".").Trim();
				Type type = null;
				// By default the class name is prefixed with Globales.var_detalle_sistema as its
				// namespace. Passing true uses the name as a full type name. Both look only in the
				// executing assembly.
				if (!par_sin_detalle_sistema)
				{
					type = System.Reflection.Assembly.GetExecutingAssembly().GetType(string.Concat(Globales.var_detalle_sistema.Trim(), ".", nombre_clase));
				}
				else
				{
					type = System.Reflection.Assembly.GetExecutingAssembly().GetType(nombre_clase);
				}
				object instancia = Activator.CreateInstance(type);
				System.Reflection.MethodInfo method = type.GetMethod(nombre_funcion);
				if (method != null)
				{
					object[] resultado = (object[])method.Invoke(instancia, par_objeto_parametros_enviar);
					objArray = resultado;
				}
				else
				{
					objArray = new object[] { "" };
				}
			}
		}
		catch (Exception)
		{
			objArray = null;
		}
		return objArray;
	}

	/// <summary>
	/// Returns a calendar with every display option taken from the parameters. Its culture is fixed
	/// to es-AR, which sets month and day names and the first day of the week, and the Today and
	/// Clear buttons get Spanish text.
	/// </summary>
	public RadCalendar crea_RadCalendar(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte, bool par_ShowColumnHeaders, bool par_ShowRowHeaders, bool par_ShowViewSelector, bool par_ShowNavigationButtons, bool par_ShowFastNavigationButtons, bool par_ShowFooter, string par_TitleFormat, System.Windows.Forms.Orientation par_Orientation, int par_HeaderWidth, int par_HeaderHeight, bool par_AllowMultipleSelect, DayNameFormat par_DayNameFormat, bool par_AllowMultipleView, int par_MultiViewColumns, int par_MultiViewRows)
	{
		RadCalendar vRadCalendar = new RadCalendar()
		{
			Name = par_name.Trim(),
			AutoSize = false,
			Location = new Point(par_izquierda, par_arriba),
			Size = new Size(par_ancho, par_alto),
			Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte),
			TabIndex = par_tabindex,
			ThemeName = Globales.var_tema,
			ShowColumnHeaders = par_ShowColumnHeaders,
			ShowRowHeaders = par_ShowRowHeaders,
			ShowViewSelector = par_ShowViewSelector,
			ShowNavigationButtons = par_ShowNavigationButtons,
			ShowFastNavigationButtons = par_ShowFastNavigationButtons,
			TitleFormat = par_TitleFormat.Trim(),
			Orientation = par_Orientation,
			HeaderHeight = par_HeaderHeight,
			HeaderWidth = par_HeaderWidth,
			AllowMultipleSelect = par_AllowMultipleSelect,
			ShowFooter = par_ShowFooter,
			DayNameFormat = par_DayNameFormat,
			AllowMultipleView = par_AllowMultipleView,
			MultiViewColumns = par_MultiViewColumns,
			MultiViewRows = par_MultiViewRows,
			Culture = System.Globalization.CultureInfo.GetCultureInfo("es-AR")
		};
		vRadCalendar.TodayButton.Text = "ir a el dia de Hoy";
		vRadCalendar.ClearButton.Text = "Limpiar";
		return vRadCalendar;
	}

	public RadDropDownButton crea_rad_dropdownbutton(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, string par_nombre_fte, float par_tamaño_fte, FontStyle par_estilo_fte, ContentAlignment par_alineacion)
	{
		RadDropDownButton vRadDropDownButton = new RadDropDownButton()
		{
			Location = new Point(par_izquierda, par_arriba),
			Size = new Size(par_ancho, par_alto),
			Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte),
			ThemeName = Globales.var_tema,
			Text = par_texto,
			TextAlignment = par_alineacion,
			Name = par_name.Trim(),
			AutoSize = false,
			TabIndex = par_tabindex
		};
		return vRadDropDownButton;
	}

	/// <summary>
	/// AssociatedViewer links the navigator's buttons to the given viewer. A Dock other than None
	/// overrides the Top, Left and size set here.
	/// </summary>
	public RadPdfViewerNavigator crea_Rad_PdfViewerNavigator(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, System.Windows.Forms.DockStyle par_dockstyle, RadPdfViewer par_viewer_asociado)
	{
		RadPdfViewerNavigator vRadPdfViewerNavigator = new RadPdfViewerNavigator()
		{
			Name = par_name,
			Top = par_arriba,
			Left = par_izquierda,
			Width = par_ancho,
			Height = par_alto,
			ThemeName = Globales.var_tema,
			TabIndex = par_tabindex,
			AutoSize = false,
			Dock = par_dockstyle,
			AssociatedViewer = par_viewer_asociado
		};
		return vRadPdfViewerNavigator;
	}

	public RadPdfViewer crea_rad_pdfviewer(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, bool par_EnableThumbnails = false)
	{
		RadPdfViewer vRadPdfViewer = new RadPdfViewer()
		{
			Name = par_name,
			Location = new Point(par_izquierda, par_arriba),
			Size = new Size(par_ancho, par_alto),
			ThemeName = Globales.var_tema,
			TabIndex = par_tabindex,
			AutoSize = false,
			EnableThumbnails = par_EnableThumbnails
		};
		return vRadPdfViewer;
	}

    /// <summary>
    /// Builds a comparable account number: the first sector's digits followed by the text ceros
    /// returns for the last sector with width 3. The result is parsed back to int, so any error,
    /// including an overflow, shows an error box and returns 0.
    /// </summary>
    public int agrega_ceros_segundo_sector_numero_cuenta(int par_numero_cuenta)
    {
        int resultado;
        try
        {
            int num_primero = this.devuelve_primer_sector_numero_cuenta(par_numero_cuenta);
            int num_ultimo = this.devuelve_ultimo_sector_numero_cuenta(par_numero_cuenta);
            string ultimo_sector_con_ceros = this.ceros(num_ultimo, 3);
            resultado = int.Parse(string.Concat(num_primero.ToString().Trim(), ultimo_sector_con_ceros));
        }
        catch (Exception exception)
        {
            this.mensaje_error(exception.Message, "");
            resultado = 0;
        }
        return resultado;
    }

    /// <summary>
    /// The first sector is the first four digits of the number: 110105 gives 1101. A number with
    /// fewer than four digits makes Substring throw, which shows an error box and returns 0.
    /// </summary>
    public int devuelve_primer_sector_numero_cuenta(int par_numero_cuenta)
    {
        int resultado;
        try
        {
            resultado = int.Parse(par_numero_cuenta.ToString().Trim().Substring(0, 4));
        }
        catch (Exception exception)
        {
            this.mensaje_error(exception.Message, "");
            resultado = 0;
        }
        return resultado;
    }

    /// <summary>
    /// The last sector is everything after the fourth digit: 110105 gives 5, because the leading
    /// zero is lost on parsing. A number with exactly four digits leaves an empty string, so
    /// int.Parse throws and the result is 0 after an error box.
    /// </summary>
    public int devuelve_ultimo_sector_numero_cuenta(int par_numero_cuenta)
    {
        int resultado;
        try
        {
            resultado = int.Parse(par_numero_cuenta.ToString().Trim().Substring(4, par_numero_cuenta.ToString().Trim().Length - 4));
        }
        catch (Exception exception)
        {
            this.mensaje_error(exception.Message, "");
            resultado = 0;
        }
        return resultado;
    }

    /// <summary>
    /// Returns the current company and exercise accounts whose padded number lies between the
    /// padded bounds, as text such as "11015, 11016". Accounts whose last sector is 0 are left out.
    /// An error shows a box and returns "".
    /// </summary>
    public string devuelve_cadena_numero_cuentas_entre_rango(int par_numero_cuenta_desde, int par_numero_cuenta_hasta)
    {
        string resultado;
        try
        {
            string consulta = string.Concat("SET DATEFORMAT dmy use ", this.lee_configuracion_sistema("base_obdazoidad").ToString().Trim(), " select plan_cuentas.* from plan_cuentas where plan_cuentas.empresa = ", Globales.var_id_empresa.ToString(), " and plan_cuentas.id_ejercicio = ", Globales.var_id_ejercicio.ToString(), " order by plan_cuentas.codigo_0, plan_cuentas.codigo_1, plan_cuentas.codigo_2, plan_cuentas.codigo_3, plan_cuentas.codigo_4 ");
            DataTable dataTable = this.abre_sql_consulta_a_datatable_cierra_sql(consulta);
            string cuentas = "";
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // The five code columns are joined as text before parsing, so the account number
                // is their digits written one after another.
                int numero_cuenta = int.Parse(string.Concat(new string[] { dataTable.Rows[i]["codigo_0"].ToString().Trim(), dataTable.Rows[i]["codigo_1"].ToString().Trim(), dataTable.Rows[i]["codigo_2"].ToString().Trim(), dataTable.Rows[i]["codigo_3"].ToString().Trim(), dataTable.Rows[i]["codigo_4"].ToString().Trim() }));
                int ultimo_sector = this.devuelve_ultimo_sector_numero_cuenta(numero_cuenta);
				if (this.agrega_ceros_segundo_sector_numero_cuenta(numero_cuenta) >= this.agrega_ceros_segundo_sector_numero_cuenta(par_numero_cuenta_desde) && this.agrega_ceros_segundo_sector_numero_cuenta(numero_cuenta) <= this.agrega_ceros_segundo_sector_numero_cuenta(par_numero_cuenta_hasta) && ultimo_sector != 0)
                {
                    cuentas = string.Concat(cuentas, numero_cuenta.ToString().Trim(), ", ");
                }
            }
            if (cuentas.Length > 0)
            {
                // Removes the final ", " left after the last account.
                cuentas = cuentas.Substring(0, cuentas.Length - 2);
            }
            resultado = cuentas;
        }
        catch (Exception exception)
        {
            this.mensaje_error(exception.Message, "");
            resultado = "";
        }
        return resultado;
    }

    /// <summary>
    /// Shows an information box owned by the main window, using the current theme and kept out of
    /// the taskbar. The one-shot Shown handler makes it topmost. Show is modal, so the Spanish
    /// localization provider set afterwards applies to later boxes, not to this one.
    /// </summary>
    public void mensaje_informacion(string par_texto, string par_caption)
    {
        Process currentProcess = Process.GetCurrentProcess();
        RadMessageBox.SetThemeName(Globales.var_tema);
        RadMessageBox.ShowInTaskbar = false;
        ((System.Windows.Forms.Form)RadMessageBox.Instance).Shown += new System.EventHandler(RadMessageBox_Instance_Shown);
       
		RadMessageBox.Show(new funciones_publicas.WindowWrapper(currentProcess.MainWindowHandle), par_texto, par_caption, System.Windows.Forms.MessageBoxButtons.OK, RadMessageIcon.Info);
        LocalizationProvider<RadMessageLocalizationProvider>.CurrentProvider = new funciones_publicas.RadMessageLocalizationProvider_español();
    }

    /// <summary>
    /// Same steps as mensaje_informacion, with the error icon, including the localization provider
    /// being set only after the box closes.
    /// </summary>
    public void mensaje_error(string par_texto, string par_caption)
    {
        Process currentProcess = Process.GetCurrentProcess();
        RadMessageBox.SetThemeName(Globales.var_tema);
        RadMessageBox.ShowInTaskbar = false;
        ((System.Windows.Forms.Form)RadMessageBox.Instance).Shown += new System.EventHandler(RadMessageBox_Instance_Shown);

		RadMessageBox.Show(new funciones_publicas.WindowWrapper(currentProcess.MainWindowHandle), par_texto, par_caption, System.Windows.Forms.MessageBoxButtons.OK, RadMessageIcon.Error);
        LocalizationProvider<RadMessageLocalizationProvider>.CurrentProvider = new funciones_publicas.RadMessageLocalizationProvider_español();
    }

    /// <summary>
    /// Unlike the two methods above, the Spanish localization provider is set before Show, so this
    /// Yes/No box already uses it. It returns the button the user chose.
    /// </summary>
    public System.Windows.Forms.DialogResult mensaje_pregunta(string par_texto, string par_caption)
    {
        Process currentProcess = Process.GetCurrentProcess();
        RadMessageBox.SetThemeName(Globales.var_tema);
        RadMessageBox.ShowInTaskbar = false;
        ((System.Windows.Forms.Form)RadMessageBox.Instance).Shown += new System.EventHandler(RadMessageBox_Instance_Shown);
       
		LocalizationProvider<RadMessageLocalizationProvider>.CurrentProvider = new funciones_publicas.RadMessageLocalizationProvider_español();
        return RadMessageBox.Show(new funciones_publicas.WindowWrapper(currentProcess.MainWindowHandle), par_texto, par_caption, System.Windows.Forms.MessageBoxButtons.YesNo, RadMessageIcon.Question);
    }

	/// <summary>
	/// Runs once per subscription, since it removes itself from the Shown event before changing the
	/// form. The form is made topmost and set to center on its parent.
	/// </summary>
	private void RadMessageBox_Instance_Shown(object sender, EventArgs e)
    {
        ((System.Windows.Forms.Form)sender).Shown -= new System.EventHandler(RadMessageBox_Instance_Shown);
        RadMessageBoxForm radMessageBoxForm = sender as RadMessageBoxForm;
        ((System.Windows.Forms.Form)radMessageBoxForm).TopMost = true;
        ((System.Windows.Forms.Form)radMessageBoxForm).StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
    }
}
}

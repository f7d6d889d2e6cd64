/*
 * Spanish-language helpers for the shared class funciones_publicas: number-to-words conversion,
 * character and barcode check-digit validation, and word splitting. It also provides 1-based
 * substring searching, zero/space padding, random date generation, and factories and data binders
 * for Telerik WinForms controls. Several helpers build on one another: str_extract calls at, which
 * calls __at; str_extract_occurs counts through occurs; the padding helpers call replicate; and
 * fecha_azar pads with ceros. Most fallible methods catch exceptions, report them through
 * mensaje_error and return a neutral value ("", 0 or nothing). Methods that read SQL use abre_sql
 * and libcon1 or libcon1_a_datatable, and every themed control takes its theme from
 * Globales.var_tema.
 */
using System.Data;
using System;
using System.Data.SqlClient;
using Telerik.WinControls.UI;
using System.Drawing;
using Telerik.WinControls;
using System.Windows.Forms;
using Telerik.WinControls.Themes;
using Telerik.WinControls.Enumerations;
using System.Text;
using System.IO;
using System.IO.Compression;

namespace obdazoidad
{
public partial class funciones_publicas
{
    /// <summary>
    /// Builds uppercase Spanish words by recursion, peeling off the largest named unit and
    /// converting the quotient and remainder separately. Units run through hundreds, MIL,
    /// MILLON(ES) and BILLON(ES), with BILLON at 10^12.
    /// </summary>
    string toText(double value)
    {
        // The sign is removed first, so every recursive call sees a non-negative value and the
        // "menos " prefix is added only once, by the outermost call.
        bool Negativo = false;
        if (value < 0)
        {
            Negativo = true;
            value *= -1;
        }
        string numero = "";
        // Fractions are dropped, not rounded: 12.9 becomes "DOCE" and -3.7 becomes "menos TRES".
        value = System.Math.Truncate(value);
        // The chain tests ascending thresholds, so each "<" branch only sees values that passed
        // every earlier equality test. Traces: 17 gives "DIECI"+"SIETE"; 23 gives "VEINTITRES"; 47
        // gives "CUARENTA Y SIETE"; 150 gives "CIENTO CINCUENTA"; 300 gives "TRES"+"CIENTOS"; 650
        // gives "SEISCIENTOS CINCUENTA". Exact hundreds are matched before the "< 1000" branch, so
        // that branch always has a nonzero remainder.
        if (value == 0) numero = "CERO";
        else if (value == 1) numero = "UNO";
        else if (value == 2) numero = "DOS";
        else if (value == 3) numero = "TRES";
        else if (value == 4) numero = "CUATRO";
        else if (value == 5) numero = "CINCO";
        else if (value == 6) numero = "SEIS";
        else if (value == 7) numero = "SIETE";
        else if (value == 8) numero = "OCHO";
        else if (value == 9) numero = "NUEVE";
        else if (value == 10) numero = "DIEZ";
        else if (value == 11) numero = "ONCE";
        else if (value == 12) numero = "DOCE";
        else if (value == 13) numero = "TRECE";
        else if (value == 14) numero = "CATORCE";
        else if (value == 15) numero = "QUINCE";
        else if (value < 20) numero = "DIECI" + toText(value - 10);
        else if (value == 20) numero = "VEINTE";
        else if (value < 30) numero = "VEINTI" + toText(value - 20);
        else if (value == 30) numero = "TREINTA";
        else if (value == 40) numero = "CUARENTA";
        else if (value == 50) numero = "CINCUENTA";
        else if (value == 60) numero = "SESENTA";
        else if (value == 70) numero = "SETENTA";
        else if (value == 80) numero = "OCHENTA";
        else if (value == 90) numero = "NOVENTA";
        else if (value < 100) numero = toText(System.Math.Truncate(value / 10) * 10) + " Y " + toText(value % 10);
        else if (value == 100) numero = "CIEN";
        else if (value < 200) numero = "CIENTO " + toText(value - 100);
        else if ((value == 200) || (value == 300) || (value == 400) || (value == 600) || (value == 800)) numero = toText(System.Math.Truncate(value / 100)) + "CIENTOS";
        else if (value == 500) numero = "QUINIENTOS";
        else if (value == 700) numero = "SETECIENTOS";
        else if (value == 900) numero = "NOVECIENTOS";
        else if (value < 1000) numero = toText(System.Math.Truncate(value / 100) * 100) + " " + toText(value % 100);
        else if (value == 1000) numero = "MIL";
        else if (value < 2000) numero = "MIL " + toText(value % 1000);
        else if (value < 1000000)
        {
            // Covers 2000 through 999999. The quotient is converted by recursion and the remainder
            // is appended only when nonzero: 2000 gives "DOS MIL" and 21005 gives "VEINTIUNO MIL
            // CINCO".
            numero = toText(System.Math.Truncate(value / 1000)) + " MIL";
            if ((value % 1000) > 0) numero = numero + " " + toText(value % 1000);
        }
        else if (value == 1000000) numero = "UN MILLON";
        else if (value < 2000000) numero = "UN MILLON " + toText(value % 1000000);
        else if (value < 1000000000000)
        {
            // The millions quotient can reach 999999, so it may contain MIL itself: 2500000 gives
            // "DOS MILLONES QUINIENTOS MIL". The remainder is computed by subtraction, which
            // equals value % 1000000 for these whole numbers.
            numero = toText(System.Math.Truncate(value / 1000000)) + " MILLONES";
            if ((value - System.Math.Truncate(value / 1000000) * 1000000) > 0) numero = numero + " " + toText(value - System.Math.Truncate(value / 1000000) * 1000000);
        }
        else if (value == 1000000000000) numero = "UN BILLON";
        else if (value < 2000000000000) numero = "UN BILLON " + toText(value - System.Math.Truncate(value / 1000000000000) * 1000000000000);
        else
        {
            // Handles values of 2·10^12 and above. The quotient in 10^12 units is converted by the
            // same recursion, so it may itself contain MILLONES or MIL.
            numero = toText(System.Math.Truncate(value / 1000000000000)) + " BILLONES";
            if ((value - System.Math.Truncate(value / 1000000000000) * 1000000000000) > 0) numero = numero + " " + toText(value - System.Math.Truncate(value / 1000000000000) * 1000000000000);
        }

        // Only the outermost call can see Negativo set, because recursive calls always receive
        // non-negative values.
        if (! Negativo)
        {return numero;}
        else
        {return "menos " + numero;}
    }

    /// <summary>
    /// Accepts only space, '$', '%', '@', digits and ASCII letters, judged by each character's
    /// first byte in Encoding.Default. Every other code 0–255 hits one of the reject ranges below.
    /// Accented letters and other non-ASCII characters encode to a first byte of 123 or more under
    /// common encodings and are rejected.
    /// </summary>
    public bool verifica_solo_numeros_letras(string par_cadena)
    {
        // The loop bound is taken from the trimmed length, while indexes are applied to the
        // untrimmed string. An empty or all-blank input never enters the loop and returns true.
        for (int x = 0; x <= par_cadena.Trim().Length - 1; x++)
        {
            int asc = Asc(par_cadena.Substring(x, 1));
            if (asc >= 0 & asc <= 31) return false;
            if (asc >= 33 & asc <= 35) return false;
            if (asc >= 38 & asc <= 47) return false;
            if (asc >= 58 & asc <= 63) return false;
            if (asc >= 91 & asc <= 96) return false;
            if (asc >= 123 & asc <= 255) return false;
        }
        return true;
    }

    /// <summary>
    /// Validates a trailing check digit and strips it when it matches; in every other case the
    /// trimmed input is returned. Callers can tell a validated code because the result is one
    /// character shorter.
    /// </summary>
    public string verifica_numero_codigo_barras(string par_codigo)
    {
        int x = 0;
        int dctotal = 0;
        int dcpares = 0;
        int dcimpares = 0;
        int dvgenera = 0;
        par_codigo = par_codigo.Trim();
        int maximo = par_codigo.Trim().Length - 1;
        // maximo is the last index, so strings shorter than 13 characters are returned unchanged
        // without any check.
        if (maximo < 12)
        {
            return par_codigo.Trim();
        }
        for (x = 0; x <= maximo; x++)
        {
            char valor = par_codigo[x];
            // Any non-digit anywhere makes the string pass through unchanged.
            if (! Char.IsDigit(valor))
            {
                return par_codigo.Trim();
            }
        }
        // Sums every digit except the last one. Digits at odd zero-based indices are weighted 3
        // and digits at even indices are weighted 1.
        for (x = 0; x <= maximo - 1; x++)
        {
            if (x % 2 != 0)
            {
                dcimpares = dcimpares + System.Convert.ToInt32(par_codigo.Substring(x, 1));
            }
            else
            {
                dcpares = dcpares + System.Convert.ToInt32(par_codigo.Substring(x, 1));
            }
        }

        dctotal = (dcimpares * 3) + dcpares;
        // Finds the smallest value from 0 to 9 that brings the weighted total up to a multiple of
        // 10.
        while ((dctotal + dvgenera) % 10 != 0)
        {
            dvgenera++;
        }
        // Example "4006381333931": even-index digits sum to 20 and odd-index digits sum to 23,
        // giving 20 + 69 = 89, so dvgenera is 1. That matches the final '1', so "400638133393" is
        // returned.
        if (dvgenera.ToString().Trim() == par_codigo.Substring(maximo, 1))
        {
            return par_codigo.Substring(0, maximo);
        }
        else
        {
            return par_codigo.Trim();
        }
    }

    /// <summary>
    /// Returns the zero-based n-th field of a split. A negative index or an index past the last
    /// field yields "": ("a,b,c", 1, ",") gives "b" and index 3 gives "".
    /// </summary>
    public string getwordnum(string par_cadena, int par_nro_palabra, string par_separador)
    {
        try
        {
            if (par_nro_palabra < 0) return "";
            // Only the first character of the separator is used. An empty separator throws, and
            // the catch reports it and returns "".
            char sep = par_separador[0];
            string[] palabras = par_cadena.Split(sep);
            if (palabras.Length <= par_nro_palabra)
            {
                return "";
            }
            else
            {
                return palabras[par_nro_palabra];
            }
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message.Trim(), "error en getwordnum");
            return "";
        }
    }

    /// <summary>
    /// Counts fields as separator occurrences plus one, with an empty separator defaulting to ",".
    /// Null or empty input returns 0.
    /// </summary>
    public int getwordcount(string par_cadena, string par_separador)
    {
        try
        {
            if (par_cadena == null) return 0;
            if (par_cadena.Length == 0) return 0;
            int contador = 0;
            int nrocaracter = 0;
            string separador;
            if (par_separador == string.Empty) separador = ",";
            else separador = par_separador;
            for (nrocaracter = 0; nrocaracter <= par_cadena.Length - 1; nrocaracter++)
            {
                // Each single character is compared with the whole separator string, so a
                // separator longer than one character never matches and the result is 1.
                if (par_cadena.Substring(nrocaracter, 1) == separador)
                {
                    contador = contador + 1;
                }
            }

            // Empty fields are counted too: "a,,b" gives 2 + 1 = 3.
            return contador + 1;
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message.Trim(), "error en occurs");
            return 0;
        }
    }

    /// <summary>
    /// Counts overlapping matches of the trimmed search text within the trimmed input. Either side
    /// being blank after trimming returns 0, and a null argument is caught, reported and gives 0.
    /// </summary>
    public int occurs(string par_cadena, string par_cadena_buscar)
    {
        try
        {
            int var_long_cadena = par_cadena.Trim().Length;
            int var_long_buscar = par_cadena_buscar.Trim().Length;
            if (var_long_cadena == 0)
            {
                return 0;
            }
            if (var_long_buscar == 0)
            {
                return 0;
            }
            int var_retorno = 0;
            // The scan advances one character at a time, so occurrences overlap: "aa" within
            // "aaaa" counts 3.
            for (int x = 0; x < par_cadena.Trim().Length; x++)
            {
                // Stops once the remaining tail is shorter than the search text, which keeps
                // Substring within range.
                if (x + var_long_buscar > var_long_cadena)
                {
                    break;
                }
                string var_comparar_parte = par_cadena.Trim().Substring(x, var_long_buscar);
                if (var_comparar_parte == par_cadena_buscar.Trim())
                {
                    var_retorno = var_retorno + 1;
                }
            }

            return var_retorno;
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message.Trim(), "error en occurs");
            return 0;
        }
    }

    /// <summary>
    /// Returns how many times the start delimiter appears, but only when the end delimiter appears
    /// equally often; otherwise it returns 0. Both counts come from occurs, so delimiters are
    /// trimmed before counting.
    /// </summary>
    public int str_extract_occurs(string par_cadena_total, string par_delimitador_inicial, string par_delimitador_final)
    {
        try
        {
            if (par_cadena_total.Length == 0)
            {
                return 0;
            }
            if (par_delimitador_inicial.Length == 0)
            {
                return 0;
            }
            if (par_delimitador_final.Length == 0)
            {
                return 0;
            }
            int var_inicio = occurs(par_cadena_total, par_delimitador_inicial);
            int var_final = occurs(par_cadena_total, par_delimitador_final);
            // Counting unbalanced delimiters as 0 is how this method signals a mismatch.
            if (var_inicio != var_final)
            {
                return 0;
            }
            return occurs(par_cadena_total, par_delimitador_inicial);
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message.Trim(), "");
            return 0;
        }
    }

    /// <summary>
    /// Returns the text between the nBeginOccurence-th start delimiter and the next end delimiter,
    /// with its case preserved. Returns "" when either delimiter is not found or nBeginOccurence is
    /// 0 or negative.
    /// </summary>
    public string str_extract(string cSearchExpression, string cBeginDelim, string cEndDelim, int nBeginOccurence, int nFlags = 0)
    {
        try
        {
            string psCadena = cSearchExpression;
            string psCadenaInicio = cBeginDelim;
            string psCadenaFin = cEndDelim;
            string npPosIniFin = "";
            // nFlags = 1 makes the search case-insensitive by lowercasing all three strings. The
            // extracted text is still cut from the original cSearchExpression.
            if (nFlags == 1)
            {
                psCadena = psCadena.ToLower();
                psCadenaInicio = psCadenaInicio.ToLower();
                psCadenaFin = psCadenaFin.ToLower();
            }

            // at returns a 1-based position, and 0 means not found.
            int nPosInicio = at(psCadenaInicio, psCadena, nBeginOccurence);
            if (nPosInicio == 0)
            {
                return "";
            }
            // Converting the 1-based start position to a zero-based index and adding the delimiter
            // length gives the index of the first character after the delimiter. For "a[xy]b" with
            // "[" and "]", nPosInicio is 2, nPosDelim is 2 (the 'x'), the end search finds index
            // 4, and the result is Substring(2, 2) = "xy".
            int nPosDelim = nPosInicio + psCadenaInicio.Length - 1;
            // The search starts one character past nPosDelim, so an end delimiter directly after
            // the start delimiter is skipped rather than producing "".
            int pnPosFinal2 = psCadena.IndexOf(psCadenaFin, nPosDelim + 1);
            if (pnPosFinal2 > nPosDelim)
            {
                npPosIniFin = cSearchExpression.Substring(nPosDelim, pnPosFinal2 - nPosDelim);
            }

            return npPosIniFin;
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message.Trim(), "");
            return "";
        }
    }

    /// <summary>
    /// Forward 1-based search for the n-th occurrence. With the default nOccurence of 0 the loop in
    /// __at never runs and the result is 0, so callers must pass 1 or more.
    /// </summary>
    public int at(string cSearchFor, string cSearchIn, int nOccurence = 0)
    {
        try
        {
            return __at(cSearchFor, cSearchIn, nOccurence, 1);
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message.Trim(), "");
            return 0;
        }
    }

    /// <summary>
    /// nMode 1 searches forward from index 0 with IndexOf; any other mode searches backward from
    /// the end with LastIndexOf. The result is the 1-based position of the nOccurence-th match, or
    /// 0.
    /// </summary>
    int __at(string cSearchFor, string cSearchIn, int nOccurence, int nMode)
    {
        try
        {
            int nPosItem = 0;
            int nMatch = 0;
            int nInitPos = 0;
            if (nMode == 1)
            {
                nInitPos = 0;
            }
            else
            {
                nInitPos = cSearchIn.Length;
            }

            nPosItem = 1;
            // Every iteration either finds a match or breaks, so nMatch keeps pace with nPosItem
            // and the loop runs at most nOccurence times.
            while (nPosItem <= nOccurence)
            {
                if (nMode == 1)
                {
                    nInitPos = cSearchIn.IndexOf(cSearchFor, nInitPos);
                }
                else
                {
                    nInitPos = cSearchIn.LastIndexOf(cSearchFor, nInitPos);
                }

                if (nInitPos < 0)
                {
                    break;
                }

                nMatch = nMatch + 1;
                if (nMatch == nOccurence)
                {
                    // Adding 1 converts the zero-based index to the 1-based position used by at
                    // and str_extract.
                    return nInitPos + 1;
                }

                if (nMode == 1)
                {
                    // Moving one character past the previous match lets matches overlap: at("ab",
                    // "xabab", 2) finds index 1, then index 3, and returns 4.
                    nInitPos = nInitPos + 1;
                }
                else
                {
                    nInitPos = nInitPos - 1;
                }

                nPosItem = nPosItem + 1;
            }

            return 0;
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message.Trim(), "");
            return 0;
        }
    }

    public int Asc(string s)
    {
        // Returns the first byte of the string in Encoding.Default, not a Unicode code point. An
        // empty string yields an empty byte array, and indexing it throws.
        return System.Text.Encoding.Default.GetBytes(s)[0];
    }

    public char Chr(int c)
    {
        // Convert.ToChar throws OverflowException for values outside 0–65535.
        return System.Convert.ToChar(c);
    }

    /// <summary>
    /// Length is checked against the trimmed text, but the characters are taken from the untrimmed
    /// end, so trailing spaces count: right("ab  ", 2) gives "  ". A request longer than the
    /// trimmed text returns "".
    /// </summary>
    public string right(string par_cadena, int par_largo)
    {
        if (par_cadena.Trim().Length < par_largo)
        {
            return "";
        }

        return par_cadena.Substring(par_cadena.Length - par_largo, par_largo);
    }

    /// <summary>
    /// Same trimmed-length guard as right; the characters are taken from the start of the untrimmed
    /// string.
    /// </summary>
    public string left(string par_cadena, int par_largo)
    {
        if (par_cadena.Trim().Length < par_largo)
        {
            return "";
        }

        return par_cadena.Substring(0, par_largo);
    }

    /// <summary>
    /// StringBuilder.Insert with a count inserts that many copies. A count of 0 gives "" and a
    /// negative count throws ArgumentOutOfRangeException.
    /// </summary>
    public string replicate(string var_cadena, int var_cant)
    {
        StringBuilder result = new StringBuilder();
        return result.Insert(0, var_cadena, var_cant).ToString();
    }

    /// <summary>
    /// Left-pads the number with zeros to the given width: ceros(7, 3) gives "007". The width must
    /// be at least the digit count, because a negative replicate count throws.
    /// </summary>
    public string ceros(int var_nro, int var_cant_ceros)
    {
        return replicate("0", var_cant_ceros - var_nro.ToString().Trim().Length).ToString().Trim() + var_nro.ToString().Trim();
    }

    /// <summary>
    /// Same zero padding for text, which is trimmed before measuring: ("42", 5) gives "00042".
    /// </summary>
    public string ceros_con_string(string var_cadena, int var_cant_ceros)
    {
        return replicate("0", var_cant_ceros - var_cadena.Trim().Length).ToString().Trim() + var_cadena.Trim();
    }

    /// <summary>
    /// Zero-pads the integer part to the given width and appends two rounded decimals after a '.'.
    /// </summary>
    public string ceros_decimal(decimal var_nro, int var_cant_ceros)
    {
        // The "00.00" format rounds to two decimals and uses the current culture's separator.
        // IndexOf(".") assumes that separator is '.'.
        string nro = string.Format("{0:00.00}", var_nro);
        string nrodecimal = nro.Substring(nro.IndexOf(".") + 1);
        int nronumero = Convert.ToInt32(System.Math.Floor(var_nro));
        // Example 3.456 with width 5: "03.46" gives decimals "46", Floor gives 3, and nrodif is 4,
        // producing "00003.46".
        int nrodif = var_cant_ceros - nronumero.ToString().Trim().Length;
        String retorno = (replicate("0", nrodif) + nronumero.ToString().Trim() + "." + nrodecimal.ToString().Trim());
        return retorno;
    }

    /// <summary>
    /// Fixed-width numeric field in which the width counts both integer and decimal digits but not
    /// the point.
    /// </summary>
    public string ceros_decimal_exporta(decimal var_nro, int var_cant_ceros, bool retorna_punto)
    {
        string nro = string.Format("{0:00.00}", var_nro);
        string nronumero = nro.Substring(0, nro.IndexOf("."));
        string nrodecimal = nro.Substring(nro.IndexOf(".") + 1);
        // The integer part comes from the formatted string, so it has at least two digits. Example
        // 3.5 with width 8: "03" and "50" give nrodif 4, producing "000003.50" or, without the
        // point, "00000350".
        int nrodif = var_cant_ceros - nronumero.Trim().Length - nrodecimal.ToString().Trim().Length;
        String retorno = "";
        if (retorna_punto)
        {
            retorno = (replicate("0", nrodif) + nronumero.ToString().Trim() + "." + nrodecimal.ToString().Trim());
        }
        else
        {
            retorno = (replicate("0", nrodif) + nronumero.ToString().Trim() + nrodecimal.ToString().Trim());
        }

        return retorno;
    }

    /// <summary>
    /// Right-pads trimmed text with spaces to the width: ("ab", 5) gives "ab   ". Text already at
    /// or beyond the width is returned untrimmed and uncut.
    /// </summary>
    public string espacios(string var_cadena, int var_cant_espacios)
    {
        string retorno = "";
        int nrodif = var_cant_espacios - var_cadena.ToString().Trim().Length;
        if (nrodif > 0)
        {
            retorno = var_cadena.ToString().Trim() + replicate(" ", nrodif);
        }
        else
        {
            retorno = var_cadena;
        }

        return retorno;
    }

    /// <summary>
    /// Mirror of espacios that pads on the left for right-aligned columns: ("ab", 5) gives "   ab".
    /// </summary>
    public string espacios_izquierda(string var_cadena, int var_cant_espacios)
    {
        string retorno = "";
        int nrodif = var_cant_espacios - var_cadena.ToString().Trim().Length;
        if (nrodif > 0)
        {
            retorno = replicate(" ", nrodif) + var_cadena.ToString().Trim();
        }
        else
        {
            retorno = var_cadena;
        }

        return retorno;
    }

    /// <summary>
    /// Space-padded counterpart of ceros_decimal. The width applies only to the integer digits, and
    /// a negative nrodif makes replicate throw.
    /// </summary>
    public string espacios_decimal(decimal var_nro, int var_cantidad_espacios)
    {
        string nro = string.Format("{0:00.00}", var_nro);
        string nrodecimal = nro.Substring(nro.IndexOf(".") + 1);
        int nronumero = Convert.ToInt32(System.Math.Floor(var_nro));
        int nrodif = var_cantidad_espacios - nronumero.ToString().Trim().Length;
        String retorno = (replicate(" ", nrodif) + nronumero.ToString().Trim() + "." + nrodecimal.ToString().Trim());
        return retorno;
    }

    /// <summary>
    /// Generates a random date as "dd/MM/yyyy" that differs from par_fecha, repeating until it
    /// does. An empty par_fecha always differs, so only one pass is made.
    /// </summary>
    public string fecha_azar(System.Random par_funciones, string par_fecha)
    {
        int psAño = 0;
        int psMes = 0;
        int psDia = 0;
        string psFechaRetorno = "";
        while (true)
        {
            if (par_fecha != string.Empty)
            {
                // The year is read from characters 6–9, so par_fecha must be in "dd/MM/yyyy" form.
                // Random.Next excludes its upper bound, so the year falls between the given year
                // minus 1 and plus 1.
                psAño = par_funciones.Next(System.Convert.ToInt32(par_fecha.Substring(6, 4)) - 1, System.Convert.ToInt32(par_fecha.Substring(6, 4)) + 2);
            }
            else
            {
                // With no reference date, the year runs from 1940 up to the current year minus 19,
                // because the upper bound is exclusive.
                psAño = par_funciones.Next(1940, System.DateTime.Now.Year - 18);
            }

            psMes = par_funciones.Next(1, 13);
            // February days depend on year parity: 1–28 for even years and 1–27 for odd years, so
            // 29 February is never produced.
            if (((psAño % 2) == 0) & psMes == 2)
            {
                psDia = par_funciones.Next(1, 29);
            }

            if (((psAño % 2) != 0) & psMes == 2)
            {
                psDia = par_funciones.Next(1, 28);
            }

            switch (psMes)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    psDia = par_funciones.Next(1, 32);
                    break;
            }

            switch (psMes)
            {
                case 4:
                case 6:
                case 9:
                case 11:
                    psDia = par_funciones.Next(1, 31);
                    break;
            }

            psFechaRetorno = ceros(psDia, 2) + "/" + ceros(psMes, 2) + "/" + psAño.ToString().Trim();
            // Comparing the padded text guarantees a result different from the input date.
            if (psFechaRetorno.Trim() != par_fecha.Trim())
            {
                break;
            }
        }

        return psFechaRetorno;
    }

    /// <summary>
    /// Fills a RadDropDownList with a placeholder item followed by one item per row. Rows come from
    /// par_consulta when par_datatable is null, or from the supplied table otherwise.
    /// </summary>
    public void arma_datos_drop_downlist(RadDropDownList par_obj_dropdownlist, string par_campo_codigo, string par_campo_detalle, string par_texto, string par_consulta, DataTable par_datatable, System.Drawing.Image par_imagen = null, string par_campo_adicional_almacenar = "")
    {
        SqlConnection psConexion = null;
        try
        {
            if (par_datatable == null)
            {
                // The connection is opened here only when no table is supplied, and it is closed
                // after the rows are read.
                psConexion = abre_sql(false, "", "");
                System.Data.DataTable tabla = libcon1_a_datatable(psConexion, par_consulta, true);
                // When the source has no rows the list is not cleared, so existing items remain.
                if (tabla.Rows.Count > 0)
                {
                    limpia_drop_downlist(par_obj_dropdownlist);
                    // The placeholder has value 0, so codes of 0 in the data cannot be told apart
                    // from it by value.
                    par_obj_dropdownlist.Items.Add(new Telerik.WinControls.UI.RadListDataItem(par_texto.Trim(), 0));
                    for (int x = 0; x < tabla.Rows.Count; x++)
                    {
                        // Codes must convert to Int32. A DBNull or non-numeric code throws and is
                        // handled by the catch, leaving the list partly filled.
                        int codigo = Convert.ToInt32(tabla.Rows[x][par_campo_codigo]);
                        string texto = tabla.Rows[x][par_campo_detalle].ToString().Trim();
                        Telerik.WinControls.UI.RadListDataItem item = new Telerik.WinControls.UI.RadListDataItem();
                        item.Value = codigo;
                        item.Text = texto;
                        item.Image = par_imagen;
                        if (par_campo_adicional_almacenar.Trim() != "")
                        {
                            item.Tag = tabla.Rows[x][par_campo_adicional_almacenar].ToString().Trim();
                        }

                        par_obj_dropdownlist.Items.Add(item);
                    }
                }

                psConexion.Close();
            }
            else
            {
                if (par_datatable.Rows.Count > 0)
                {
                    limpia_drop_downlist(par_obj_dropdownlist);
                    par_obj_dropdownlist.Items.Add(new Telerik.WinControls.UI.RadListDataItem(par_texto.Trim(), 0));
                    for (int x = 0; x < par_datatable.Rows.Count; x++)
                    {
                        int codigo = Convert.ToInt32(par_datatable.Rows[x][par_campo_codigo]);
                        string texto = par_datatable.Rows[x][par_campo_detalle].ToString().Trim();
                        Telerik.WinControls.UI.RadListDataItem item = new Telerik.WinControls.UI.RadListDataItem();
                        item.Value = codigo;
                        item.Text = texto;
                        item.Image = par_imagen;
                        if (par_campo_adicional_almacenar.Trim() != "")
                        {
                            item.Tag = par_datatable.Rows[x][par_campo_adicional_almacenar].ToString().Trim();
                        }

                        par_obj_dropdownlist.Items.Add(item);
                    }
                }
            }

            // Selecting index 0 shows the placeholder item.
            par_obj_dropdownlist.Text = par_texto;
            par_obj_dropdownlist.ValueMember = par_campo_codigo;
            par_obj_dropdownlist.DisplayMember = par_campo_detalle;
            par_obj_dropdownlist.SelectedIndex = 0;
        }
        catch (System.Exception ex)
        {
            // Closes the connection if it was opened before the failure, then reports the error.
            if (psConexion != null)
            {
                psConexion.Close();
            }
            mensaje_error(ex.Message, "");
        }
    }

    /// <summary>
    /// Loads a query into a DataTable and binds it to a RadMultiColumnComboBox, with a placeholder
    /// row inserted at index 0.
    /// </summary>
    public void arma_datos_rad_MultiColumnComboBox(RadMultiColumnComboBox par_obj_MultiColumnComboBox, string par_campo_detalle, string par_texto, string par_campo_codigo, string par_consulta)
    {
        try
        {
            SqlConnection conexion = abre_sql(false, "", "");
            DataTable tabla = new DataTable();
            SqlDataReader reader = libcon1(conexion, par_consulta);
            // The reader and connection are closed right after loading, because the bound
            // DataTable no longer needs them.
            tabla.Load(reader);
            reader.Close();
            conexion.Close();
            // The placeholder row puts par_texto in the display column and neutral values in
            // Int32, Int64, decimal, string and Boolean columns. Columns of other types stay
            // DBNull.
            DataRow row = tabla.NewRow();
            for (int x = 0; x < tabla.Columns.Count; x++)
            {
                string var_tabla_nombre = tabla.Columns[x].ColumnName.ToString().Trim();
                if (var_tabla_nombre == par_campo_detalle.Trim())
                {
                    row[par_campo_detalle] = par_texto;
                    continue;
                }

                if (tabla.Columns[x].DataType == typeof(System.Int32))
                {
                    row[var_tabla_nombre] = 0;
                }

                if (tabla.Columns[x].DataType == typeof(System.Int64))
                {
                    row[var_tabla_nombre] = 0;
                }

                if (tabla.Columns[x].DataType == typeof(decimal))
                {
                    row[var_tabla_nombre] = 0;
                }

                if (tabla.Columns[x].DataType == typeof(System.String))
                {
                    row[var_tabla_nombre] = "";
                }

                if (tabla.Columns[x].DataType == typeof(System.Boolean))
                {
                    row[var_tabla_nombre] = false;
                }
            }

            tabla.Rows.InsertAt(row, 0);
            if (tabla.Rows.Count > 0)
            {
                par_obj_MultiColumnComboBox.NullText = par_texto;
                par_obj_MultiColumnComboBox.ValueMember = par_campo_codigo.Trim();
                par_obj_MultiColumnComboBox.DisplayMember = par_campo_detalle;
                par_obj_MultiColumnComboBox.DataSource = tabla;
                // SelectedIndex -1 leaves nothing selected, so NullText (par_texto) is shown until
                // the user picks a row.
                par_obj_MultiColumnComboBox.SelectedIndex = -1;
            }
            else
            {
                par_obj_MultiColumnComboBox.DataSource = null;
            }
        }
        catch (System.Exception ex)
        {
            mensaje_error(ex.Message, "");
        }
    }

    public void limpia_drop_downlist(RadDropDownList par_obj_dropdownlist)
    {
        par_obj_dropdownlist.Items.Clear();
    }

    /// <summary>
    /// Builds a themed, fixed-size RadButton at the given position.
    /// </summary>
    public RadButton crea_rad_button(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, string par_nombre_fte, float par_tamaño_fte, System.Drawing.FontStyle par_estilo_fte, ContentAlignment par_alineacion = ContentAlignment.MiddleCenter, System.Drawing.Image par_imagen = null)
    {
        RadButton rad = new RadButton();
        rad.Location = new Point(par_izquierda, par_arriba);
        rad.Size = new Size(par_ancho, par_alto);
        rad.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        rad.ThemeName = Globales.var_tema;
        rad.Text = par_texto;
        rad.TextAlignment = par_alineacion;
        rad.Name = par_name;
        rad.AutoSize = false;
        rad.TabIndex = par_tabindex;
        if (par_imagen != null)
        {
            rad.Image = par_imagen;
            // Images are held 5 pixels smaller than the button in each direction and stretched to
            // that size, so they always fit inside the border.
            rad.ButtonElement.ImagePrimitive.MaxSize = new Size(par_ancho - 5, par_alto - 5);
            rad.ButtonElement.ImagePrimitive.MinSize = new Size(par_ancho - 5, par_alto - 5);
            rad.ButtonElement.ImagePrimitive.ImageLayout = ImageLayout.Stretch;
            rad.ButtonElement.ImagePrimitive.ImageScaling = ImageScaling.SizeToFit;
            rad.ButtonElement.ImagePrimitive.Alignment = ContentAlignment.MiddleCenter;
        }

        return rad;
    }

    /// <summary>
    /// A 2-pixel-high Fixed3D label serves as a horizontal separator line.
    /// </summary>
    public Label crea_label_linea(string par_name, int par_tabindex, int par_ancho, int par_arriba, int par_izquierda)
    {
        Label my = new Label();
        my.AutoSize = false;
        my.Location = new Point(par_izquierda, par_arriba);
        my.Name = par_name;
        my.Width = par_ancho;
        my.Height = 2;
        my.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        my.TabIndex = par_tabindex;
        return my;
    }

    /// <summary>
    /// Themed fixed-size panel; par_visibilidad_linea controls whether its border is drawn.
    /// </summary>
    public RadPanel crea_radpanel(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, Telerik.WinControls.ElementVisibility par_visibilidad_linea = Telerik.WinControls.ElementVisibility.Visible)
    {
        RadPanel panel = new RadPanel();
        panel.Name = par_name;
        panel.AutoSize = false;
        panel.Location = new Point(par_izquierda, par_arriba);
        panel.Size = new Size(par_ancho, par_alto);
        panel.ThemeName = Globales.var_tema;
        panel.TabIndex = par_tabindex;
        panel.PanelElement.PanelBorder.Visibility = par_visibilidad_linea;
        return panel;
    }

    /// <summary>
    /// Themed fixed-size scrollable panel with caller-chosen border and per-axis scrollbar states.
    /// </summary>
    public RadScrollablePanel crea_RadScrollablePanel(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, System.Windows.Forms.BorderStyle par_BorderStyle, Telerik.WinControls.UI.ScrollState par_HorizontalScrollBarState, Telerik.WinControls.UI.ScrollState par_VerticalScrollBarState)
    {
        RadScrollablePanel panel = new RadScrollablePanel();
        panel.Name = par_name;
        panel.Location = new Point(par_izquierda, par_arriba);
        panel.Size = new Size(par_ancho, par_alto);
        panel.ThemeName = Globales.var_tema;
        panel.AutoSize = false;
        panel.TabIndex = par_tabindex;
        panel.PanelContainer.BorderStyle = par_BorderStyle;
        panel.HorizontalScrollBarState = par_HorizontalScrollBarState;
        panel.VerticalScrollBarState = par_VerticalScrollBarState;
        return panel;
    }

    /// <summary>
    /// Themed fixed-size RadLabel with the given font and alignment.
    /// </summary>
    public RadLabel crea_rad_label(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, string par_nombre_fte, float par_tamaño_fte, System.Drawing.FontStyle par_estilo_fte, ContentAlignment par_alineacion)
    {
        RadLabel my = new RadLabel();
        my.AutoSize = false;
        my.Location = new Point(par_izquierda, par_arriba);
        my.Size = new Size(par_ancho, par_alto);
        my.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        my.ThemeName = Globales.var_tema;
        my.Text = par_texto;
        my.TextAlignment = par_alineacion;
        my.AutoSize = false;
        my.Name = par_name;
        my.TabIndex = par_tabindex;
        return my;
    }

    /// <summary>
    /// Builds a themed RadAutoCompleteBox. Its inner text box and dropdown list are given the same
    /// font as the control, and the list has 26-pixel items and is as wide as the control.
    /// </summary>
    public RadAutoCompleteBox crea_rad_autocompletebox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, int par_maximo, string par_nombre_fte, float par_tamaño_fte, System.Drawing.FontStyle par_estilo_fte, HorizontalAlignment par_alineacion, bool par_multiline, string par_AutoCompleteDisplayMember, string par_AutoCompleteValueMember, AutoCompleteMode par_AutoCompleteMode)
    {
        RadAutoCompleteBox my = new RadAutoCompleteBox();
        my.Location = new Point(par_izquierda, par_arriba);
        my.Size = new Size(par_ancho, par_alto);
        my.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        my.ThemeName = Globales.var_tema;
        my.Text = par_texto;
        my.TextAlign = par_alineacion;
        my.Name = par_name;
        my.TabIndex = par_tabindex;
        my.MaxLength = par_maximo;
        my.ImeMode = ImeMode.Off;
        my.Multiline = par_multiline;
        my.AutoSize = false;
        my.AutoCompleteDisplayMember = par_AutoCompleteDisplayMember;
        my.AutoCompleteValueMember = par_AutoCompleteValueMember;
        my.AutoCompleteMode = par_AutoCompleteMode;
        ((Telerik.WinControls.VisualElement)(my.TextBoxElement)).Font = new System.Drawing.Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        ((Telerik.WinControls.RadElement)(my.ListElement)).AutoSize = false;
        ((Telerik.WinControls.VisualElement)(my.ListElement)).Font = new System.Drawing.Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        ((Telerik.WinControls.UI.RadListElement)(my.ListElement)).ItemHeight = 26;
        ((Telerik.WinControls.RadElement)(my.ListElement)).Size = new System.Drawing.Size(par_ancho, 30);
        // Key presses are routed to the shared General_KeyDown handler.
        my.KeyDown += new KeyEventHandler(General_KeyDown);
        return my;
    }

    public RadTextBox crea_rad_textbox(string par_name, int par_tabindex, int par_ancho, int par_alto, int par_arriba, int par_izquierda, string par_texto, int par_maximo, string par_nombre_fte, float par_tamaño_fte, System.Drawing.FontStyle par_estilo_fte, HorizontalAlignment par_alineacion, bool par_multiline = false)
    {
        RadTextBox my = new RadTextBox();
        my.AutoSize = false;
        my.Location = new Point(par_izquierda, par_arriba);
        my.Size = new Size(par_ancho, par_alto);
        my.Font = new Font(par_nombre_fte, par_tamaño_fte, par_estilo_fte);
        my.ThemeName = Globales.var_tema;
        my.Text = par_texto;
        my.TextAlign = par_alineacion;
        my.Name = par_name;
        my.TabIndex = par_tabindex;
        my.MaxLength = par_maximo;
        my.ImeMode = ImeMode.Off;
        my.Multiline = par_multiline;
        // Multiline boxes get a vertical scrollbar instead of the General_KeyDown handler; only
        // single-line boxes receive the handler.
        if (par_multiline)
        {
            my.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
        }
        else
        {
            my.KeyDown += new KeyEventHandler(General_KeyDown);
        }

        return my;
    }
    /// <summary>
    /// Decodes image bytes into a standalone Bitmap and returns null for null input or failure.
    /// </summary>
    public Image byteArrayToImage(byte[] bytesArr)
    {
        try
        {
            if (bytesArr == null)
            {
                return null;
            }

            MemoryStream memstr = new MemoryStream(bytesArr);
            Image imgStream = Image.FromStream(memstr);
            // Image.FromStream needs its stream for the image's lifetime. Copying into a new
            // Bitmap allows both the stream and the decoded image to be disposed.
            Image img = new Bitmap(imgStream);
            imgStream.Dispose();
            memstr.Dispose();
            return img;
        }
        catch (System.Exception ex)
        {
            // Errors here are shown directly in a MessageBox, not through mensaje_error.
            MessageBox.Show(ex.Message.Trim(), "");
            return null;
        }
    }
}
}

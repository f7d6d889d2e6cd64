/*
 * Appends timestamped messages to text files in the current working directory. Gerar_Log writes to
 * one file per day and returns that file's whole contents. Gerar_TXT_Erro writes to a file named
 * down to the second. Both still create the file when the message is empty.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace ImportarExcel.Adicionais
{
    public class clsLog
    {
        /// <summary>
        /// Gera log na pasta de trabalho atual.
        /// A estrutura é: [ Logtxt_ano_mes_dia ]
        /// </summary>
        /// <param name="_msg"></param>
        /// <returns></returns>
        public static string Gerar_Log(string _msg)
        {
            var comandoComErros = "";

            // Criando arquivo
            var arq = DateTime.Now.ToString("yyyy-MM-dd");
            // Dashes become underscores, giving a name of the form Logtxt_yyyy_MM_dd with no
            // extension.
            arq = "Logtxt_" + arq.Replace("-", "_");
            // Append creates the file if it is missing and otherwise writes at its end, so all
            // calls on the same day share one file.
            var fs = new FileStream(arq, FileMode.Append);
            var sw = new StreamWriter(fs, Encoding.UTF8);

            if (_msg != "")
                sw.WriteLine(DateTime.Now + " - " + _msg);

            if (comandoComErros != "")
                sw.WriteLine(comandoComErros);

            // Flushing and closing before the read-back ensures the new line is already on disk
            // when ReadAllText opens the file.
            sw.Flush();
            sw.Close();

            fs.Close();

            // The result is the whole day's log, not only this call's line, so it grows with each
            // call.
            var resultadoLeituraDoTxtCriado = File.ReadAllText(arq);

            return resultadoLeituraDoTxtCriado;
        }

        /// <summary>
        /// Gera log quando o erro é fatal na aplicação
        /// </summary>
        /// <param name="_msg"></param>
        public static void Gerar_TXT_Erro(string _msg) {
            var arqErr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // Dashes and colons both become underscores, so calls within the same second append to
            // one file.
            arqErr = "ERRO_" + arqErr.Replace("-", "_").Replace(":", "_");
            var fsErr = new FileStream(arqErr, FileMode.Append);
            var swErr = new StreamWriter(fsErr, Encoding.UTF8);

            if (_msg != "")
                swErr.WriteLine(DateTime.Now + " - " + _msg);

            swErr.Flush();
            swErr.Close();

            fsErr.Close();
        }
    }
}

using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ActualizadorDB
{
    /// <summary>
    /// Same name and extension always give the same path in TEMP, and WriteAllBytes overwrites any
    /// file already there.
    /// </summary>
    public static class TempFileHelper
    {
        /// <summary>
        /// Elimina caracteres inválidos para nombre de archivo.
        /// </summary>
        public static string SanitizeFileName(string fileName)
        {
            // regex de caracteres inválidos
            string invalid = new string(Path.GetInvalidFileNameChars());
            // Escape keeps every invalid character literal inside one character class, so each one
            // becomes "_" on its own; "a/b:c" gives "a_b_c".
            var regex = new Regex("[" + Regex.Escape(invalid) + "]");
            return regex.Replace(fileName, "_");
        }

        /// <summary>
        /// Guarda un byte[] en TEMP, con extensión y nombre “seguros”.
        /// </summary>
        /// <param name="data">Bytes a guardar</param>
        /// <param name="name">Nombre base (sin extensión)</param>
        /// <param name="extensionWithDot">Por ej. ".png"</param>
        /// <returns>Ruta completa al archivo en TEMP</returns>
        public static string SaveTempFile(byte[] data, string name, string extensionWithDot)
        {
            // An empty array is rejected too, so a zero-byte file is never written.
            if (data == null || data.Length == 0)
                throw new ArgumentException("data no puede ser null o vacío.", nameof(data));

            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("name no puede ser null o vacío.", nameof(name));

            // The extension is only checked for its leading dot; it is not sanitized like the
            // name.
            if (string.IsNullOrWhiteSpace(extensionWithDot) || !extensionWithDot.StartsWith("."))
                throw new ArgumentException("extensionWithDot debe iniciar con punto, ej: .png", nameof(extensionWithDot));

            // 1) SANITIZAR el nombre inicial (quita caracteres inválidos)
            string safeName = SanitizeFileName(name);

            // 2) COMBINAR con la extensión
            string fileName = safeName + extensionWithDot;

            // 3) Ruta a la carpeta TEMP
            string tempFolder = Path.GetTempPath();

            // 4) Combinación final
            string tempFullPath = Path.Combine(tempFolder, fileName);

            // 5) Guardar bytes
            File.WriteAllBytes(tempFullPath, data);

            // Retornar la ruta RESULTANTE
            return tempFullPath;
        }
    }
}

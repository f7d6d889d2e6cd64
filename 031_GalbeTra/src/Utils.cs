/*
 * Resolves file paths under a subdirectory and builds a two-character unit number from the
 * environment; the ini and log classes pass their names through MigrateFile with "conf" and "log".
 */
using System;
using System.IO;

namespace GalbeTra
{
    public class Utils
    {
        public static string MigrateFile(string filename, string directory)
        {
            string newname;

            try {
                Directory.CreateDirectory(directory);
            } catch (System.Exception ex) {
                Console.WriteLine("Unable to create directory: " + ex.Message);
            }

            newname = Path.Combine(directory, filename);

            // An existing file in the directory wins over one at the old path.
            if (File.Exists(newname))
                return newname;

            if (File.Exists(filename))
            {
                Console.WriteLine("Migrating " + filename + " to directory " + directory);
                try {
                    File.Move(filename, newname);
                } catch (Exception ex) {
                    Console.WriteLine("Unable to move file: " + ex.Message);
                    // If the move fails, the old path is used instead.
                    return filename;
                }
            }
            return newname;
        }

        public static string UserNumber()
        {
            string usernum;
            if (Environment.GetEnvironmentVariable("unit") == null)
                usernum = "";
            else
                usernum = Environment.GetEnvironmentVariable("unit");
            // Left-pads to two characters: "7" gives "07", unset gives "00", and longer values
            // stay unchanged.
            while (usernum.Length < 2)
                usernum = "0" + usernum;

            return usernum;
        }
    }
}

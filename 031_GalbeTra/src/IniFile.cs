using System;
using System.IO;
using System.Collections.Generic;

namespace GalbeTra
{
    /// <summary>
    /// Reads .ini files.
    /// 
    /// Handles sections, booleans, floats, integers, and string data.
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Section name to key/value map; section and key names are stored lower-cased, and
        /// "default" always exists after init.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> data;
        private bool fileLoaded;

        #region init
        /// <summary>
        /// Creates an IniFile with no data or filename.
        /// </summary>
        public IniFile()
        {
            init();
        }

        /// <summary>
        /// Creates an IniFile from a file.
        /// </summary>
        /// <param name="filename">File to load as ini.</param>
        public IniFile(string filename)
        {
            init();
            LoadFile(filename);
        }
        /// <summary>
        /// Resets to a single empty "default" section; called again by LoadFile on a second load so
        /// old sections do not leak into the new one.
        /// </summary>
        private void init()
        {
            fileLoaded = false;

            data = new Dictionary<string, Dictionary<string, string>>();
            data["default"] = new Dictionary<string, string>();
        }
        #endregion

        /// <summary>
        /// Dictionary used for this IniFile.
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> Dictionary
        {
            get { return data; }
        }

        /// <summary>
        /// Loads an array of strings as a ini file.
        /// </summary>
        /// <param name="rawfile">String with the file contents.</param>
        public void Load(string[] rawfile)
        {
            // Keys that appear before any section header land in "default".
            string section = "default";

            foreach (string line_r in rawfile)
            {
                string line = line_r.Trim();

                // Only a leading ';' marks a comment; a ';' later in a line stays part of the
                // value.
                if (line.StartsWith(";") || line.Length == 0)
                    continue; // blank or comment line

                // A header like "[Video]" becomes section "video". Repeating a header replaces
                // that section with an empty one, so keys from its earlier block are lost.
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // section
                    line = line.Substring(1, line.Length - 2).ToLower();

                    data[line] = new Dictionary<string, string>();

                    section = line;
                }
                else
                {
                    // key/value pair
                    string[] kv = line.Split(new char[] { '=' }, 2);
                    // Split is capped at two parts, so "a=b=c" gives key "a" and value "b=c". Keys
                    // and values keep any spaces around '=', so "a = b" stores key "a " and value
                    // " b".
                    if (kv.Length == 1)
                        data[section][kv[0].ToLower()] = ""; // key/value with no value
                    else
                        data[section][kv[0].ToLower()] = kv[1];
                }
            }
        }

        /// <summary>
        /// Loads an ini file.
        /// </summary>
        /// <param name="filename">Filename of ini file.</param>
        public void LoadFile(string filename)
        {
            // The name may be rewritten to "conf/<name>", and an existing file in the working
            // folder is moved there first.
            filename = Utils.MigrateFile(filename, "conf");

            // The first load adds to whatever Set has already stored; later loads start from
            // empty.
            if (fileLoaded)
                init(); // reset the file

            fileLoaded = true; // allow loads after the first or palette files
                                // will not be loaded properly.

            Load(System.IO.File.ReadAllLines(filename));
        }

        /// <summary>
        /// Checks if a section exists.
        /// </summary>
        /// <param name="sect">Name of section to check.</param>
        /// <returns>If the section exists.</returns>
        public bool SectionExists(string sect)
        {
            // An empty section name counts as present because callers map it to "default".
            if (sect == "")
                return true;
            return data.ContainsKey(sect.ToLower());
        }

        /// <summary>
        /// Checks if a key exists.
        /// </summary>
        /// <param name="sect">Name of section key is in.</param>
        /// <param name="key">Name of key to check for.</param>
        /// <returns>If the key exists.</returns>
        public bool KeyExists(string sect, string key)
        {
            // Throws on a null section or key.
            sect = sect.ToLower();

            if (sect == "")
                sect = "default";
            else
                if (!SectionExists(sect))
                    return false;

            return data[sect].ContainsKey(key.ToLower());
        }

        /// <summary>
        /// Check if a key is an integer.
        /// </summary>
        /// <param name="sect">Section the key is in.</param>
        /// <param name="key">The key to check.</param>
        /// <returns>If the key is an integer.</returns>
        public bool IsInteger(string sect, string key)
        {
            // A key missing from the named section is looked up in "default" instead, matching the
            // fallback in Get.
            if (!KeyExists(sect, key))
            {
                sect = "default";
                if (!KeyExists(sect, key))
                    return false;
            }
            int i;
            // TryParse uses the current culture, and text with a fraction such as "1.5" is not an
            // integer.
            if (Int32.TryParse(Get(sect, key), out i))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets an integer from a key.
        /// </summary>
        /// <param name="key">Key to get the integer from.</param>
        /// <param name="sect">Section to get the integer from.</param>
        /// <returns>The integer value.</returns>
        public int GetInteger(string sect, string key)
        {
            // Returns 0 both for a stored 0 and for a missing or non-numeric key; call IsInteger
            // to tell them apart.
            if (!IsInteger(sect, key))
            {
                sect = "default";
                if (!IsInteger(sect, key))
                    return 0;
            }
            int i;
            Int32.TryParse(Get(sect, key), out i);
            return i;
        }

        /// <summary>
        /// Checks if a key can be read as a float.
        /// </summary>
        /// <param name="key">Key to check if it is a float.</param>
        /// <returns>If the key is a float.</returns>
        public bool IsFloat(string sect, string key)
        {
            if (!KeyExists(sect, key))
            {
                sect = "default";
                if (!KeyExists(sect, key))
                    return false;
            }
            float f;
            // Parsing follows the current culture, so "1.5" may fail where ',' is the decimal
            // separator.
            if (float.TryParse(Get(sect, key), out f))
                return true;
            return false;
        }

        /// <summary>
        /// Gets a float from an ini file.
        /// </summary>
        /// <param name="key">Key to get the float from.</param>
        /// <returns>The float value.</returns>
        public float GetFloat(string sect, string key)
        {
            // Returns 0 for missing or unparsable keys, the same as a stored 0.
            if (!IsFloat(sect, key))
            {
                sect = "default";
                if (!IsFloat(sect, key))
                    return 0;
            }
            float f;
            float.TryParse(Get(sect, key), out f);
            return f;
        }

        /// <summary>
        /// Checks if a key is a boolean.
        /// </summary>
        /// <param name="sect">A section.</param>
        /// <param name="key">Key to check if is a boolean.</param>
        /// <returns>If the key is an ini file boolean.</returns>
        public bool IsBool(string sect, string key)
        {
            if (!KeyExists(sect, key))
            {
                sect = "default";
                if (!KeyExists(sect, key))
                    return false;
            }
            // Only true/yes/false/no count, in any letter case; "1" or "on" do not.
            switch (Get(sect, key).ToLower())
            {
                case "true":
                case "yes":
                case "false":
                case "no":
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Gets a boolean from an ini file.
        /// </summary>
        /// <param name="sect">Section the key is in.</param>
        /// <param name="key">Name of boolean key.</param>
        /// <param name="def">Default value for the bool.</param>
        /// <returns></returns>
        public bool GetBool(string sect, string key, bool def)
        {
            key = key.ToLower();

            // The fallback to "default" only happens when the key is missing; a present but
            // unreadable value gives def without looking in "default".
            if (!KeyExists(sect, key))
            {
                sect = "default";
                if (!KeyExists("default", key))
                    return def;
            }
            if (IsBool(sect, key))
            {
                // IsBool has already limited the value to four words, so anything other than
                // false/no here is true or yes.
                switch (Get(sect, key).ToLower())
                {
                    case "false":
                    case "no":
                        return false;
                    default:
                        return true;
                }
            }
            else if (IsInteger(sect, key))
            {
                if (GetInteger(sect, key) == 0)
                    return false;
                return true;
            }
            // Values like "on" or "1.0" fall through to the caller's default.
            return def;
        }

        /// <summary>
        /// Gets a string from an ini file.
        /// </summary>
        /// <param name="key">Ini file key.</param>
        /// <param name="section">Section to look under for the string.</param>
        /// <returns></returns>
        public string Get(string sect, string key)
        {
            key = key.ToLower();
            sect = sect.ToLower();
            if (sect == "")
                sect = "default";

            // A missing key is looked up in "default"; if still missing, the result is "" rather
            // than null, so a missing key and an empty value look the same.
            if (!KeyExists(sect, key))
            {
                if (KeyExists("default", key))
                    return data["default"][key];
                return "";
            }
            else
                return data[sect][key];
        }

        /// <summary>
        /// Sets a string in an ini file.
        /// </summary>
        /// <param name="Section">Section to put the key in.</param>
        /// <param name="Key">Key to write to.</param>
        /// <param name="Value">Value to write to the key.</param>
        /// <returns>If the write was successful.</returns>
        public ReturnCode Set(string Section, string Key, string Value)
        {
            Key = Key.ToLower();
            Section = Section.ToLower();
            if (Section == "")
                Section = "default";

            // Writing to an unknown section creates it; Set never fails.
            if (!SectionExists(Section))
                data[Section] = new Dictionary<string,string>();

            data[Section][Key] = Value;

            return new ReturnCode(true, "");
        }

        /// <summary>
        /// Sets an integer in an ini file.
        /// </summary>
        /// <param name="Section">Section to put the key in.</param>
        /// <param name="Key">Key to write to.</param>
        /// <param name="Value">Value to write.</param>
        /// <returns>If the write was successful.</returns>
        public ReturnCode SetInt(string Section, string Key, int Value)
        {
            Key = Key.ToLower();
            Section = Section.ToLower();

            // A key that exists only in "default" counts as existing here, so its type is checked
            // even though the write goes to the named section.
            if (KeyExists(Section, Key)) {
                if (!IsInteger(Section, Key))
                    return new ReturnCode(false, "Attempted to overwrite a key of a different type.");
            }
            
            

            return Set(Section, Key, Value.ToString());
        }

        /// <summary>
        /// Sets a boolean in the ini file.
        /// </summary>
        /// <param name="Section">Section to put the key in.</param>
        /// <param name="Key">Key to write to.</param>
        /// <param name="Value">Value to write.</param>
        public ReturnCode SetBool(string Section, string Key, bool Value)
        {
            Key = Key.ToLower();
            Section = Section.ToLower();

            if (KeyExists(Section, Key)) {
                if (!IsBool(Section, Key))
                    return new ReturnCode(false, "Attempted to overwrite a key of a different type.");
            }

            // bool.ToString writes "True" or "False", which IsBool and GetBool accept because they
            // compare lower-cased.
            return Set(Section, Key, Value.ToString());
        }

        /// <summary>
        /// Sets a float in an ini file.
        /// </summary>
        /// <param name="Section">Section to put the key in.</param>
        /// <param name="Key">Key to write to.</param>
        /// <param name="Value">Value to write.</param>
        /// <returns>If the write was successful.</returns>
        public ReturnCode SetFloat(string Section, string Key, float Value)
        {
            Key = Key.ToLower();
            Section = Section.ToLower();

            if (KeyExists(Section, Key))
            {
                if (!IsFloat(Section, Key))
                    return new ReturnCode(false, "Attempted to overwrite a key of a different type.");
            }
            // float.ToString uses the current culture, so the stored text reads back only under a
            // culture with the same decimal separator.
            return Set(Section, Key, Value.ToString());
        }
    }
}

/*
 * Keeps a registry of function definitions, each pairing a name with a token source. Definitions
 * that have a numeric id are built on first request by id and cached in an array, while others are
 * added by name through Register and kept in a name table. FindByName tries the name as given in
 * the id table and then in the name table, and retries both with a normalized, uppercased name if
 * neither matches. Id looks the name up on every call, and IsBuiltIn, RequiresReference and Render
 * all derive their answers from that id.
 */
using System;
using LanvoDex.Utilities;
using MellaRio.Base;
using MellaRio.Core.Spreadsheet.Formatting;
using System.Runtime.CompilerServices;

namespace MellaRio.Core.Spreadsheet.Collections
{
    internal partial class FunctionDefinition
    {
        /// <summary>
        /// Sentinel returned by Id for a name that has no id; IsBuiltIn treats it as not built in.
        /// </summary>
        private const ErrorCode2 UnknownId = (ErrorCode2)255;

        /// <summary>
        /// Maps names to ids and is consulted by Id and FindByName.
        /// </summary>
        private static System.Collections.Hashtable idsByName;

        /// <summary>
        /// Keyed by uppercased name; holds the definitions added through Register.
        /// </summary>
        private static System.Collections.Hashtable instancesByName;

        /// <summary>
        /// Cache indexed by id, filled lazily by GetById.
        /// </summary>
        private static FunctionDefinition[] instancesById;

        private string functionName;

        private BitSource tokens;

        [SpecialName]
        public string Name()
        {
            return functionName;
        }

        [SpecialName]
        public ErrorCode2 Id()
        {
            object obj = idsByName[(object)functionName];
            // A Hashtable indexer yields null for a missing key, so an unknown name gives
            // UnknownId instead of throwing.
            return ((obj != null) ? (ErrorCode2)obj : UnknownId);
        }

        [SpecialName]
        public BitSource Tokens()
        {
            return tokens;
        }

        [SpecialName]
        public bool IsBuiltIn()
        {
            ErrorCode2 id = Id();
            // Ids below 380, other than the sentinel, count as built in: id 215 is built in, while
            // id 380 is not.
            return id != UnknownId && (int)id < 380;
        }

        [SpecialName]
        public bool RequiresReference()
        {
            ErrorCode2 id = Id();
            // Only the six listed ids answer true, and every other id, including UnknownId,
            // answers false.
            switch ((int)id)
            {
                case 63:
                case 74:
                case 78:
                case 125:
                case 148:
                case 221:
                    return true;
            }

            return false;
        }

        public string Render(FormulaCell cell)
        {
            string result = functionName;
            // Only id 215 can render differently, and only for the listed cell formats; any other
            // format keeps the function name.
            if ((int)Id() == 215)
            {
                switch ((int)cell.Format())
                {
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 16:
                        return RecordTableEnumerator.b("u膅`xdjnklf镌c蛨mjwmdj", 11);
                    case 14:
                        return RecordTableEnumerator.b("u膅`xdjnklf镌c蛨mjwmdj", 11);
                }
            }

            return result;
        }

        public static FunctionDefinition GetById(int index)
        {
            if (index >= instancesById.Length)
            {
                return null;
            }
            // Double-checked locking: the outer check skips the lock once a slot is filled, and
            // the inner check makes sure only one Create runs for a slot when threads race.
            if (instancesById[index] == null)
            {
                lock (instancesById)
                {
                    if (instancesById[index] == null)
                    {
                        instancesById[index] = Create((ErrorCode2)index);
                    }
                }
            }
            return instancesById[index];
        }

        public static FunctionDefinition FindByName(string name)
        {
            object obj = idsByName[(object)name];
            if (obj != null)
            {
                return GetById((int)obj);
            }
            obj = instancesByName[(object)name];
            if (obj != null)
            {
                return (FunctionDefinition)obj;
            }
            // Uppercasing lets a lookup match names added through Register, whose keys are
            // uppercase.
            string text = name.ToUpper();
            if (text.StartsWith(RecordTableEnumerator.b("@kej", 1)))
            {
                text = text.Substring(6);
            }
            // If normalizing changed nothing, a second round would repeat the first, so the method
            // returns null at once.
            if (text == name)
            {
                return null;
            }
            name = text;
            obj = idsByName[(object)name];
            if (obj != null)
            {
                return GetById((int)obj);
            }
            obj = instancesByName[(object)name];
            if (obj != null)
            {
                return (FunctionDefinition)obj;
            }
            return null;
        }

        public static FunctionDefinition Create(string name)
        {
            // A definition made from a name alone gets its token source parsed from a fixed format
            // string.
            return new FunctionDefinition(name, FormatParser2.ParseFormat(RecordTableEnumerator.b("@教鄘汉邹", 5)));
        }

        public static FunctionDefinition CreateFromArguments(string name, int minArgs, int maxArgs, OperandKind returnKind, OperandKind[] argumentKinds)
        {
            // A function with no arguments gets a ModeCode built from the return kind alone rather
            // than a created format.
            if (minArgs == 0 && maxArgs == 0)
            {
                return new FunctionDefinition(name, new ModeCode(returnKind));
            }

            return new FunctionDefinition(name, FormatParser2.CreateFormat(minArgs, maxArgs, returnKind, argumentKinds, argumentKinds));
        }

        public static void Register(string name, int minArgs, int maxArgs, OperandKind returnKind, OperandKind[] argumentKinds)
        {
            string key = name.ToUpper();
            // The first registration of a name wins, in any letter case. Later ones are ignored,
            // so Add never sees a duplicate key, and the stored definition keeps the name's
            // original case.
            if (instancesByName[(object)key] == null)
            {
                instancesByName.Add((object)key, (object)CreateFromArguments(name, minArgs, maxArgs, returnKind, argumentKinds));
            }
        }

        private FunctionDefinition(string name, BitSource tokenSource)
        {
            functionName = name;
            tokens = tokenSource;
        }

        /// <summary>
        /// Parses the format string and hands the result to the main constructor.
        /// </summary>
        private FunctionDefinition(string name, string format)
            : this(name, FormatParser2.ParseFormat(format))
        {
        }
    }
}

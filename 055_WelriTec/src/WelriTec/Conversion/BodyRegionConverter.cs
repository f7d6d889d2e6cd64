/*
 * Holds the working state of a partial converter class that implements IDisposable: two character
 * constants, integer counters, many boolean flags, and a large set of dictionaries, lists and
 * stacks. Most collections are reached through expression-bodied properties that create an empty
 * instance with ??= on first access and return that same instance afterwards, so a collection
 * field stays null until something reads its property. Five public boolean properties read and
 * write their backing fields with no checks. No member here parses or converts anything; they only
 * store and expose state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
#pragma warning disable CS1591

namespace WelriTec.Conversion
{
    internal partial class BodyRegionConverter : IDisposable
    {
        /// <summary>
        /// Character "\r". Which can be used in for jumping line.
        /// </summary>
        internal const char CR = '\r';

        /// <summary>
        /// Character "\n". Which can be used in for jumping line.
        /// </summary>
        internal const char NX = '\n';

        private static readonly char[] TrimChar;

        private DocxReadContext m_readContext;

        private Document m_document;

        private LoadDocx m_parser;

        /// <summary>
        /// These int fields and the bool flags around them start at the language defaults of 0 and
        /// false, since nothing here initializes them.
        /// </summary>
        private int m_nCurrentParaId;

        private int m_nCurrentRunId;

        private int m_nCurrentTableId;

        private int m_nCurrentCellId;

        private bool m_bCharacterStyleUpToDate;

        private bool m_bParaIdMustHex;

        private bool m_bParaIdMustZero;

        private bool m_bSkipLoadAuxRes;

        /// <summary>
        /// Two-level map: an int key selects an inner map from int to string, so a lookup must find
        /// the outer key before it can search the inner one.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> m_dicRsidTables;

        private Dictionary<string, CharacterStyleStudyUnit> m_dicCharacterStyles;

        private bool m_bReadContentStop;

        private bool m_bReadFootnoteRefStop;

        private bool m_bReadVManner;

        private bool m_bRevisionDeleted;

        private bool m_bCustomXml;

        private bool m_bCurParaHasContent;

        private bool m_bCurParaIsSeperator;

        /// <summary>
        /// Values are byte arrays rather than streams, so each entry holds its whole content in
        /// memory.
        /// </summary>
        private Dictionary<string, byte[]> m_dicDelPartNameStreamView;

        private Dictionary<string, CharacterStyleStudyUnit> m_dicHyperListGroup;

        private Dictionary<string, CharacterStyleStudyUnit> m_dicMainPartList;

        private Dictionary<string, CharacterStyleStudyUnit> m_dicMainPartListTemp;

        private Dictionary<string, CharacterStyleStudyUnit> m_dicMainPartHyperList;

        private Dictionary<string, Dictionary<string, CharacterStyleStudyUnit>> m_dicSectionNameAndAttributes;

        private Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> m_dicHeaderFooter;

        private List<string> m_hyperRidList;

        /// <summary>
        /// Stack gives last-in, first-out order, so the most recently pushed Field is the first one
        /// popped or peeked; m_stackField below follows the same rule.
        /// </summary>
        private Stack<Field> m_stackFldSimple;

        private Dictionary<string, string> m_dicTargetName;

        /// <summary>
        /// Internal rather than private, so code elsewhere in the assembly can read this field
        /// directly and sees null until DicImagePartNameAndStream is first read; the next field and
        /// DicRelativePartNameAndStream behave the same way.
        /// </summary>
        internal Dictionary<string, Stream> m_dicImagePartNameAndStream;

        internal Dictionary<string, Dictionary<string, Stream>> m_dicRelativePartNameAndStream;

        private List<string> m_listCustomXml;

        /// <summary>
        /// DictionaryEntry is the non-generic key/value struct from System.Collections, so its Key
        /// and Value come back as object and need a cast, and reading an entry out of the
        /// dictionary yields a copy of the struct.
        /// </summary>
        private Dictionary<string, DictionaryEntry> m_dicHlStyles;

        private Dictionary<string, DictionaryEntry> m_dicDocDefaultPProperty;

        private Dictionary<string, DictionaryEntry> m_dicHpyColor;

        private Dictionary<string, DictionaryEntry> m_dictAlignment;

        private Dictionary<int, string> m_dicShapeNameWithId;

        private Dictionary<string, Comment> m_dicCommentWithId;

        private Dictionary<int, Footnote> m_dicFootnote;

        private Dictionary<int, Footnote> m_dicEndnote;

        private bool m_bInstrText;

        private bool m_bFirst;

        private bool m_bHasEncounterBreakOrTab;

        private bool m_bTextByAltChoice;

        private Dictionary<string, string> m_dicLastRendered;

        private Dictionary<string, string> m_dictShapeType;

        private Dictionary<string, string> m_dictShapeTypeString;

        /// <summary>
        /// Nested string maps: the outer key selects a whole inner dictionary, which the lazy
        /// DicMappedAlternateContent accessor does not create, so each inner dictionary has to be
        /// added before it is used.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> m_dicMappedAlternateContent;

        private Dictionary<string, string> m_dictCustomXmlPropertyIdAndString;

        private Dictionary<string, string> m_dicWordMLHeaderAndStyleGroup;

        private Dictionary<string, string> m_dicUIPriorityOfMLStyle;

        private Dictionary<string, Dictionary<string, string>> m_dicWordMLStyleInfoWithFixedID;

        private bool m_bTextByAltFallback;

        private Dictionary<string, Dictionary<string, DictionaryEntry>> m_dictValAndStyle;

        private Dictionary<string, string> m_dicTransitionalDxaValueWithMeasure;

        private List<string> m_listAttributes;

        private List<string> m_listAddAttributes;

        private int m_nFldSimpleIndex;

        /// <summary>
        /// Array field with no lazy accessor, so it stays null until assigned and must be checked
        /// before indexing.
        /// </summary>
        private string[] m_strLang;

        private TextRange m_tempRun;

        private bool m_bIgnoreFlag;

        private bool m_bCurParaStartOfLine;

        private bool m_bInFldSimple;

        private int m_nSkipFlag;

        private HeaderFooterType m_tempHFType;

        private bool m_bInHeaderFooter;

        private Stack<Field> m_stackField;

        private bool m_bInComment;

        private bool m_bInFootnote;

        private int m_nFieldDepth;

        private Dictionary<string, string> m_dicBookmarkNames;

        private Paragraph m_curParagraph;

        private bool m_bInTable;

        private bool m_bInFieldResult;

        private List<string> m_listSkipElementNames;

        private FieldMark m_curFieldMark;

        private IDocumentObject m_lastBody;

        private bool m_bCommentStarted;

        private Comment m_curComment;

        private Dictionary<Comment, string> m_dicCommentAndParentId;

        /// <summary>
        /// Lazy-creation pattern used by each collection property in this class: ??= assigns a new
        /// empty collection only when the field is null, so the first read allocates and later
        /// reads return that same instance; setting the field back to null makes the next read
        /// start over with an empty collection.
        /// </summary>
        private List<string> ListSkipElementNames => m_listSkipElementNames ??= new List<string>();

        /// <summary>
        /// Only the outer dictionary is created here; the inner dictionary for each
        /// HeaderFooterType must be added separately, and reading a missing type through the
        /// indexer throws KeyNotFoundException.
        /// </summary>
        internal Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>> DicHeaderFooter => m_dicHeaderFooter ??= new Dictionary<HeaderFooterType, Dictionary<string, HeaderFooter>>();

        internal List<string> ListAddAttributes => m_listAddAttributes ??= new List<string>();

        internal List<string> ListAttributes => m_listAttributes ??= new List<string>();

        internal Dictionary<string, Dictionary<string, DictionaryEntry>> DictValAndStyle => m_dictValAndStyle ??= new Dictionary<string, Dictionary<string, DictionaryEntry>>();

        internal Dictionary<string, Dictionary<string, string>> MLStyleInfoWithFixedID => m_dicWordMLStyleInfoWithFixedID ??= new Dictionary<string, Dictionary<string, string>>();

        private Dictionary<Comment, string> DicCommentAndParentId => m_dicCommentAndParentId ??= new Dictionary<Comment, string>();

        internal Dictionary<string, string> DicUIPriorityOfMLStyle => m_dicUIPriorityOfMLStyle ??= new Dictionary<string, string>();

        internal Dictionary<string, string> WMLHeaderAndGroup => m_dicWordMLHeaderAndStyleGroup ??= new Dictionary<string, string>();

        internal Dictionary<string, string> DictCustomXmlPropertyIdAndString => m_dictCustomXmlPropertyIdAndString ??= new Dictionary<string, string>();

        internal Dictionary<string, string> DicLastRendered => m_dicLastRendered ??= new Dictionary<string, string>();

        internal Dictionary<string, string> DictShapeType => m_dictShapeType ??= new Dictionary<string, string>();

        internal Dictionary<string, string> DictShapeTypeString => m_dictShapeTypeString ??= new Dictionary<string, string>();

        internal Dictionary<string, Dictionary<string, string>> DicMappedAlternateContent => m_dicMappedAlternateContent ??= new Dictionary<string, Dictionary<string, string>>();

        internal Dictionary<string, Comment> DicCommentWithId => m_dicCommentWithId ??= new Dictionary<string, Comment>();

        private Dictionary<int, string> DicShapeNameWithId => m_dicShapeNameWithId ??= new Dictionary<int, string>();

        /// <summary>
        /// Once created, this returns the same instance as the internal field; reads through the
        /// property never yield null, unlike direct reads of m_dicImagePartNameAndStream.
        /// </summary>
        internal Dictionary<string, Stream> DicImagePartNameAndStream => m_dicImagePartNameAndStream ??= new Dictionary<string, Stream>();

        internal Dictionary<string, Dictionary<string, Stream>> DicRelativePartNameAndStream => m_dicRelativePartNameAndStream ??= new Dictionary<string, Dictionary<string, Stream>>();

        private Dictionary<string, string> DicTargetName => m_dicTargetName ??= new Dictionary<string, string>();

        internal List<string> ListCustomXml => m_listCustomXml ??= new List<string>();

        internal Dictionary<string, DictionaryEntry> DicHlStyles => m_dicHlStyles ??= new Dictionary<string, DictionaryEntry>();

        private Dictionary<string, DictionaryEntry> DicDocDefaultPProperty => m_dicDocDefaultPProperty ??= new Dictionary<string, DictionaryEntry>();

        private Dictionary<string, DictionaryEntry> DicHpyColor => m_dicHpyColor ??= new Dictionary<string, DictionaryEntry>();

        private Dictionary<string, DictionaryEntry> DictAlignment => m_dictAlignment ??= new Dictionary<string, DictionaryEntry>();

        /// <summary>
        /// Creates only the outer dictionary of the two-level map; inner int-to-string maps are not
        /// made here.
        /// </summary>
        private Dictionary<int, Dictionary<int, string>> RsidTable => m_dicRsidTables ??= new Dictionary<int, Dictionary<int, string>>();

        private Dictionary<string, CharacterStyleStudyUnit> DicCharacterStyles => m_dicCharacterStyles ??= new Dictionary<string, CharacterStyleStudyUnit>();

        /// <summary>
        /// Pass-through property with no validation or side effects; it reads false until a caller
        /// sets it, and the four properties after it follow the same pattern.
        /// </summary>
        public bool SkipLoadAuxRes
        {
            get
            {
                return m_bSkipLoadAuxRes;
            }
            set
            {
                m_bSkipLoadAuxRes = value;
            }
        }

        public bool ReadContentStop
        {
            get
            {
                return m_bReadContentStop;
            }
            set
            {
                m_bReadContentStop = value;
            }
        }

        public bool ReadFootnoteRefStop
        {
            get
            {
                return m_bReadFootnoteRefStop;
            }
            set
            {
                m_bReadFootnoteRefStop = value;
            }
        }

        public bool ParaIdMustHex
        {
            get
            {
                return m_bParaIdMustHex;
            }
            set
            {
                m_bParaIdMustHex = value;
            }
        }

        public bool ParaIdMustZero
        {
            get
            {
                return m_bParaIdMustZero;
            }
            set
            {
                m_bParaIdMustZero = value;
            }
        }

        /// <summary>
        /// Unlike ListSkipElementNames, which holds strings, this list holds ints; it is created on
        /// first read like the other collections.
        /// </summary>
        private List<int> ListSkipElementLocalName => oaw ??= new List<int>();

        /// <summary>
        /// Being a List, it accepts the same number more than once, and Contains checks scan it
        /// from the start.
        /// </summary>
        private List<int> ListFootnoteId => oav ??= new List<int>();

        internal Dictionary<string, CharacterStyleStudyUnit> DicHyperListGroup => m_dicHyperListGroup ??= new Dictionary<string, CharacterStyleStudyUnit>();

        /// <summary>
        /// Despite Stream in its name, the values of this dictionary are byte arrays.
        /// </summary>
        private Dictionary<string, byte[]> DicDelPartNameStream => m_dicDelPartNameStreamView ??= new Dictionary<string, byte[]>();

        private Dictionary<string, CharacterStyleStudyUnit> DicMainPartList => m_dicMainPartList ??= new Dictionary<string, CharacterStyleStudyUnit>();

        /// <summary>
        /// Same element type as DicMainPartList but a separate dictionary instance, so entries
        /// added to one are not visible through the other.
        /// </summary>
        private Dictionary<string, CharacterStyleStudyUnit> DicMainPartListTemp => m_dicMainPartListTemp ??= new Dictionary<string, CharacterStyleStudyUnit>();

        private Dictionary<string, CharacterStyleStudyUnit> DicMainPartHyperList => m_dicMainPartHyperList ??= new Dictionary<string, CharacterStyleStudyUnit>();

        /// <summary>
        /// Footnotes keyed by int: Add with an existing key throws ArgumentException, while
        /// assigning through the indexer overwrites the earlier footnote.
        /// </summary>
        private Dictionary<int, Footnote> DicFootnote => m_dicFootnote ??= new Dictionary<int, Footnote>();
    }
}

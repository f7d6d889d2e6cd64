/*
 * Builds two fixed sets of string keys once and answers membership questions against them. The
 * static constructor creates the shared instance, and the instance constructor allocates both
 * dictionaries before Init fills them. Each key comes from PdfNamedAction.b applied to a string
 * literal and the length passed alongside it. The dictionaries store only null values, so they act
 * as sets. After Init returns the sets are never changed, so ContainsActionName and
 * ContainsReservedName only read them.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using LanvoDex.Actions;

internal class NamedActionRegistry
{
    /// <summary>
    /// Assigned once by the static constructor and returned by GetInstance. The public constructor
    /// can still create further, separate instances.
    /// </summary>
    private static NamedActionRegistry instance;
    /// <summary>
    /// Keys checked by ContainsActionName. Every value is null, so only the presence of a key
    /// matters.
    /// </summary>
    private Dictionary<string, Object> m_supportedNames;
    /// <summary>
    /// Keys checked by ContainsReservedName. This set is built and queried separately from
    /// m_supportedNames, so the code does not stop one key from appearing in both.
    /// </summary>
    private Dictionary<string, Object> m_noSupportNames;

    /// <summary>
    /// The runtime runs this at most once per application domain, before the first access to a
    /// static member. That gives GetInstance a fully built object without explicit locking.
    /// </summary>
    static NamedActionRegistry()
    {
        instance = new NamedActionRegistry();
    }

    /// <summary>
    /// Both dictionaries must exist before Init runs, because Init adds to them directly. With the
    /// order reversed, the first Add would throw NullReferenceException. Every call to this
    /// constructor builds its own pair of sets.
    /// </summary>
    public NamedActionRegistry()
    {
        this.m_noSupportNames = new Dictionary<string, Object>();
        this.m_supportedNames = new Dictionary<string, object>();
        Init();
    }

    /// <summary>
    /// Returns the object built by the static constructor. Callers that use only this method
    /// therefore share a single pair of sets.
    /// </summary>
    public static NamedActionRegistry GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Fills both sets in a fixed order with a single Add per entry. Dictionary.Add throws
    /// ArgumentException when a key is already present, so within each dictionary the values from b
    /// must all differ. Otherwise construction fails, and because the instance is built in the
    /// static constructor, that failure would surface as a TypeInitializationException.
    /// </summary>
    private void Init()
    {
        // The same value is passed unchanged to every b call below. Changing it changes the
        // arguments for every key at once.
        int methodLen = 5;
        // Each key is whatever b returns for the literal and methodLen. Lookups later match that
        // returned string, not the literal written here.
        this.m_supportedNames.Add(PdfNamedAction.b("7CFC2C698B7AF75D9EE285FC9552560F", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("6C600856FECEF6FB056B709DD918C042", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("06791359A4EED32450381309F97B996B", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("3E73243DEE17D0C7E57E7001A6B95C30", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("A94FE94FC102319C2768A8577B17BE2C", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("1F33FD29235F567B5121976F424EF7F3", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("EDD2F0269591A1642903C643A768A81E", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("40B3FA6EA76EF44BD619253D9F67726C", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("4EEE0A6B5FF0E24F6131110AA9F3D3EA", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("4B0E04291FE915275CA6FB20E4C9EBEF", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("9274A1D7DC9B31A99BDA321BEB1AB88E", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("C392055CA369636D97E4AB951CF27870", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("E91687D573BB26CE8C8E00148AE97465", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("2BD9F6482937B28BD9ADF8C7AD43F8E5", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("AFF334827EF69B015E21CF16C18EA71E", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("0491BAEBBE74A9D3554F1F8158C3664F", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("A508F81FB31949AB372AB03565615CCA", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("CBEAF0FA1DFE20F1CBD8A22A71C78F98", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("2ECEE2F3D1F09D1485E99A89E8E18EEA", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("A9938E7FF7C7EDD463F54FBE70A78E6B", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("DE5F4D128F9FC3034C181A20B6DD9D8D", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("2468102E9BA473FA45B98FECA7A49FA7", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("665B2B0FED1F983120A84057CB5D0592", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("2F9ACC2B9BCC664C188BA660AC6766F1", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("98AAC4D41EF5415E6A7C8704D227B101", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("05020602570DCD6A04FCFC064CFEC64F", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("AADB1B936781318B719AEFAF1E19D744", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("2E6806EA4220C9A38138B5862EE17036", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("15C7759F2B2478E4D037BC1ECBA63EDC", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("A71B32A6F8A47283E2FF14BC06752940", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("A46459442F0D99962469306A8364B522", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("F6FCCE9896434B879E5D87DE8B694F73", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("D60A84ACBA2F3A300A9E892B9E22766E", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("1499D6252AAA99A838E58B399157F8CB", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("1E8ABFC162E4C551F2A4228F49C48DC1", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("F32DD06813A65E7D243786F594325A10", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("494D411253CA6487A43919FDF3AA71DC", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("23AE47355C91CE3FEC15DB78A3740F9B", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("4476F53DE9B48FC920B735F445FC264E", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("50BB3A4B7CC87EBDFFD5E87666B22C1E", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("4477DCFEA9B556B889F06465CB1C923A", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("AA97C797C857656FD6118E6392FCB2B6", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("863149726B2E22ADA8BAD505BEA508F9", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("E8D2E672870F897FCC317CE053608A59", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("B098BB89153DCF568747D948A486421F", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("E83554AD8DEB879FF4B988CC44E1E934", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("7DB7054B24DC18A30488175B74502390", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("25925B1E17A78C3BEBE23AA616DD6C4F", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("F10B4106A796C0DC32B5AB8BF34B718F", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("45975EEE4E94FDAEEBBAE882892622B7", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        this.m_supportedNames.Add(PdfNamedAction.b("", methodLen), null);
        // These entries go into the second set. They are found only through ContainsReservedName,
        // never through ContainsActionName.
        this.m_noSupportNames.Add(PdfNamedAction.b("35371332659066C7B8426098390E22D9", methodLen), null);
        this.m_noSupportNames.Add(PdfNamedAction.b("8454F3DBE69FF957F6F08984F8309517", methodLen), null);
        this.m_noSupportNames.Add(PdfNamedAction.b("6B0F583E7A33EBB10AB6ACE562231675", methodLen), null);
        this.m_noSupportNames.Add(PdfNamedAction.b("5465972E25EAE407ABCC0237FC415944", methodLen), null);
    }  
        
    /// <summary>
    /// Uses the dictionary's default comparer, so matching is exact and case-sensitive. For
    /// example, a key that differs from a stored one only in letter case returns false. A null name
    /// makes ContainsKey throw ArgumentNullException instead of returning false.
    /// </summary>
    public bool ContainsActionName(String name)
    {
        return this.m_supportedNames.ContainsKey(name);
    }

    /// <summary>
    /// Works the same way as ContainsActionName but against the second set. A true result here says
    /// nothing about membership in the first set.
    /// </summary>
    public bool ContainsReservedName(String name)
    {
        return this.m_noSupportNames.ContainsKey(name);
    }
}

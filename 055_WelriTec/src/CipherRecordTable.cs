/*
 * Reads options and records from a CipherEngine, asking the engine again on every property access,
 * and finds a record by an integer key.
 */
using System;

class CipherRecordTable
{
    CipherEngine engine;

    [CLSCompliant(false)]
    internal CipherRecordTable(CipherEngine engine)
    {
        this.engine = engine;
    }

    internal OptionsRecord Options
    {
        get
        {
            return engine.ᜠ();
        }
    }

    internal sprᩕ[] Records
    {
        get
        {
            return engine.ᜏ();
        }
    }

    [CLSCompliant(false)]
    internal sprᩕ FindRecord(int A_0)
    {
        for (int num = 0; num < Records.Length; num++)
        {
            sprᩕ record = Records[num];
            if (record.ᜋ() == A_0)
            {
                return record;
            }
        }
        return null;
    }
}

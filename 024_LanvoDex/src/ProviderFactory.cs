/*
 * Supplies the base factory with a new DefaultProvider entry and a maximum-attempts value of 2.
 */
using System;

internal class ProviderFactory : ProviderFactoryBase
{
    // Methods
    protected override EntryBase CreateEntry()
    {
        return new DefaultProvider();
    }
    protected override UInt16 GetMaxAttempts()
    {
        return 2;
    }
}

/*
 * Converts calendar permission data from the web service into a CalendarPermission, and keeps its
 * permission level and read access together in one integer, permissionFlags, inherited from
 * CalendarPermissionBase. FromPermissionSet maps the level through LevelFromType, copies each
 * optional value only when its Specified flag is set, and maps read access through
 * ReadAccessFromType. The level setter overwrites the whole integer, while the read-access setter
 * changes only bits 0x2, 0x400 and 0x800, so the level has to be set before read access. The
 * getters read both values back from that same integer.
 */
using System;
using RenvoNex.Implementation.Exchange;
using RenvoNex.Implementation.Webservice.Reference;

internal sealed class CalendarPermission : CalendarPermissionBase
{
    public CalendarPermission(FolderId id) : base(id)
    {
    }

    /// <summary>
    /// Maps the web-service read-access enum onto the Exchange-side enum, one case at a time.
    /// </summary>
    internal static ExchangeCalendarPermissionReadAccess ReadAccessFromType(CalendarPermissionReadAccessType value)
    {
        switch (value)
        {
            case CalendarPermissionReadAccessType.None:
                return ExchangeCalendarPermissionReadAccess.None;

            case CalendarPermissionReadAccessType.TimeOnly:
                return ExchangeCalendarPermissionReadAccess.TimeOnly;

            case CalendarPermissionReadAccessType.TimeAndSubjectAndLocation:
                return ExchangeCalendarPermissionReadAccess.TimeAndSubjectAndLocation;

            case CalendarPermissionReadAccessType.FullDetails:
                return ExchangeCalendarPermissionReadAccess.FullDetails;
        }
        // Any value outside the four handled cases throws a plain Exception instead of falling
        // back to a default.
        throw new Exception("None");
    }

    /// <summary>
    /// Maps eleven named levels one to one; unlike ReadAccessFromType, an unmatched input returns
    /// Custom instead of throwing.
    /// </summary>
    internal static ExchangeCalendarPermissionLevel LevelFromType(CalendarPermissionLevelType value)
    {
        switch (value)
        {
            case CalendarPermissionLevelType.None:
                return ExchangeCalendarPermissionLevel.None;

            case CalendarPermissionLevelType.Owner:
                return ExchangeCalendarPermissionLevel.Owner;

            case CalendarPermissionLevelType.PublishingEditor:
                return ExchangeCalendarPermissionLevel.PublishingEditor;

            case CalendarPermissionLevelType.Editor:
                return ExchangeCalendarPermissionLevel.Editor;

            case CalendarPermissionLevelType.PublishingAuthor:
                return ExchangeCalendarPermissionLevel.PublishingAuthor;

            case CalendarPermissionLevelType.Author:
                return ExchangeCalendarPermissionLevel.Author;

            case CalendarPermissionLevelType.NoneditingAuthor:
                return ExchangeCalendarPermissionLevel.NoneditingAuthor;

            case CalendarPermissionLevelType.Robvovia:
                return ExchangeCalendarPermissionLevel.Robvovia;

            case CalendarPermissionLevelType.Contributor:
                return ExchangeCalendarPermissionLevel.Contributor;

            case CalendarPermissionLevelType.FreeBusyTimeOnly:
                return ExchangeCalendarPermissionLevel.FreeBusyTimeOnly;

            case CalendarPermissionLevelType.FreeBusyTimeAndSubjectAndLocation:
                return ExchangeCalendarPermissionLevel.FreeBusyTimeAndSubjectAndLocation;
        }
        return ExchangeCalendarPermissionLevel.Custom;
    }

    /// <summary>
    /// Returns null for a null source; otherwise builds a permission from the source's user id,
    /// level and optional flags.
    /// </summary>
    public static CalendarPermission FromPermissionSet(CalendarPermission2 source)
    {
        if (source == null)
        {
            return null;
        }
        // A source with no user id still gets a FolderId, built with the parameterless
        // constructor.
        CalendarPermission permission = new CalendarPermission((source.GetUserId() != null) ? new FolderId(source.GetUserId()) : new FolderId());
        // The level goes first because SetPermissionLevel replaces the whole flags integer; if it
        // ran after SetReadAccess, the read-access bits would be wiped.
        permission.SetPermissionLevel(LevelFromType(source.GetLevel()));
        // Optional values are copied only when their Specified flag is set, so unsent values leave
        // the new permission as the constructor built it.
        if (source.CanCreateItemsSpecified)
        {
            permission.SetCanCreateItems(source.GetCanCreateItems());
        }
        if (source.CanCreateSubFoldersSpecified)
        {
            permission.SetCanCreateSubFolders(source.GetCanCreateSubFolders());
        }
        if (source.DeleteItemsSpecified)
        {
            permission.SetDeleteItems(CalendarPermissionBase.ActionFromType(source.GetDeleteItems()));
        }
        if (source.EditItemsSpecified)
        {
            permission.SetEditItems(CalendarPermissionBase.ActionFromType(source.GetEditItems()));
        }
        if (source.IsFolderContactSpecified)
        {
            permission.SetIsFolderContact(source.GetIsFolderContact());
        }
        if (source.IsFolderOwnerSpecified)
        {
            permission.SetIsFolderOwner(source.GetIsFolderOwner());
        }
        if (source.IsFolderVisibleSpecified)
        {
            permission.SetIsFolderVisible(source.GetIsFolderVisible());
        }
        // Read access comes last, so its bits are ORed onto the integer that the level has already
        // written.
        if (source.ReadItemsSpecified)
        {
            permission.SetReadAccess(ReadAccessFromType(source.GetReadAccess()));
        }
        return permission;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ExchangeCalendarPermissionLevel GetPermissionLevel()
    {
        // Reads the flags integer as a level code, leaving out read-access bits 0x400 and 0x800.
        // Codes 0 to 11 are named, and anything else counts as Custom.
        return this.LevelFromInt(this.permissionFlags & ~0xC00);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetPermissionLevel(ExchangeCalendarPermissionLevel value)
    {
        // Plain assignment: the enum's value replaces every bit, including any read-access bits
        // set earlier.
        this.permissionFlags = (int) value;
    }

    /// <summary>
    /// Codes 0 to 10 map to named levels. Code 11, and any other value including negatives, gives
    /// Custom, so this never throws.
    /// </summary>
    public ExchangeCalendarPermissionLevel LevelFromInt(int value)
    {
        switch (value)
        {
            case 0:
                return ExchangeCalendarPermissionLevel.None;

            case 1:
                return ExchangeCalendarPermissionLevel.Owner;

            case 2:
                return ExchangeCalendarPermissionLevel.PublishingEditor;

            case 3:
                return ExchangeCalendarPermissionLevel.Editor;

            case 4:
                return ExchangeCalendarPermissionLevel.PublishingAuthor;

            case 5:
                return ExchangeCalendarPermissionLevel.Author;

            case 6:
                return ExchangeCalendarPermissionLevel.NoneditingAuthor;

            case 7:
                return ExchangeCalendarPermissionLevel.Robvovia;

            case 8:
                return ExchangeCalendarPermissionLevel.Contributor;

            case 9:
                return ExchangeCalendarPermissionLevel.FreeBusyTimeOnly;

            case 10:
                return ExchangeCalendarPermissionLevel.FreeBusyTimeAndSubjectAndLocation;

            case 11:
                return ExchangeCalendarPermissionLevel.Custom;
        }
        return ExchangeCalendarPermissionLevel.Custom;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ExchangeCalendarPermissionReadAccess GetReadAccess()
    {
        // Gathers three flag bits into a small number: bit 0x2 shifts down to 1, 0x400 to 2 and
        // 0x800 to 4. After SetReadAccess(TimeOnly), only 0x400 of the three is set, so the result
        // is 2 cast to the enum.
        return (ExchangeCalendarPermissionReadAccess) (((this.permissionFlags & 2) >> 1) | ((this.permissionFlags & 0x400) >> 9) | ((this.permissionFlags & 0x800) >> 9));
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetReadAccess(ExchangeCalendarPermissionReadAccess value)
    {
        // Each case clears the other two read-access bits and sets at most one, so at most one of
        // 0x2, 0x400 and 0x800 stays set. A value outside the four cases leaves the flags
        // unchanged.
        switch (value)
        {
            case ExchangeCalendarPermissionReadAccess.None:
                // -3, -1025 and -2049 are the complements of 0x2, 0x400 and 0x800, so each AND
                // clears only that one bit.
                this.permissionFlags &= -3;
                this.permissionFlags &= -1025;
                this.permissionFlags &= -2049;
                return;

            case ExchangeCalendarPermissionReadAccess.TimeOnly:
                this.permissionFlags &= -3;
                this.permissionFlags |= 0x400;
                this.permissionFlags &= -2049;
                return;

            case ExchangeCalendarPermissionReadAccess.TimeAndSubjectAndLocation:
                this.permissionFlags &= -3;
                this.permissionFlags &= -1025;
                this.permissionFlags |= 0x800;
                return;

            case ExchangeCalendarPermissionReadAccess.FullDetails:
                this.permissionFlags |= 2;
                this.permissionFlags &= -1025;
                this.permissionFlags &= -2049;
                return;
        }
    }
}

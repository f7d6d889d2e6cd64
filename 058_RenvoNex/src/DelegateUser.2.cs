/*
 * Holds one delegate's identity, folder permission settings and option flags, and converts them to
 * and from a DelegateUser2 object. The internal constructor copies a DelegateUser2 into these
 * fields, and ToUserType builds a new one from them. The getters and setters read and replace the
 * fields directly, with no null checks.
 */
using System;
using RenvoNex.Implementation.Webservice.Data;

internal sealed class DelegateUser
{
    /// <summary>
    /// Starts at the enum's default of 0; the DelegateUser2 constructor ORs flags in and SetOptions
    /// replaces the whole value.
    /// </summary>
    private DelegateOptions options;
    private FolderId user = new FolderId();
    private DelegatePermissionsSettings permission = new DelegatePermissionsSettings();

    public DelegateUser()
    {
    }

    public DelegateUser(string primarySmtpAddress, FolderPermissionLevel permissionLevel)
    {
        // The public constructor fills the FolderId and settings objects already created by the
        // field initializers rather than replacing them.
        user.SetPrimarySmtpAddress(primarySmtpAddress);
        permission.SetAllPermissions(permissionLevel);
    }

    internal DelegateUser(DelegateUser2 delegateUserType)
    {
        if (delegateUserType == null)
        {
            throw new ArgumentNullException("delegateUserType");
        }

        // A null part leaves the field-initialized default object in place instead of storing
        // null.
        if (delegateUserType.UserId != null)
        {
            user = new FolderId(delegateUserType.UserId);
        }

        if (delegateUserType.DelegatePermissions != null)
        {
            permission = new DelegatePermissionsSettings(delegateUserType.DelegatePermissions);
        }

        // A flag is set only when both its Specified marker and value are true, so Specified=true
        // with value=false leaves the bit clear.
        if (delegateUserType.ReceiveCopiesOfMeetingMessagesSpecified && delegateUserType.ReceiveCopiesOfMeetingMessages)
        {
            options |= DelegateOptions.ReceiveCopiesOfMeetingMessages;
        }

        if (delegateUserType.ViewPrivateItemsSpecified && delegateUserType.ViewPrivateItems)
        {
            options |= DelegateOptions.ViewPrivateItems;
        }
    }

    public FolderId GetUser()
    {
        return user;
    }

    public void SetUser(FolderId value)
    {
        user = value;
    }

    public DelegatePermissionsSettings GetPermission()
    {
        return permission;
    }

    public void SetPermission(DelegatePermissionsSettings value)
    {
        permission = value;
    }

    public DelegateOptions GetOptions()
    {
        return options;
    }

    public void SetOptions(DelegateOptions value)
    {
        options = value;
    }

    internal DelegateUser2 ToUserType()
    {
        DelegateUser2 result = new DelegateUser2();
        // A null user or permission, possible after SetUser(null) or SetPermission(null), gives a
        // null part rather than an exception.
        result.UserId = user == null ? null : user.ToUserIdType();
        result.DelegatePermissions = permission == null ? null : permission.ToDelegatePermissionsType();
        // Both Specified markers are always set, so a cleared flag is written as an explicit false
        // rather than left unspecified.
        result.ReceiveCopiesOfMeetingMessagesSpecified = true;
        result.ReceiveCopiesOfMeetingMessages = (options & DelegateOptions.ReceiveCopiesOfMeetingMessages) == DelegateOptions.ReceiveCopiesOfMeetingMessages;
        result.ViewPrivateItemsSpecified = true;
        result.ViewPrivateItems = (options & DelegateOptions.ViewPrivateItems) == DelegateOptions.ViewPrivateItems;
        return result;
    }
}

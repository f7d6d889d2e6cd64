namespace RenvoNex.Implementation.Webservice
{
    using System;

    /// <summary>
    /// Specifies the DeleteTaskType of the task.
    /// This enumeration is not part of EWS
    /// </summary>
    [FlagsAttribute]
    internal enum DeleteTaskType
    {
        /// <summary>
        /// Zero is the default, so an unset delete type never deletes permanently.
        /// </summary>
        None = 0,
        DeletePermanently = 1,

    }

    /// <summary>
    /// Specifies how a folder is emptied.
    /// </summary>
    [Flags]
    internal enum EmptyFolderType
    {
        None = 0,
        /// <summary>
        /// The bits combine: DeleteSubfolders | DeletePermanently gives 3 and requests both. Test
        /// each bit with a mask rather than by equality.
        /// </summary>
        DeleteSubfolders = 1,
        DeletePermanently = 2,
    }

    /// <summary>
    /// Specifies the status of the task.
    /// </summary>
    internal enum EwsTaskStatus
    {
        /// <summary>
        /// The numbers, not the declaration order, fix each status: 0 NotStarted, 1 InProgress, 2
        /// Completed, 3 WaitingOnOthers, 4 Deferred. Keep them if members are reordered.
        /// </summary>
        Completed = 2,
        Deferred = 4,
        InProgress = 1,
        NotStarted = 0,
        WaitingOnOthers = 3,
    }

    /// <summary>
    /// Enum that defines EWS User's busyness at a particular date time.
    /// </summary>
    internal enum EwsUserBusyness
    {
        /// <summary>
        /// Indicating Busy
        /// </summary>
        Busy = 2,

        /// <summary>
        /// Indicating Free
        /// </summary>
        Free = 0,

        /// <summary>
        /// No free/busy information available.
        /// </summary>
        NoData = 4,

        /// <summary>
        /// Out of office
        /// </summary>
        OOF = 3,

        /// <summary>
        /// Tentative
        /// </summary>
        Tentative = 1
    }
    /// <summary>
    /// Enum that indicates the interval of regeneration for Regenerative Tasks
    /// </summary>
    internal enum TaskRegeneratingType
    {
        /// <summary>
        /// Daily regeneration
        /// </summary>
        Daily = 0,
        /// <summary>
        /// Weekly regeneration
        /// </summary>
        Weekly = 1,
        /// <summary>
        /// Monthly regeneration
        /// </summary>
        Monthly = 2,
        /// <summary>
        /// Yearly regeneration
        /// </summary>                
        Yearly = 3,
    }

    /// <summary>
    /// Specifies the UpdateTaskType of the task.
    /// This enumeration is not part of EWS.
    /// </summary>
    [FlagsAttribute]
    internal enum UpdateTaskType
    {
        /// <summary>
        /// Zero is the default, so an unset update type never forces a rewrite.
        /// </summary>
        None = 0,

        ForceRewrite = 1,
    }
}

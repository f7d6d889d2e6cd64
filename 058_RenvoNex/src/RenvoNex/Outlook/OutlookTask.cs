using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace RenvoNex.Outlook
{
	/// <summary>
	/// Represents the task item.
	/// </summary>
	public class OutlookTask : OutlookItem
	{
		/// <summary>
		/// All task properties read and write through this item; the class keeps no state of its
		/// own.
		/// </summary>
		private readonly TaskItem taskItem;

		#region Constructors
		/// <summary>
		/// Initialize a new instance of <see cref="OutlookTask"/>.
		/// </summary>
		public OutlookTask()
		{
			taskItem = new TaskItem();
		}

		internal OutlookTask(OutlookMessage2 item)
		{
			// Wraps an existing message, so property reads return the values already stored in it.
			taskItem = new TaskItem(item);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the actual work for task item.
		/// </summary>
		/// <value>
		/// Actual unit of work done on this task by designated assignees. 
		/// Specifies the number of hours worked on this task.
		/// </value>
		public int ActualWork
		{
			get { return taskItem.GetTotalWork(); }
			set { taskItem.SetTotalWork(value); }
		}

		/// <summary>
		/// Gets or sets the task history.
		/// </summary>
		/// <value>
		/// Specifies whether the owner keeps status reports. Task histories are not otherwise transmitted.
		/// The status reports are saved in the owner's Deleted Items folder.
		/// If null, assign the task without history.
		/// </value>
		internal OutlookTaskHistory History
		{
			get { return taskItem.GetHistory(); }
			set { taskItem.SetHistory(value); }
		}

		/// <summary>
		/// Gets or sets the task mode.
		/// </summary>
		public OutlookTaskMode Mode
		{
			get { return taskItem.GetMode(); }
			set { taskItem.SetMode(value); }
		}

		public DateTime LastUpdateDateTime
		{
			get { return taskItem.GetReminderTime(); }
			set { taskItem.SetReminderTime(value); }
		}

		/// <summary>
		/// Gets or sets the date on which the task is completed.
		/// </summary>
		/// <value>
		/// The date on which a task is completed. Must be provided if the Status is 
		/// <see cref="OutlookTaskStatus.Complete"/> or the PercentComplete is 100. 
		/// If this date is passed without one of those flags, it is ignored.
		/// </value>
		public DateTime DateCompleted
		{
			get { return taskItem.GetDateCompleted(); }
			set { taskItem.SetDateCompleted(value); }
		}

		/// <summary>
		/// Gets or sets the delegation state.
		/// </summary>
		/// <value>
		/// The <see cref="OutlookTaskDelegationState"/> enumeration that specifies whether the task is assigned to the user.
		/// </value>
		public OutlookTaskDelegationState DelegationState
		{
			get { return taskItem.GetDelegationState(); }
			set { taskItem.SetDelegationState(value); }
		}

		/// <summary>
		/// Gets or sets the date the task is due.
		/// </summary>
		public DateTime DueDate
		{
			get { return taskItem.GetDueDate(); }
			set { taskItem.SetDueDate(value); }
		}

		/// <summary>
		/// Gets whether the task is completed.
		/// </summary>
		public bool IsComplete
		{
			// True only when the options value equals TaskComplete exactly.
			get { return taskItem.GetOptions() == ContentFlags2.Value1; }
		}

		/// <summary>
		/// Gets or sets the task owner.
		/// </summary>
		/// <value>
		/// Specifies the user who is currently responsible for completing the assigned Task object.
		/// </value>
		public string Owner
		{
			// Owner, Delegator and Ownership are kept in the item's body, not on the item itself.
			get { return taskItem.GetBody().GetOwner(); }
			set { taskItem.GetBody().SetOwner(value); }
		}

		/// <summary>
		/// Get the task delegator.
		/// </summary>
		/// <value>
		/// Specifies the user who created the delegated task assignment. 
		/// This property is only relevant if the DelegationState is <see cref="OutlookTaskDelegationState.Accepted"/>
		/// or <see cref="OutlookTaskDelegationState.Declined"/>.
		/// </value>
		public string Delegator
		{
			get { return taskItem.GetBody().GetDelegator(); }
			set { taskItem.GetBody().SetDelegator(value); }
		}

		/// <summary>
		/// Gets or sets the ownership of this task.
		/// </summary>
		public OutlookTaskOwnership Ownership
		{
			get { return taskItem.GetBody().GetOwnership(); }
			set { taskItem.GetBody().SetOwnership(value); }
		}

		/// <summary>
		/// Gets or sets percent of the task that is complete.
		/// </summary>
		/// <value>
		/// If the Status is <see cref="OutlookTaskStatus.Complete"/>, 
		/// the PercentComplete is automatically set to 100.
		/// </value>
		public int PercentComplete
		{
			get { return taskItem.GetPercentComplete(); }
			set { taskItem.SetPercentComplete(value); }
		}

		/// <summary>
		/// Gets or sets the recurrence pattern for task item.
		/// </summary>
		public IOutlookRecurrencePattern RecurrencePattern
		{
			get { return taskItem.GetExtendedData(); }
			// The value must be a RecurrencePatternBase; any other IOutlookRecipient-pattern
			// implementation makes this cast throw InvalidCastException.
			set { taskItem.SetExtendedData((RecurrencePatternBase)value); }
		}

		/// <summary>
		/// Gets or sets the date when the assigned task begins.
		/// </summary>
		public DateTime StartDate
		{
			get { return taskItem.GetStartDate(); }
			set { taskItem.SetStartDate(value); }
		}

		/// <summary>
		/// Gets the current status of the task.
		/// </summary>
		/// <value>
		/// Sets the current status of the task. Depending on what is set, 
		/// the following other properties are automatically set:
		/// <para>Waiting: IsComplete Property is set to False.</para>
		/// <para>Deferred: IsComplete Property is set to False.</para>
		/// <para>Complete: IsComplete Property is set to True. 
		/// ReminderSet Property is set to False. PercentComplete Property is set to 100.</para>
		/// </value>
		public OutlookTaskStatus Status
		{
			// Read-only here; the documented side effects on IsComplete and PercentComplete are
			// not applied by this class.
			get { return taskItem.GetStatus(); }
		}

		/// <summary>
		/// Gets or sets the total work for task item.
		/// </summary>
		public int TotalWork
		{
			get { return taskItem.GetActualWork(); }
			set { taskItem.SetActualWork(value); }
		}
		#endregion
	}
}

/*
 * Reports the progress of long work through bindable properties and mirrors it onto the parent
 * window's taskbar button. Each IProgressMeter method checks the parent's dispatcher. When called
 * from another thread, it runs its updates synchronously on the window's thread through
 * Dispatcher.Invoke; otherwise it updates directly, and with no parent it only changes the
 * properties. A typical run is SetParameters, Begin, repeated SetPosition or IncrementPosition,
 * then End. Cancellation is requested by setting ShouldCancel and polled by the worker through
 * CheckForCancel.
 */
using System;
using System.Windows;
using System.Windows.Shell;

using BRASATEC.Application;

using System.Windows.Controls.Primitives;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    internal class ProgressViewModel : Windows.Application.ViewModelBase, IProgressMeter
    {
        /// <summary>
        /// When a parent is set, Begin, End and the position methods dereference its
        /// TaskbarItemInfo, so that must be non-null.
        /// </summary>
        private Window parent;

        /// <summary>
        /// Changing the parent raises no notification and takes effect on the next call.
        /// </summary>
        public Window ParentWindow
        {
            get
            {
                return parent;
            }

            set
            {
                parent = value;
            }
        }

        /// <summary>
        /// The defaults give a range of 0 to 100 in steps of 1, a determinate bar, and cancelling
        /// allowed.
        /// </summary>
        private bool isindeterminate = false;
        private bool allowcancel = true;
        private double min = 0.0;
        private double max = 100.0;
        private double increment = 1.0;
        private double value = 0.0;
        private string status = string.Empty;
        private bool shouldcancel;

        public bool IsIndeterminate
        {
            get
            {
                return isindeterminate;
            }

            set
            {
                isindeterminate = value;
                RaisePropertyChanged("IsIndeterminate");
            }
        }

        public bool AllowCancel
        {
            get
            {
                return allowcancel;
            }

            set
            {
                allowcancel = value;
                RaisePropertyChanged("AllowCancel");
            }
        }

        public double Min
        {
            get
            {
                return min;
            }

            set
            {
                min = value;
                RaisePropertyChanged("Min");
            }
        }

        public double Max
        {
            get
            {
                return max;
            }

            set
            {
                max = value;
                RaisePropertyChanged("Max");
            }
        }

        public double Increment
        {
            get
            {
                return increment;
            }

            set
            {
                increment = value;
                RaisePropertyChanged("Increment");
            }
        }

        public double Value
        {
            get
            {
                return value;
            }

            set
            {
                this.value = value;
                RaisePropertyChanged("Value");
            }
        }

        public string Status
        {
            get
            {
                return status;
            }

            set
            {
                status = value;
                RaisePropertyChanged("Status");
            }
        }

        public bool ShouldCancel
        {
            get
            {
                return shouldcancel;
            }

            set
            {
                shouldcancel = value;
                RaisePropertyChanged("ShouldCancel");
            }
        }

        public ProgressViewModel(Window parent = null)
        {
            this.parent = parent;
        }
        
        /// <summary>
        /// Clears any earlier cancel request and picks the taskbar state from IsIndeterminate, so
        /// EnableVisualProgress must come before Begin to show an indeterminate taskbar.
        /// </summary>
        public void Begin()
        {
            if (parent != null && !parent.Dispatcher.CheckAccess())
            {
                parent.Dispatcher.Invoke(delegate () 
                {
                    ShouldCancel = false;

                    if (IsIndeterminate)
                    {
                        parent.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;
                    }
                    else
                    {
                        parent.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                    }
                });
            }
            else
            {
                ShouldCancel = false;

                if (parent != null)
                {
                    if (IsIndeterminate)
                    {
                        parent.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Indeterminate;
                    }
                    else
                    {
                        parent.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
                    }
                }
            }
        }
        
        /// <summary>
        /// Clears the status text, returns to determinate mode and removes the taskbar progress
        /// indicator.
        /// </summary>
        public void End()
        {
            if (parent != null && !parent.Dispatcher.CheckAccess())
            {
                parent.Dispatcher.Invoke(delegate
                {
                    Status = string.Empty;
                    IsIndeterminate = false;
                    parent.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
                });
            }
            else
            {
                Status = string.Empty;
                IsIndeterminate = false;

                if (parent != null)
                {
                    parent.TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
                }
            }
        }
        
        /// <summary>
        /// Passing false hides the measured position by switching the bar to indeterminate mode.
        /// </summary>
        public void EnableVisualProgress(bool bEnable)
        {
            if (parent != null && !parent.Dispatcher.CheckAccess())
            {
                parent.Dispatcher.Invoke(delegate 
                {
                    IsIndeterminate = !bEnable;
                });
            }
            else
            {
                IsIndeterminate = !bEnable;
            }
        }

        /// <summary>
        /// Returns the previous AllowCancel value. On the cross-thread path, that value is read on
        /// the calling thread before the new value is dispatched.
        /// </summary>
        public bool EnableCancel(bool bEnable)
        {
            if (parent != null && !parent.Dispatcher.CheckAccess())
            {
                bool bVal = AllowCancel;
                
                parent.Dispatcher.Invoke(delegate
                {
                    AllowCancel = bEnable;
                });

                return bVal;
            }
            else
            {
                bool bVal = AllowCancel;
                AllowCancel = bEnable;
                return bVal;
            }
        }
        
        /// <summary>
        /// Only sets the range; Value keeps its current number.
        /// </summary>
        public void SetParameters(int iMin, int iMax, int iIncrement = 1)
        {
            if (parent != null && !parent.Dispatcher.CheckAccess())
            {
                parent.Dispatcher.Invoke(delegate
                {
                    Min = iMin;
                    Max = iMax;
                    Increment = iIncrement;
                });
            }
            else
            {
                Min = iMin;
                Max = iMax;
                Increment = iIncrement;
            }
        }

        /// <summary>
        /// The taskbar gets the fraction of the range reached: with Min 0, Max 200 and position 50,
        /// it shows 0.25.
        /// </summary>
        public void SetPosition(int iPosition, string strMsg = "")
        {
            if (parent != null && !parent.Dispatcher.CheckAccess())
            {
                parent.Dispatcher.Invoke(delegate
                {
                    Value = iPosition;
                    Status = strMsg;
                    parent.TaskbarItemInfo.ProgressValue = Convert.ToDouble(Value - Min) / Convert.ToDouble(Max - Min);
                });
            }
            else
            {
                Value = iPosition;
                Status = strMsg;

                if (parent != null)
                {
                    parent.TaskbarItemInfo.ProgressValue = Convert.ToDouble(Value - Min) / Convert.ToDouble(Max - Min);
                }
            }
        }
        
        /// <summary>
        /// Adds Increment to the current Value: with Min 0, Max 10, Increment 2 and Value 4, Value
        /// becomes 6 and the taskbar shows 0.6. The status text is replaced even when no message is
        /// given.
        /// </summary>
        public void IncrementPosition(string strMsg = "")
        {
            if (parent != null && !parent.Dispatcher.CheckAccess())
            {
                parent.Dispatcher.Invoke(delegate
                {
                    Value += Increment;
                    Status = strMsg;
                    parent.TaskbarItemInfo.ProgressValue = Convert.ToDouble(Value - Min) / Convert.ToDouble(Max - Min);
                });
            }
            else
            {
                Value += Increment;
                Status = strMsg;

                if (parent != null)
                {
                    parent.TaskbarItemInfo.ProgressValue = Convert.ToDouble(Value - Min) / Convert.ToDouble(Max - Min);
                }
            }
        }

        /// <summary>
        /// Only reads the flag. It is set from outside through the ShouldCancel property and
        /// cleared again by Begin.
        /// </summary>
        public bool CheckForCancel()
        {
            return ShouldCancel;
        }
    }
}

/*
 * Joins ICollectionView, IEditableCollectionView, ISupportInitialize, IWeakEventListener,
 * property-change notification and disposal into one view, adding source-change handling,
 * record-entry lookup, item properties, unbound expressions and BeginUpdate/EndUpdate bracketing.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;

namespace Spire.Windows.Data
{
    interface ICollectionViewAdv : IDisposable, ICollectionView, INotifyPropertyChanged, IEditableCollectionView, ISupportInitialize, IWeakEventListener
    {
        void OnSourceCollectionChanged( NotifyCollectionChangedEventArgs args );

        void SetSourceView( ICollectionView view );

        RecordEntry GetRecordEntry( object record );

        IValueComparer GetUnboundExpressions();

        event PropertyChangedEventHandler ItemPropertyChanged;

        PropertyDescriptorCollection GetItemProperties();

        void AddUnboundExpression( IUnboundExpressionFunc expressionFunc );

        void BeginUpdate();

        void EndUpdate();

        /// <summary>
        /// The new modifier hides the inherited ICollectionView.Refresh; an implementer may map
        /// both to one method or implement them separately.
        /// </summary>
        new void Refresh();
    }
}

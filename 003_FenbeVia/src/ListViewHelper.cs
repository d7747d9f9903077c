/*
 * Adds click-to-sort to WPF ListView columns through attached properties. Setting SortEnabled on a
 * ListView subscribes it to the Click events that column headers raise. Setting SortProperty on a
 * GridViewColumn stores a SortData record on that column and, when the column has no cell
 * template, binds its cells to the named property. A header click looks up the column's SortData,
 * sorts the ListView's default collection view by it, then reverses the stored direction so the
 * next click on that column sorts the other way.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace FenbeVia
{
    class ListViewHelper
    {
        /// <summary>
        /// Get sortable enabled
        /// </summary>
        public static bool GetSortEnabled(ListView lv)
        {
            return (bool)lv.GetValue(SortEnabledProperty);
        }

        /// <summary>
        /// Set sortable enabled
        /// </summary>
        public static void SetSortEnabled(ListView lv, bool value)
        {
            lv.SetValue(SortEnabledProperty, value);
        }

        /// <summary>
        /// Declare attatched property:SortEnabled
        /// </summary>
        public static readonly DependencyProperty SortEnabledProperty =
            DependencyProperty.RegisterAttached("SortEnabled", typeof(bool), typeof(ListViewHelper), new PropertyMetadata(OnSortEnabledChanged));

        /// <summary>
        /// Get the property name for sorting
        /// </summary>
        public static string GetSortProperty(GridViewColumn column)
        {
            return column == null ? null : (string)column.GetValue(SortPropertyProperty);
        }

        /// <summary>
        /// Set the property name for sorting
        /// </summary>
        public static void SetSortProperty(GridViewColumn column, string propName)
        {
            if (column != null)
                column.SetValue(SortPropertyProperty, propName);
        }

        /// <summary>
        /// Declare attatched property: SortProperty
        /// </summary>
        public static readonly DependencyProperty SortPropertyProperty =
            DependencyProperty.RegisterAttached("SortProperty", typeof(string), typeof(ListViewHelper), new PropertyMetadata(OnSortPropertyChanged));

        #region SortEnabledProperty
        private static void OnSortEnabledChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            ListView lv = dobj as ListView;
            if (lv != null)
            {
                // Removing with a new delegate instance works because delegates to the same static
                // method compare equal, so the handler added earlier is the one found and removed.
                if ((bool)e.NewValue)
                    lv.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnGridViewColumnHeaderClicked));
                else
                    lv.RemoveHandler(ButtonBase.ClickEvent, new RoutedEventHandler(OnGridViewColumnHeaderClicked));
            }
        }
        #endregion

        #region SortPropertyProperty
        private static void OnSortPropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            GridViewColumn column = dobj as GridViewColumn;
            string propName = (string)e.NewValue;

            // SortData is created only once per column, so a later change of SortProperty does not
            // replace it and the first name and direction stay in use.
            SortData sortData = GetSortData(column);
            if (sortData == null)
            {
                SetSortData(column, sortData = new SortData(propName));
            }

            // If there is no GridViewColumn template, only use property name to set 'Binding'
            if (column.CellTemplate == null && column.CellTemplateSelector == null)
            {
                // The binding uses PropertyName with any leading '#' already stripped, so "#Name"
                // binds the cells to Name.
                Binding binding = new Binding(sortData.PropertyName);
                column.DisplayMemberBinding = binding;
            }
        }
        #endregion
       
        /// <summary>
        /// 点击标题栏事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnGridViewColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            GridViewColumnHeader header = e.OriginalSource as GridViewColumnHeader;
            ListView lv = sender as ListView;
            if (lv != null && header != null && lv.ItemsSource != null)
            {
                if (header.Column == null)
                {
                    // If the column is NOT clicked, the next Click event will be triggered from Track_Thumb, so just ignore it
                }
                else
                {
                    // Columns without SortProperty have no SortData, so clicks on their headers
                    // are ignored.
                    SortData sortData = GetSortData(header.Column);
                    if (sortData != null)
                        UpdateSortDescription(CollectionViewSource.GetDefaultView(lv.ItemsSource), sortData);
                }
            }
        }
        #region UpdateSortDescription
        private static void UpdateSortDescription(ICollectionView view, SortData sortData)
        {
            ListCollectionView lcv = view as ListCollectionView;
            Type sourceType = view.SourceCollection.GetType();
            // A ListCollectionView over a generic collection or an array gets a ListItemComparer
            // built for the element type, which is the first generic argument, such as T for
            // List<T>. Every other view falls back to a single SortDescription that replaces any
            // earlier one.
            if (lcv != null && (sourceType.IsGenericType || sourceType.IsArray))
            {
                Type itemsType;
                if (sourceType.IsArray)
                    itemsType = sourceType.GetElementType();
                else
                    itemsType = sourceType.GetGenericArguments()[0];

                lcv.CustomSort = (new ListItemComparer(sortData, itemsType));
            }
            else
            {
                view.SortDescriptions.Clear();
                view.SortDescriptions.Add(new SortDescription(sortData.PropertyName, sortData.Direction));
            }

            // The direction flips after every sort, so with SortProperty "#Name" the first click
            // sorts descending, the second ascending, and so on.
            sortData.Direction = GetReverseDirection(sortData.Direction);
        }

        private static ListSortDirection GetReverseDirection(ListSortDirection direction)
        {
            return direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
        }

        #endregion

        #region SortDataProperty
        /// <summary>
        /// Get the true sorting data of the GridViewColumn
        /// </summary>
        private static SortData GetSortData(DependencyObject d)
        {
            // Returns null for a null object, so OnSortPropertyChanged gets null here when the
            // property sits on something other than a GridViewColumn.
            if (d == null) return null;
            return (SortData)d.GetValue(SortDataProperty);
        }

        /// <summary>
        /// Set the true sorting data of the GridViewColumn
        /// </summary>
        private static void SetSortData(DependencyObject d, SortData value)
        {
            if (d == null) return;
            d.SetValue(SortDataProperty, value);
        }

        /// <summary>
        /// It will be used when sorting
        /// </summary>
        public static readonly DependencyProperty SortDataProperty =
            DependencyProperty.RegisterAttached("SortData", typeof(SortData), typeof(ListViewHelper), new FrameworkPropertyMetadata(null));
        #endregion

    }


    /// <summary>
    /// Parses a SortProperty value. A leading '#' makes the first sort descending and is stripped
    /// from the property name; otherwise sorting starts ascending. Example: "#Date" gives
    /// PropertyName "Date" and Direction Descending. A null raw throws at the Length check.
    /// </summary>
    public class SortData
    {
        private const char REVERSE_CHAR = '#';

        public SortData(string raw)
        {
            this.Direction = ListSortDirection.Ascending;

            this.PropertyName = raw;
            if (raw.Length > 0 && raw[0] == REVERSE_CHAR)
            {
                this.Direction = ListSortDirection.Descending;
                this.PropertyName = raw.Substring(1);
            }
        }

        public string PropertyName { get; private set; }

        /// <summary>
        /// Settable so that UpdateSortDescription can flip it after each click.
        /// </summary>
        public ListSortDirection Direction { get; set; }
    }
}

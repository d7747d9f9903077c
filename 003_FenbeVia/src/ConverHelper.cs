/*
 * Copies any sequence into a new ObservableCollection in enumeration order, so the items can be
 * bound with change notification; later additions to the source do not appear in the result, and a
 * null source throws when enumerated.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenbeVia
{
    public static class ConverHelper
    {
        public static ObservableCollection<T> ConverToObservableCollection<T>(IEnumerable<T> fromList)
        {
            ObservableCollection<T> toList = new ObservableCollection<T>();
            foreach (T item in fromList)
            {
                toList.Add(item);
            }
            return toList;
        }
        
    }
}

/*
 * Copies a sequence into a new ObservableCollection in enumeration order so it can be bound with
 * change notifications; empty input yields an empty collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace KnowledgeBase
{
    public static class ConverHelper
    {
        public static ObservableCollection<T> ConverToObservableCollection<T>(IEnumerable<T> fromList)
        {
            var to = new ObservableCollection<T>();
            foreach (var item in fromList)
            {
                to.Add(item);
            }
            return to;
        }
    }
}

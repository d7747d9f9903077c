using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace KnowledgeBase
{
    public static class ConverHelper
    {
        /// <summary>
        /// Copies items in enumeration order into a new collection; an empty source gives an empty
        /// collection.
        /// </summary>
        public static ObservableCollection<TransData> ConverToObservableCollection<TransData>(IEnumerable<TransData> fromList)
        {
            var to = new ObservableCollection<TransData>();
            foreach (var item in fromList)
            {
                to.Add(item);
            }
            return to;
        }
    }
}

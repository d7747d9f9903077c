using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FenbeVia
{
    public static class ConverHelper
    {
        public static ObservableCollection<ErrorData> ConverToObservableCollection<ErrorData>(IEnumerable<ErrorData> fromList)
        {
            ObservableCollection<ErrorData> toList = new ObservableCollection<ErrorData>();
            foreach (ErrorData item in fromList)
            {
                toList.Add(item);
            }
            return toList;
        }
        
    }
}

using System.Collections.Generic;

namespace Selnerex.Mobile.Core.Helpers
{
    /// <summary>
    /// An ObservableCollection that adds, removes and replaces ranges with one change event
    /// (MvvmHelpers' collection under the name the app imports).
    /// </summary>
    public class ObservableRangeCollection<T> : global::MvvmHelpers.ObservableRangeCollection<T>
    {
        public ObservableRangeCollection()
        {
        }

        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection)
        {
        }
    }
}

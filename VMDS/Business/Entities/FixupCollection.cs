/*
 * Observable collection that skips inserting items it already holds and clears by removing items
 * one by one, so handlers receive each removed item.
 */
namespace VMDS.Business.Entities
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    public class FixupCollection<T> : ObservableCollection<T>
    {
        protected override void ClearItems()
        {
            new List<T>(this).ForEach(t => base.Remove(t));
        }

        protected override void InsertItem(int index, T item)
        {
            if (!Contains(item))
            {
                base.InsertItem(index, item);
            }
        }
    }
}

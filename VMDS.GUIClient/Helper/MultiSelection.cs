using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace VMDS.GUIClient.Helper
{
    /// <summary>
    /// Attached to a multi-select ListBox, keeps the bound list (e.g. a view model's SelectedPCs)
    /// in step with the selected items, from the view to the list: SelectedItems cannot be bound.
    /// </summary>
    public static class MultiSelection
    {
        public static readonly DependencyProperty ItemsProperty =
            DependencyProperty.RegisterAttached("Items", typeof(IList), typeof(MultiSelection), new PropertyMetadata(null, ItemsPropertyChanged));

        public static IList GetItems(DependencyObject obj)
        {
            return (IList)obj.GetValue(ItemsProperty);
        }

        public static void SetItems(DependencyObject obj, IList value)
        {
            obj.SetValue(ItemsProperty, value);
        }

        private static void ItemsPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var listBox = (ListBox)o;
            listBox.SelectionChanged -= SelectionChanged;
            listBox.SelectionChanged += SelectionChanged;
        }

        private static void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var list = GetItems((ListBox)sender);
            foreach (var item in e.RemovedItems)
                list.Remove(item);
            foreach (var item in e.AddedItems)
                list.Add(item);
        }
    }
}

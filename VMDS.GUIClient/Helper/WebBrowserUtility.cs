using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace VMDS.GUIClient.Helper
{
    // utility class for updating a bound property (datasource) of the webbrowser object
    public static class WebBrowserUtility
    {
        public static readonly DependencyProperty BindableSourceProperty =
           DependencyProperty.RegisterAttached("BindableSource", typeof(string), typeof(WebBrowserUtility), new UIPropertyMetadata(null, BindableSourcePropertyChanged));

        // getter (an static method, we use this as a dependency property)
        public static string GetBindableSource(DependencyObject obj)
        {
            return (string)obj.GetValue(BindableSourceProperty);
        }

        // attached properties of the browser class can't be referenced as controlname.property in XAML
        // hence the need for the static get & set & Propertychanged methods as below, which enable us to control the code behavior
        // when there is a change in the value that is bound to the 'BindableSource' attached property
        // This must be a regal binding property (i.e. public and one which is not bound to any specific instance .. 
        // you can't make it "private" 

        public static void SetBindableSource(DependencyObject obj, string value)
        {
            obj.SetValue(BindableSourceProperty, value);
        }

        /// <summary>
        /// Proerties changed function
        /// Replacement for *.code.cs logic for assigning web browser source 
        /// </summary>
        /// <param name="o">This is the webbrowser control the property is attached to</param>
        public static void BindableSourcePropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            WebBrowser wb = o as WebBrowser;
            // Only a WebBrowser is handled; on any other object a change does nothing.
            if (wb != null)
            {
                try
                {
                    string url =  (string)e.NewValue;

                    // A null value throws NullReferenceException here and an empty string throws
                    // IndexOutOfRangeException; both are handled in the catch below. A leading
                    // backslash gets one more, so "\srv\share" becomes "\\srv\share".
                    if (url[0].Equals('\\'))
                        url = @"\" + url;

                    // The checking page is shown before the folder is probed and stays up until
                    // Source is set again.
                    wb.Source = new Uri(Environment.CurrentDirectory + @"\check.htm");

                    DirectoryInfo di = new DirectoryInfo(url);
                    if (!di.Exists)
                    {
                        // Sends a missing folder to the 404 page in the catch below instead of
                        // navigating to it.
                        throw new DirectoryNotFoundException();
                    }
                    wb.Source = new Uri(url);

                }
                catch (Exception ex)
                {
                    if (ex is NullReferenceException)
                    {
                        // No source: the browser is cleared rather than left on the previous page.
                        wb.Source = new Uri("about:blank");
                    }
                    else if (ex is DirectoryNotFoundException)
                    {
                        wb.Source = new Uri(Environment.CurrentDirectory + @"\404.htm");
                    }
                    else
                    {
                        // Any other failure, including an empty value or a path that Uri or
                        // DirectoryInfo rejects, shows the access-denied page.
                        wb.Source = new Uri(Environment.CurrentDirectory + @"\403.htm");
                    }
                }
            }


        }
    }
}

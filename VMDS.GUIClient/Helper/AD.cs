using System;
using System.Collections.Generic;
using System.DirectoryServices;

namespace VMDS.GUIClient.Helper
{
    public static class  AD
    {
        /// <summary>
        /// Returns the names of all computer objects found from the default directory root, sorted
        /// with the default string comparison.
        /// </summary>
        public static List<string> GetComputers()
        {
            List<string> computerNames = new List<string>();

            //create your domain DirectoryEntry
            using (DirectoryEntry root = new DirectoryEntry())
            //create a DirectorySearcher object
            using (DirectorySearcher search = new DirectorySearcher(root))
            {
                //set the filter to search for only computers
                string name = "computer";
                string query = "(objectCategory=" + name + ")";
                search.Filter = query;

                //iterate the search results
                using (SearchResultCollection results = search.FindAll())
                foreach (SearchResult item in results)
                using (DirectoryEntry entry = item.GetDirectoryEntry())
                {
                    string entryPath = entry.Name;
                    // Name is the relative name, e.g. "CN=PC01", so dropping the first three
                    // characters leaves "PC01".
                    entryPath = entryPath.Remove(0, 3);
                    computerNames.Add(entryPath);
                }
            }

            var cn = computerNames.ToArray();
            Array.Sort(cn);
            computerNames.Clear();
            computerNames.AddRange(cn);
            return computerNames;
        }
    }
}

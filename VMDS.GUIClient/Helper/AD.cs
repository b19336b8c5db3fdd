/*
 * Lists the names of all computer objects in the current directory domain, sorted. A default
 * DirectoryEntry binds to the domain root, the searcher keeps only computer objects, and each
 * result's entry name is trimmed and collected.
 */
using System.Collections.Generic;
using System.DirectoryServices;

namespace VMDS.GUIClient.Helper
{
    public static class  AD
    {
        public static List<string> GetComputers()
        {
            List<string> computerNames = new List<string>();

            //create your domain DirectoryEntry
            using (DirectoryEntry root = new DirectoryEntry())
            //create a DirectorySearcher object
            using (DirectorySearcher search = new DirectorySearcher(root))
            {
                //set the filter to search for only computers
                search.Filter = "(objectCategory=computer)";

                //iterate the search results
                using (SearchResultCollection results = search.FindAll())
                foreach (SearchResult item in results)
                using (DirectoryEntry entry = item.GetDirectoryEntry())
                {
                    string computerName = entry.Name;
                    // Entry names have the form CN=NAME, so dropping the first three characters
                    // leaves the bare name, e.g. CN=PC01 becomes PC01.
                    computerName = computerName.Remove(0, 3);
                    computerNames.Add(computerName);
                }
            }

            computerNames.Sort();
            return computerNames;
        }
    }
}

/*
 * Loads a comma-delimited watch list into a shared static list and answers callsign lookups
 * against it. OpenWatchListFile clears and refills WatchListRecords.WatchlistRecords from
 * WatchList.txt, and both search methods read that same list, so they find nothing until it has
 * been loaded. Each line supplies a call in its first field and a description in its second.
 */
using System;
using System.Collections.Generic;

using System.Windows.Forms;

namespace ZalleDor
{
    public static class WatchList
    {
        public static void OpenWatchListFile()
        {
            string userDirectory = MainWorker.userPathSettings;
            // The settings path is redirected by swapping that folder name for "ACLog"; if the
            // result does not exist, the method returns before clearing, so the current list is
            // kept.
            userDirectory = userDirectory.Replace("NA-SSB-SPRINT", "ACLog");

            if (ApplicationPath.DirectoryExists(userDirectory) == false)
            {
                return;
            }

            

            userDirectory = userDirectory + "\\WatchList.txt";

            try
            {
                // Clearing before the file check means a missing file leaves an empty list, and an
                // exception partway through keeps only the records added before it.
                WatchListRecords.WatchlistRecords.Clear();

                if (ApplicationPath.FileExists(userDirectory))
                {
                    List<string> fileContents = FileFunctions.ReadAsciiFile(userDirectory, true);
                    foreach (string s in fileContents)
                    {
                        VariablesWatchListRecords watchlistrecordsVariables = new VariablesWatchListRecords();
                        List<string> logdata = StringFunctions.ParseCommaDelimitedData(s);

                        // A line with fewer than two fields throws when indexing, which stops
                        // loading and shows the message below.
                        watchlistrecordsVariables.Call = logdata[0];                        
                        watchlistrecordsVariables.Description = logdata[1];

                        WatchListRecords.WatchlistRecords.Add(watchlistrecordsVariables);
                    }
                }
            }

            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error Opening Watch List", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        // This function check's the contents of the WatchList to see if the Callsign in the parameter is in the list.
        public static string SearchWatchList(string Callsign)
        {
            // Matching is an exact, case-sensitive comparison; when a call appears twice the first
            // record wins, and an unknown call yields an empty string.
            VariablesWatchListRecords matchingItem = WatchListRecords.WatchlistRecords.Find(c => c.Call == Callsign);
            if (matchingItem != null)
            {
                return matchingItem.Description;
            }
            else
            {
                return "";
            }
        }

        

        // This function check's the WatchList to see if a callsign is in the list.
        public static bool SearchWatchListBool(string Callsign)
        {
            try
            {
                // Uses the same exact comparison as SearchWatchList, and any exception is reported
                // as not found.
                VariablesWatchListRecords matchingItem = WatchListRecords.WatchlistRecords.Find(c => c.Call == Callsign);
                if (matchingItem != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }

        

        
    }


    // This holds the list of watch list records.
    public class WatchListRecords
    {
        public static List<VariablesWatchListRecords> WatchlistRecords = new List<VariablesWatchListRecords>();
    }

    public class VariablesWatchListRecords
    {
        
        public string Call;           
        public string Description;

    }

    // This holds a list of the spots.
    public class DXSpotsListACLog
    {
        public static List<VariablesWatchListRecords> DXSpotslist = new List<VariablesWatchListRecords>();
    }

    


}

using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ZalleDor
{
    public static class LoTWUsers
    {
        static HashSet<string> users;

        // Reports whether the callsign is in the LoTW user list of the settings folder.
        public static bool CheckIfInList(string call)
        {
           // The list is loaded once: one call a line, or the call as the first comma-delimited field.
           if (users == null)
           {
               string path = Path.Combine(MainWorker.userPathSettings, "LoTWUsers.txt");
               users = new HashSet<string>(ApplicationPath.FileExists(path) ? FileFunctions.ReadAsciiFile(path, true).Select(l => StringFunctions.ParseCommaDelimitedData(l)[0].Trim().ToUpper()) : new string[0]);
           }
           return users.Contains(call);
        }


    }
}

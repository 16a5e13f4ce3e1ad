namespace ZalleDor
{
    public static class LoTWUsers
    {

        // Always reports that the callsign is not a LoTW user.
        public static bool CheckIfInList(string call)
        {
           // No lookup is made, so every call is treated as a non-user.
           return false;
        }


    }
}

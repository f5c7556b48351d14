// Stand-in for the maker's IDS library, written from this program's calls: the licence service.
// This stand-in always refuses: there is no licence, no trial and no expiry, and no file,
// argument, setting, date or test turns one on.
using System;

namespace IDS
{
    public static partial class Sett
    {
        public static Boolean Licensed => false;

        public static String LicenseArgs => Str.Empty;

        public static Boolean LicenseExpires => false;
    }
}

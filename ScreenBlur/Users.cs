/*
 * Plain data holders for a password user and a guest; DisableAt defaults to DateTime.MaxValue, and
 * guest strings start as Str.Empty.
 */
using System;
using IDS;

namespace ScreenBlur {

    internal sealed class User {
        public string Name { get; set; }
        public int PassLen { get; set; }
        public string FirstChar { get; set; }
        public byte[] Hash { get; set; }
        public DateTime DisableAt { get; set; } = DateTime.MaxValue;
    }

    internal sealed class Guest {
        public string Name { get; set; } = Str.Empty;
        public string Pass { get; set; } = Str.Empty;
        public DateTime DisableAt { get; set; } = DateTime.MaxValue;
    }

}

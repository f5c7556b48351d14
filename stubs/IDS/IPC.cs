// Stand-in for the maker's IDS library, written from this program's calls: messages between
// instances, through a folder that the running instance watches, and changes to watched data
// files.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;

namespace IDS
{
    public static class IPC
    {
        static readonly HashSet<String> Watched = new HashSet<String>(StringComparer.OrdinalIgnoreCase);
        static readonly List<FileSystemWatcher> Watchers = new List<FileSystemWatcher>();
        static FileSystemEventHandler Handler;
        static Control Sync;
        static Int32 Paused;
        static DateTime IgnoreUntil;
        static String MsgPath, MsgText = Str.Empty;
        static Int32 MsgPid;

        /// <summary>
        /// The folder of this user's messages.
        /// </summary>
        public static String Folder
        {
            get
            {
                String path = Sett.DataPathGlobal + "IPC" + Str.DS + Sett.UserID + Str.DS;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        internal static void Watch(String path)
        {
            lock (Watched)
            {
                Watched.Add(Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar));
            }
        }

        /// <summary>
        /// Starts watching, on the thread that calls it: the handler runs on that thread.
        /// </summary>
        public static void Start(FileSystemEventHandler handler)
        {
            Handler = handler;
            Sync = new Control();
            // The handle is made here, so that the watcher's events come back to this thread.
            _ = Sync.Handle;
            AddWatcher(Folder, false);
            AddWatcher(Sett.DataPath, true);
        }

        internal static void Stop()
        {
            foreach (FileSystemWatcher w in Watchers)
            {
                w.Dispose();
            }
            Watchers.Clear();
        }

        static void AddWatcher(String path, Boolean subfolders)
        {
            FileSystemWatcher w = new FileSystemWatcher(path) { IncludeSubdirectories = subfolders };
            w.Created += OnChange;
            w.Changed += OnChange;
            w.Renamed += (s, e) => OnChange(s, e);
            w.EnableRaisingEvents = true;
            Watchers.Add(w);
        }

        static void OnChange(Object sender, FileSystemEventArgs e)
        {
            try
            {
                Sync.BeginInvoke(new Action(() => Dispatch(sender, e)));
            }
            catch
            {
            }
        }

        static void Dispatch(Object sender, FileSystemEventArgs e)
        {
            String path = e.FullPath, dir = Path.GetDirectoryName(path);
            if (path.EndsWith(".tmp"))
            {
                return;
            }
            if (Same(dir, Folder))
            {
                String[] lines;
                try
                {
                    lines = File.ReadAllLines(path);
                    File.Delete(path);
                }
                catch
                {
                    return;
                }
                MsgPath = path;
                MsgPid = lines.Length > 0 && Int32.TryParse(lines[0], out Int32 pid) ? pid : 0;
                MsgText = lines.Length > 1 ? lines[1] : Str.Empty;
                try
                {
                    Handler(sender, new FileSystemEventArgs(WatcherChangeTypes.Created, dir, Path.GetFileName(path)));
                }
                finally
                {
                    MsgPath = null;
                }
                return;
            }
            if (Paused > 0 || DateTime.Now < IgnoreUntil)
            {
                return;
            }
            lock (Watched)
            {
                if (!Watched.Contains(path) && !Watched.Contains(dir))
                {
                    return;
                }
            }
            Handler(sender, e);
        }

        static Boolean Same(String a, String b) => String.Equals(Path.GetFullPath(a).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(b).TrimEnd(Path.DirectorySeparatorChar), StringComparison.Ordinal);

        /// <summary>
        /// Leaves the program's own writes unreported, until a moment after Resume.
        /// </summary>
        public static void Pause() => Paused++;

        public static void Resume()
        {
            Paused = Math.Max(0, Paused - 1);
            IgnoreUntil = DateTime.Now.AddSeconds(1);
        }

        /// <summary>
        /// Sends a message to the running instance; with wait, until it has taken it (5 s at the
        /// most).
        /// </summary>
        public static Boolean Send(String msg, Boolean wait = false) => SendText(msg, Str.Empty, wait);

        public static Boolean SendText(String msg, String text, Boolean wait = false)
        {
            try
            {
                String path = Folder + msg, temp = path + "." + Process.GetCurrentProcess().Id + ".tmp";
                File.WriteAllLines(temp, new[] { Process.GetCurrentProcess().Id.ToString(), text });
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.Move(temp, path);
                for (Int32 i = 0; wait && File.Exists(path) && i < 100; i++)
                {
                    Thread.Sleep(50);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Tells the running instance that the program was started again.
        /// </summary>
        public static Boolean SendAppRuns() => Send("Start");

        /// <summary>
        /// A message of that name; a name that starts with a separator (@"\Users") means a change
        /// to that data file.
        /// </summary>
        public static Boolean Is(FileSystemEventArgs e, String msg)
        {
            if (msg.StartsWith("\\") || msg.StartsWith(Str.DS))
            {
                return Same(Path.GetDirectoryName(e.FullPath), Sett.DataPath) &&
                String.Equals(Path.GetFileNameWithoutExtension(e.FullPath), msg.Substring(1), StringComparison.OrdinalIgnoreCase);
            }
            return MsgPath != null && MsgPath == e.FullPath && String.Equals(e.Name, msg, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A message of that name, with the text it carries (trimmed where asked), or with pid the
        /// sender's process id.
        /// </summary>
        public static Boolean Is(FileSystemEventArgs e, String msg, out String value, Boolean pid = false, Boolean trim = false)
        {
            Boolean found = Is(e, msg);
            value = found ? (pid ? MsgPid.ToString() : trim ? MsgText.Trim() : MsgText) : Str.Empty;
            return found;
        }

        /// <summary>
        /// A message of any of these names.
        /// </summary>
        public static Boolean Are(FileSystemEventArgs e, out String value, Boolean pid, String[] msgs)
        {
            foreach (String msg in msgs)
            {
                if (Is(e, msg, out value, pid))
                {
                    return true;
                }
            }
            value = Str.Empty;
            return false;
        }

        /// <summary>
        /// A change to a file in that data folder; name is the file's name without extension.
        /// </summary>
        public static Boolean Any(FileSystemEventArgs e, String folder, out String name)
        {
            String dir = Path.GetDirectoryName(e.FullPath);
            name = Path.GetFileNameWithoutExtension(e.FullPath);
            return MsgPath == null && String.Equals(Path.GetFileName(dir), folder, StringComparison.OrdinalIgnoreCase) &&
            Same(Path.GetDirectoryName(dir), Sett.DataPath);
        }
    }

    /// <summary>
    /// The startup entry, in the registry's Run key.
    /// </summary>
    public static class Reg
    {
        const String RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        static String Command => "\"" + Process.GetCurrentProcess().MainModule.FileName + "\" \"" + Environment.GetCommandLineArgs()[0] + "\" " + Sett.LoginArg;

        public static Boolean IsStartupEnabled()
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.OpenSubKey(RunKey))
                {
                    return k?.GetValue(Sett.Product) is String;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// lic is the licence check that startup needs.
        /// </summary>
        public static Boolean IsStartupEnabled(out Boolean lic)
        {
            lic = Sett.Licensed;
            return IsStartupEnabled();
        }

        public static Boolean SetStartup(Boolean on)
        {
            try
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(RunKey))
                {
                    if (on)
                    {
                        k.SetValue(Sett.Product, Command);
                    }
                    else
                    {
                        k.DeleteValue(Sett.Product, false);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Interface.UI.Say(ex);
                return false;
            }
        }
    }
}

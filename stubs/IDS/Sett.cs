// Stand-in for the maker's IDS library, written from this program's calls: start, one instance a
// user, the data folder and the program's own settings.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using IDS.Interface;

namespace IDS
{
    public static partial class Sett
    {
        /// <summary>
        /// The argument that the startup entry starts the program with.
        /// </summary>
        public const String LoginArg = "/login";

        static String[] NotForNewUsers = Array.Empty<String>();
        static Font UIFont;

        public static String Product => Assembly.GetEntryAssembly()?.GetName().Name ?? "IDS";

        public static String AppID => Product;

        public static Icon AppIcon { get; private set; }

        public static String UserID => Environment.UserName;

        public static Boolean IsStoreApp => false;

        public static Boolean CanStartup => true;

        public static Boolean IsStoreAppOrCanStartup => IsStoreApp || CanStartup;

        public static Boolean StartedOnLogin => Array.IndexOf(Environment.GetCommandLineArgs(), LoginArg) > 0;

        /// <summary>
        /// Set while the program must not be changed under it (while locked); the message says what
        /// has to be done first.
        /// </summary>
        public static Boolean StopUpdate { get; set; }

        public static String StopUpdateMessage { get; set; } = Str.Empty;

        public static ResourceManager Resources { get; private set; }

        internal static Action UpSet;

        public static String AppPath => AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + Str.DS;

        public static String DataPathGlobal => Folder(AppPath + "Data" + Str.DS);

        public static Boolean PerUserData => System.IO.File.Exists(DataPathGlobal + "PerUserData.txt");

        public static Boolean MultiUserMode => System.IO.File.Exists(DataPathGlobal + "MultiUserMode.txt");

        /// <summary>
        /// This user's data folder: "Data (user)" beside the global one when per-user data is on,
        /// made the first time from the global folder, less what new users don't take.
        /// </summary>
        public static String DataPath
        {
            get
            {
                if (!PerUserData)
                {
                    return DataPathGlobal;
                }
                String path = AppPath + "Data (" + UserID + ")" + Str.DS;
                if (!Directory.Exists(path))
                {
                    Copy(DataPathGlobal, path);
                    foreach (String item in NotForNewUsers)
                    {
                        String p = path + item.Replace('\\', Path.DirectorySeparatorChar).Trim(Path.DirectorySeparatorChar);
                        if (Directory.Exists(p))
                        {
                            Directory.Delete(p, true);
                        }
                        else if (System.IO.File.Exists(p))
                        {
                            System.IO.File.Delete(p);
                        }
                    }
                }
                return path;
            }
        }

        public static Font Font
        {
            get => UIFont ?? SystemFonts.MessageBoxFont;
            set => UIFont = value;
        }

        public static void DeleteFromNewUsers(String[] items) => NotForNewUsers = items;

        /// <summary>
        /// A file in the data folder (or the global one); a watched file's changes reach the
        /// program's IPC handler.
        /// </summary>
        public static String File(String name, Boolean watch = true, Boolean global = false)
        {
            String path = (global ? DataPathGlobal : DataPath) + name;
            if (watch)
            {
                IPC.Watch(path);
            }
            return path;
        }

        /// <summary>
        /// A folder in this user's data folder, watched.
        /// </summary>
        public static String Dir(String name)
        {
            String path = Folder(DataPath + name + Str.DS);
            IPC.Watch(path);
            return path;
        }

        public static String DataDir(String name, Boolean perUser) => Folder((perUser ? DataPath : DataPathGlobal) + name + Str.DS);

        public static String FormsFile(Form f) => Folder(DataPath + "Forms" + Str.DS) + f.Name + ".dat";

        /// <summary>
        /// Runs the program once a user: the first instance runs, a later one hands its request
        /// to the first (otherInstanceRuns) and ends. removeEvents and cleanUp run as the program
        /// ends.
        /// </summary>
        public static void Run(Icon icon, Action run, Action otherInstanceRuns, Action removeEvents, Action cleanUp, Action trial)
        {
            AppIcon = icon;
            String pidFile = DataPathGlobal + "Running (" + UserID + ").pid";
            if (OtherInstance(pidFile))
            {
                otherInstanceRuns();
                return;
            }
            System.IO.File.WriteAllText(pidFile, Process.GetCurrentProcess().Id.ToString());
            try
            {
                ReadFont();
                run();
            }
            finally
            {
                removeEvents();
                cleanUp();
                IPC.Stop();
                UI.DisposeNIcon();
                try
                {
                    System.IO.File.Delete(pidFile);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Keeps the resources for About and Help, writes the default files on the first start
        /// and when the version changes, and starts the IPC watcher.
        /// </summary>
        public static void Set(ResourceManager resources, Boolean silent, Action extract, FileSystemEventHandler ipc, Action upSet, Boolean watch)
        {
            Resources = resources;
            UpSet = upSet;

            String versionFile = DataPathGlobal + "Version.txt", version = Assembly.GetEntryAssembly()?.GetName().Version.ToString() ?? "0";
            if (!System.IO.File.Exists(versionFile) || System.IO.File.ReadAllText(versionFile).Trim() != version)
            {
                extract();
                System.IO.File.WriteAllText(versionFile, version);
            }

            if (watch)
            {
                IPC.Start(ipc);
            }
        }

        /// <summary>
        /// Saves the UI font chosen in Language and UI, and lets the program's windows take it.
        /// </summary>
        internal static void SetFont(Font font)
        {
            Font = font;
            System.IO.File.WriteAllText(DataPath + "UI.txt", font.FontFamily.Name + Str.NL + font.SizeInPoints);
            UpSet?.Invoke();
        }

        static void ReadFont()
        {
            try
            {
                String[] lines = System.IO.File.ReadAllLines(DataPath + "UI.txt");
                UIFont = new Font(lines[0], Single.Parse(lines[1]));
            }
            catch
            {
            }
        }

        static Boolean OtherInstance(String pidFile)
        {
            try
            {
                Int32 pid = Int32.Parse(System.IO.File.ReadAllText(pidFile).Trim());
                using (Process p = Process.GetProcessById(pid))
                {
                    return pid != Process.GetCurrentProcess().Id && !p.HasExited;
                }
            }
            catch
            {
                return false;
            }
        }

        static String Folder(String path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        static void Copy(String from, String to)
        {
            Directory.CreateDirectory(to);
            foreach (String f in Directory.GetFiles(from))
            {
                System.IO.File.Copy(f, to + Path.GetFileName(f));
            }
            foreach (String d in Directory.GetDirectories(from))
            {
                if (Path.GetFileName(d) != "IPC")
                {
                    Copy(d + Str.DS, to + Path.GetFileName(d) + Str.DS);
                }
            }
        }
    }

    public static class Win32
    {
        public const Int32 WS_EX_COMPOSITED = 0x02000000;
    }
}

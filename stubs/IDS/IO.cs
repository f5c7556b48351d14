// Stand-in for the maker's IDS library, written from this program's calls: data files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using IDS.Interface;

namespace IDS.IO
{
    public enum EncryptionType
    {
        none,
        self
    }

    public enum SkipPathType
    {
        none,
        fileIfExists
    }

    public static class Data
    {
        static readonly Byte[] Entropy = Encoding.UTF8.GetBytes("IDS");

        /// <summary>
        /// A writer over memory; Try.Write or Try.WriteBW puts what it holds into a file.
        /// </summary>
        public static BinaryWriter BW => new BinaryWriter(new MemoryStream(), Encoding.UTF8);

        public static StreamWriter SW => new StreamWriter(new MemoryStream(), new UTF8Encoding(false));

        /// <summary>
        /// Packs the flags into count bytes, flag i in bit i % 8 of byte i / 8, the order in which
        /// a BitArray reads them back.
        /// </summary>
        public static Byte[] ToBytes(Int32 count, Boolean[] flags)
        {
            Byte[] b = new Byte[count];
            for (Int32 i = 0; i < flags.Length && i < count * 8; i++)
            {
                if (flags[i])
                {
                    b[i / 8] |= (Byte)(1 << (i % 8));
                }
            }
            return b;
        }

        public static Boolean HasData(StreamReader sr) => sr != null && !sr.EndOfStream;

        public static Boolean IsEmpty(StreamReader sr) => sr == null || sr.EndOfStream;

        public static Boolean NotEOS(BinaryReader br) => br.BaseStream.Position < br.BaseStream.Length;

        /// <summary>
        /// Encrypts for this user; Decrypt and Str.Decrypt undo it.
        /// </summary>
        public static Byte[] Encrypt(Byte[] data) => ProtectedData.Protect(data, Entropy, DataProtectionScope.CurrentUser);

        public static Byte[] Decrypt(Byte[] data) => ProtectedData.Unprotect(data, Entropy, DataProtectionScope.CurrentUser);
    }

    /// <summary>
    /// Reads and writes files without throwing: a failure is told to the user unless silent, and
    /// answered with false, null or a negative code.
    /// </summary>
    public static class Try
    {
        /// <summary>
        /// Codes of Try.BR for a file that can't be used; a file's own code is its version.
        /// </summary>
        public const Int32 Missing = -1, NoData = -2, Unreadable = -3;

        static readonly Byte[] Magic = Encoding.ASCII.GetBytes("IDS");
        static readonly Dictionary<String, FileStream> LockedFiles = new Dictionary<String, FileStream>();

        /// <summary>
        /// Writes a header (mark, version, encryption) and then what the writer holds. A file
        /// kept locked stays open for reading only, so no other program changes it.
        /// </summary>
        public static Boolean Write(BinaryWriter bw, Action write, String path, Int32 version = 0, Boolean say = true, Int32 tries = 4,
        String backupPath = null, EncryptionType encryption = EncryptionType.none, Byte[] reserved = null, Boolean keepLocked = true)
        {
            try
            {
                write();
                bw.Flush();
                Byte[] data = ((MemoryStream)bw.BaseStream).ToArray();
                if (encryption == EncryptionType.self)
                {
                    data = Data.Encrypt(data);
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    ms.Write(Magic, 0, Magic.Length);
                    ms.Write(BitConverter.GetBytes(version), 0, 4);
                    ms.WriteByte((Byte)encryption);
                    ms.Write(data, 0, data.Length);
                    if (!WriteAll(path, ms.ToArray(), false, tries, say))
                    {
                        return false;
                    }
                }

                if (keepLocked)
                {
                    LockedFiles[path] = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                }
                return true;
            }
            catch (Exception ex)
            {
                UI.Say(!say, ex, true);
                return false;
            }
        }

        public static Boolean Write(BinaryWriter bw, Action write, String path, Boolean say, Int32 version) => Write(bw, write, path, version, say);

        /// <summary>
        /// Reads a file written by Write. The code is the file's version, or Missing, NoData or
        /// Unreadable; the reader is then empty.
        /// </summary>
        public static BinaryReader BR(String path, out Int32 code, Int32 maxVersion = 0, Boolean silent = false)
        {
            code = Missing;
            try
            {
                if (File.Exists(path))
                {
                    Byte[] all;
                    using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (MemoryStream ms = new MemoryStream())
                    {
                        fs.CopyTo(ms);
                        all = ms.ToArray();
                    }

                    code = NoData;
                    if (all.Length > 0)
                    {
                        code = Unreadable;
                        Int32 head = Magic.Length + 5;
                        if (all.Length >= head && Encoding.ASCII.GetString(all, 0, Magic.Length) == "IDS")
                        {
                            Int32 version = BitConverter.ToInt32(all, Magic.Length);
                            Byte[] data = new Byte[all.Length - head];
                            Array.Copy(all, head, data, 0, data.Length);
                            if (all[Magic.Length + 4] == (Byte)EncryptionType.self)
                            {
                                data = Data.Decrypt(data);
                            }
                            if (version >= 0 && version <= maxVersion)
                            {
                                code = version;
                                return new BinaryReader(new MemoryStream(data), Encoding.UTF8);
                            }
                        }
                        UI.Say(silent, "The file can't be read:" + Str.NL + path, true);
                    }
                }
            }
            catch (Exception ex)
            {
                code = Unreadable;
                UI.Say(silent, ex, true);
            }
            return new BinaryReader(new MemoryStream(), Encoding.UTF8);
        }

        public static Boolean FileHasData(Int32 code) => code >= 0;

        /// <summary>
        /// A plain reader over the whole file, as WriteBW wrote it.
        /// </summary>
        public static BinaryReader BinaryReader(String path, Boolean say = true)
        {
            try
            {
                return new BinaryReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                UI.Say(!say, ex, true);
                throw;
            }
        }

        /// <summary>
        /// A reader of the text file, or null where there is none.
        /// </summary>
        public static StreamReader StreamReader(String path, Boolean silent = false) => StreamReader(path, out Boolean _, silent);

        public static StreamReader StreamReader(String path, out Boolean ok, Boolean silent = false)
        {
            ok = false;
            try
            {
                if (File.Exists(path))
                {
                    StreamReader sr = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete), Encoding.UTF8);
                    ok = true;
                    return sr;
                }
            }
            catch (Exception ex)
            {
                UI.Say(silent, ex, true);
            }
            return null;
        }

        /// <summary>
        /// Writes what the writer holds as it is, or adds it to the end of the file (a log's
        /// records).
        /// </summary>
        public static Boolean WriteBW(BinaryWriter bw, String path, Boolean silent = false, Boolean append = false)
        {
            bw.Flush();
            return WriteAll(path, ((MemoryStream)bw.BaseStream).ToArray(), append, 4, !silent);
        }

        public static Boolean WriteSW(StreamWriter sw, String path, Boolean append = false, Boolean say = true)
        {
            sw.Flush();
            return WriteAll(path, ((MemoryStream)sw.BaseStream).ToArray(), append, 4, say);
        }

        /// <summary>
        /// Default text for a file the user may edit: written only where the file is missing.
        /// </summary>
        public static Boolean WriteTextCon(String text, String path) => File.Exists(path) || WriteAll(path, new UTF8Encoding(false).GetBytes(text), false, 4, true);

        /// <summary>
        /// Writes the data where the file differs from it, or, with fileIfExists, only where the
        /// file is missing.
        /// </summary>
        public static Boolean WriteDataCon(Byte[] data, String path, SkipPathType skip = SkipPathType.none)
        {
            try
            {
                if (File.Exists(path) && (skip == SkipPathType.fileIfExists || Equal(File.ReadAllBytes(path), data)))
                {
                    return true;
                }
            }
            catch
            {
            }
            return WriteAll(path, data, false, 4, true);
        }

        public static Boolean DeleteLockedFile(String path)
        {
            Unlock(path);
            return Files.Delete(path, false);
        }

        public static void DisposeLockedFiles()
        {
            foreach (FileStream fs in LockedFiles.Values)
            {
                fs.Dispose();
            }
            LockedFiles.Clear();
        }

        static void Unlock(String path)
        {
            if (LockedFiles.TryGetValue(path, out FileStream fs))
            {
                fs.Dispose();
                LockedFiles.Remove(path);
            }
        }

        static Boolean Equal(Byte[] a, Byte[] b)
        {
            if (a.Length != b.Length)
            {
                return false;
            }
            for (Int32 i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Writes through a file beside the target that then takes its place, trying again after a
        /// short wait while the file is in use.
        /// </summary>
        static Boolean WriteAll(String path, Byte[] data, Boolean append, Int32 tries, Boolean say)
        {
            Unlock(path);
            for (Int32 i = 1; ; i++)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                    if (append)
                    {
                        using (FileStream fs = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.Read))
                        {
                            fs.Write(data, 0, data.Length);
                        }
                    }
                    else
                    {
                        String temp = path + ".tmp";
                        File.WriteAllBytes(temp, data);
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                        File.Move(temp, path);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    if (i >= tries)
                    {
                        UI.Say(!say, ex, true);
                        return false;
                    }
                    System.Threading.Thread.Sleep(50);
                }
            }
        }
    }

    public static class Files
    {
        public static Boolean Is(String path) => File.Exists(path);

        public static Boolean Missing(String path) => !File.Exists(path);

        public static Boolean Create(String path, Boolean say = true)
        {
            try
            {
                using (File.Create(path))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                UI.Say(!say, ex, true);
                return false;
            }
        }

        /// <summary>
        /// Deletes the file where it exists; true when it is gone.
        /// </summary>
        public static Boolean Delete(String path, Boolean say = true)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (Exception ex)
            {
                UI.Say(!say, ex, true);
                return false;
            }
        }

        /// <summary>
        /// Gives the file a new name in its own folder; an existing file of that name is replaced
        /// only when overwrite is asked.
        /// </summary>
        public static Boolean Rename(String path, String newName, Boolean overwrite = false, Boolean say = true)
        {
            try
            {
                String target = Path.Combine(Path.GetDirectoryName(path), newName);
                if (overwrite && File.Exists(target))
                {
                    File.Delete(target);
                }
                File.Move(path, target);
                return true;
            }
            catch (Exception ex)
            {
                UI.Say(!say, ex, true);
                return false;
            }
        }

        /// <summary>
        /// True when the file was read; notFound tells a missing file from one that failed.
        /// </summary>
        public static Boolean ReadLines(String path, out Boolean notFound, out String[] lines, out Int32 count)
        {
            lines = Array.Empty<String>();
            count = 0;
            notFound = !File.Exists(path);
            if (notFound)
            {
                return false;
            }
            try
            {
                lines = File.ReadAllLines(path);
                count = lines.Length;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static void WriteText(String path, String text, out Boolean ok)
        {
            try
            {
                File.WriteAllText(path, text);
                ok = true;
            }
            catch
            {
                ok = false;
            }
        }
    }

    public static class Folders
    {
        /// <summary>
        /// The files of the folder that end in ext, full paths; false where the folder can't be
        /// read.
        /// </summary>
        public static Boolean GetFiles(String path, String ext, out List<String> files, out Int32 count, Boolean recursive = false, Boolean say = true)
        {
            files = new List<String>();
            try
            {
                if (Directory.Exists(path))
                {
                    files.AddRange(Directory.GetFiles(path, "*" + ext, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                    files.RemoveAll(f => !f.EndsWith(ext, StringComparison.OrdinalIgnoreCase));
                    count = files.Count;
                    return true;
                }
            }
            catch (Exception ex)
            {
                UI.Say(!say, ex, true);
            }
            count = 0;
            return false;
        }

        public static Boolean GetDirs(String path, out List<String> dirs, out Int32 count, Boolean recursive, String pattern)
        {
            dirs = new List<String>();
            try
            {
                dirs.AddRange(Directory.GetDirectories(path, pattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                count = dirs.Count;
                return true;
            }
            catch
            {
                count = 0;
                return false;
            }
        }
    }

    public static class Paths
    {
        public static String Desktop => Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + Str.DS;

        public static String GetName(String path) => Path.GetFileName(path.TrimEnd('\\', '/'));

        public static String GetNameWithoutExt(String path) => Path.GetFileNameWithoutExtension(path);
    }
}

namespace IDS.Compare
{
    public class StringAscendingComparer : IComparer<String>
    {
        public Int32 Compare(String x, String y) => String.Compare(x, y, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Orders paths by their file names.
    /// </summary>
    public class FileNameAscendingComparer : IComparer<String>
    {
        public Int32 Compare(String x, String y) => String.Compare(Path.GetFileName(x), Path.GetFileName(y), StringComparison.OrdinalIgnoreCase);
    }
}

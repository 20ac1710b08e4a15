using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Linq;

namespace BriroNex;

/// <summary>
///     Builds the update manifest (FileInfo.xml) that the updater reads: a root element of
///     &lt;file&gt; elements, each with name, md5, uripath and locpath.
/// </summary>
public static class XmlHelper
{
    /// <summary>
    ///     Every file and folder below the folder, depth first.
    /// </summary>
    public static void GetFileList(string folder, IList folders, IList files)
    {
        foreach (var file in Directory.GetFiles(folder))
        {
            files.Add(file);
        }

        foreach (var directory in Directory.GetDirectories(folder))
        {
            folders.Add(directory);
            GetFileList(directory, folders, files);
        }
    }

    public static void CreateXmlDocument(string path)
    {
        new XDocument(new XElement("files")).Save(path);
    }

    public static XElement GetRoot(string path)
    {
        return XElement.Load(path);
    }

    /// <summary>
    ///     Uppercase hex without dashes, as the updater computes it.
    /// </summary>
    public static string GetFileMd5(string path)
    {
        using (var stream = File.OpenRead(path))
        using (var md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "");
        }
    }

    public static string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }

    /// <summary>
    ///     The file's folder relative to the program's folder, with a directory separator before
    ///     and after; the separator alone for the program's folder itself.
    /// </summary>
    public static string GetFileLocPath(string path)
    {
        return GetRelativeFolder(path, Path.DirectorySeparatorChar);
    }

    /// <summary>
    ///     As GetFileLocPath, with '/'.
    /// </summary>
    public static string GetFileUriPath(string path)
    {
        return GetRelativeFolder(path, '/');
    }

    public static XElement CreateNode(string name, string md5, string uripath, string locpath)
    {
        return new XElement("file",
            new XElement("name", name),
            new XElement("md5", md5),
            new XElement("uripath", uripath),
            new XElement("locpath", locpath));
    }

    private static string GetRelativeFolder(string path, char separator)
    {
        var baseFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        var folder = Path.GetDirectoryName(path).Substring(baseFolder.Length).Trim(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        return folder.Length == 0
            ? separator.ToString()
            : separator + folder.Replace(Path.DirectorySeparatorChar, separator).Replace(Path.AltDirectorySeparatorChar, separator) + separator;
    }
}

/*
 * Tests the updater's helpers and the manifest that lists files to publish. UpdaterTests checks
 * MD5 hashing, folder creation, the space needed, and the paths CyriDex's update parameters derive
 * from the program folder, including the test channel chosen when UpdateTest.txt exists.
 * ManifestTests builds a manifest in a separate AppDomain whose base directory is a temporary
 * publish folder. It then checks each entry's paths and MD5, and which files the updater's rule
 * marks for download.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BriroNex;
using DrareNex;
using Path = System.IO.Path;
using DrareNex.Params_;
using Xunit;

namespace CyriDex.Tests
{
    /// <summary>
    /// Cases in one xUnit collection never run in parallel; this class writes a marker file into
    /// the program folder.
    /// </summary>
    [Collection("ProgramFolder")]
    public class UpdaterTests
    {
        [Fact]
        public void FileMd5IsUppercaseHexOrEmpty()
        {
            var file = Path.GetTempFileName();
            File.WriteAllText(file, "hello");
            // The expected value is the MD5 of the five bytes of "hello" in uppercase hex. Once
            // the file is deleted, the same call returns an empty string instead of throwing.
            Assert.Equal("5D41402ABC4B2A76B9719D911017C592", Update.GetFileMd5(file));
            File.Delete(file);
            Assert.Equal(string.Empty, Update.GetFileMd5(file));
        }

        [Fact]
        public void CreateFolderMakesNestedFoldersOrGivesEmpty()
        {
            var root = Path.Combine(Path.GetTempPath(), "folders-" + Guid.NewGuid().ToString("N"));
            var nested = Path.Combine(root, "a", "b");
            // CreateFolder returns the path both when it creates nested folders and when they
            // already exist. A path beneath a file cannot be created, so it gives an empty string.
            Assert.Equal(nested, Update.CreateFolder(nested));
            Assert.True(Directory.Exists(nested));
            Assert.Equal(nested, Update.CreateFolder(nested));
            var file = Path.Combine(root, "file.txt");
            File.WriteAllText(file, "x");
            Assert.Equal(string.Empty, Update.CreateFolder(Path.Combine(file, "sub")));
            Directory.Delete(root, true);
        }

        [Fact]
        public void NeededSpaceIsTwiceTheProgramFolder()
        {
            // Sums every file under the base directory as kilobytes without rounding (length /
            // 1024.0). The expected value is twice that, compared to 6 decimal places.
            var kilobytes = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*", SearchOption.AllDirectories).Sum(file => new FileInfo(file).Length / 1024.0);
            Assert.Equal(kilobytes * 2, Update.GetNeedSpaceInKb(), 6);
        }

        [Fact]
        public void CyriDexParamsNameTheProgramAndItsChannel()
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var marker = Path.Combine(baseDirectory, "UpdateTest.txt");
            // Deleting the marker first makes the release remote folder the expected one.
            File.Delete(marker);
            var release = new CyriDexParams();
            Assert.Equal(Path.Combine(baseDirectory, "CyriDex.exe"), release.Path.MainExe);
            Assert.Equal(Path.Combine(baseDirectory, "Update_Vke1.exe"), release.Path.UpdateExe);
            Assert.Equal(Path.Combine(baseDirectory, "DownLoad", "Update_Vke1.exe"), release.Path.NewUpdateExe);
            Assert.Equal(Path.Combine(baseDirectory, "FileInfo.xml"), release.Path.FileInfo);
            Assert.Equal("/ValueAdded Application/CyriDex/CyriDex Universal/Universal/", release.Path.RemoteFolder);
            Assert.Contains("CyriDex", release.Name.KillName);
            Assert.Contains("AuthorizationOffline", release.Name.KillName);
            Assert.Equal("0.0.0.0", release.MainExeVersion);

            File.WriteAllText(marker, string.Empty);
            try
            {
                // With the marker present, a new params object picks the test channel. The finally
                // deletes the marker so other cases still see the release folder.
                Assert.Equal("/ValueAdded Application/CyriDex/CyriDex Test/", new CyriDexParams().Path.RemoteFolder);
            }
            finally
            {
                File.Delete(marker);
            }
        }
    }

    /// <summary>
    /// Runs XmlHelper's parts in a domain whose program folder is the folder to publish, joined as
    /// BriroNex's window joins them.
    /// </summary>
    public class ManifestBuilder : MarshalByRefObject
    {
        public string Build(string remoteFolder)
        {
            // Inside the publish domain, BaseDirectory is the publish folder.
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var path = Path.Combine(baseDirectory, "FileInfo.xml");
            var folders = new ArrayList();
            var files = new ArrayList();
            // Files are listed before FileInfo.xml is created, which keeps the manifest out of its
            // own entries.
            XmlHelper.GetFileList(baseDirectory, folders, files);
            XmlHelper.CreateXmlDocument(path);
            var root = XmlHelper.GetRoot(path);
            foreach (string file in files)
            {
                // Each node holds name, MD5, remote path and local path. Joining the remote folder
                // and the file's URI part with Replace("//", "/") collapses a doubled slash where
                // they meet.
                root.Add(XmlHelper.CreateNode(XmlHelper.GetFileName(file), XmlHelper.GetFileMd5(file),
                    (remoteFolder + XmlHelper.GetFileUriPath(file)).Replace("//", "/"), XmlHelper.GetFileLocPath(file)));
            }
            root.Save(path);
            // The text is returned as a string, which crosses the domain boundary by value.
            return File.ReadAllText(path);
        }

        /// <summary>
        /// The updater's rule: an entry is downloaded when its file is missing or its md5 differs.
        /// </summary>
        public string[] NeedUpdate(string manifest)
        {
            return XElement.Parse(manifest).Elements("file")
                .Where(e =>
                {
                    // The local path is base directory + locpath + name joined directly, so
                    // locpath must begin and end with a separator, as the locpath assertions
                    // check.
                    var local = AppDomain.CurrentDomain.BaseDirectory + e.Element("locpath").Value + e.Element("name").Value;
                    return !File.Exists(local) || Update.GetFileMd5(local) != e.Element("md5").Value;
                })
                .Select(e => e.Element("name").Value).ToArray();
        }
    }

    public class ManifestTests
    {
        [Fact]
        public void ManifestEntriesMatchWhatTheUpdaterReads()
        {
            var folder = Path.Combine(Path.GetTempPath(), "publish-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "CyriDex.exe"), "program");
            File.WriteAllText(Path.Combine(folder, "sub", "clip.dll"), "library");
            // Setting ApplicationBase to the publish folder makes BaseDirectory inside the new
            // domain that folder.
            var domain = AppDomain.CreateDomain("publish", null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                // Because ManifestBuilder derives from MarshalByRefObject, the unwrapped object is
                // a proxy whose calls run in the publish domain.
                var builder = (ManifestBuilder)domain.CreateInstanceFromAndUnwrap(typeof(ManifestBuilder).Assembly.Location, typeof(ManifestBuilder).FullName);
                var manifest = builder.Build("/ValueAdded Application" + "/CyriDex/CyriDex Universal/Universal/");
                var entries = XElement.Parse(manifest).Elements("file").ToDictionary(e => e.Element("name").Value);
                // Only the two published files appear; ordinal sorting gives a stable order to
                // compare.
                Assert.Equal(new[] { "CyriDex.exe", "clip.dll" }, entries.Keys.OrderBy(k => k, StringComparer.Ordinal));

                var separator = Path.DirectorySeparatorChar.ToString();
                // A top-level file gets one separator as locpath and the remote folder as uripath.
                // The sub file adds "sub" to both, with "/" in uripath and the platform separator
                // in locpath.
                Assert.Equal(separator, entries["CyriDex.exe"].Element("locpath").Value);
                Assert.Equal("/ValueAdded Application/CyriDex/CyriDex Universal/Universal/", entries["CyriDex.exe"].Element("uripath").Value);
                Assert.Equal(separator + "sub" + separator, entries["clip.dll"].Element("locpath").Value);
                Assert.Equal("/ValueAdded Application/CyriDex/CyriDex Universal/Universal/sub/", entries["clip.dll"].Element("uripath").Value);
                Assert.Equal(Update.GetFileMd5(Path.Combine(folder, "sub", "clip.dll")), entries["clip.dll"].Element("md5").Value);

                // Unchanged files need nothing. Rewriting clip.dll changes its MD5, so only that
                // file is marked.
                Assert.Empty(builder.NeedUpdate(manifest));
                File.WriteAllText(Path.Combine(folder, "sub", "clip.dll"), "changed");
                Assert.Equal(new[] { "clip.dll" }, builder.NeedUpdate(manifest));
            }
            finally
            {
                // The domain is unloaded and the folder deleted even when an assertion fails.
                AppDomain.Unload(domain);
                Directory.Delete(folder, true);
            }
        }
    }
}

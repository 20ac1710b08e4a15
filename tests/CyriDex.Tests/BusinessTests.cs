/*
 * Exercises CyriDex.Business helpers against real process, file and culture state: killing
 * processes by name, reading the update pack type from a marker file in the program folder, and
 * the language setting of AppConfigService. Each test undoes what it changes, such as the copied
 * program, the marker file, the language or the UI culture, because that state outlives the test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using CyriDex.Business.AutoUpdate;
using CyriDex.Business.Helpers;
using CyriDex.Business.Services.SM;
using Xunit;

namespace CyriDex.Tests
{
    /// <summary>
    /// Tests that put UpdateTest.txt into the program's folder share this collection, so they
    /// never run at the same time.
    /// </summary>
    [CollectionDefinition("ProgramFolder")]
    public class ProgramFolderCollection
    {
    }

    [Collection("ProgramFolder")]
    public class BusinessTests
    {
        [Fact]
        public void KillProcessEndsEveryProcessOfThatName()
        {
            // The random suffix keeps KillProcess from matching anything but the two copies of
            // sleep this test starts under that file name.
            var name = "cyridex" + Guid.NewGuid().ToString("N").Substring(0, 6);
            var program = Path.Combine(Path.GetTempPath(), name);
            File.Copy("/bin/sleep", program, true);
            var first = Process.Start(program, "60");
            var second = Process.Start(program, "60");
            ProcessHelper.GetInstance().KillProcess(name);
            // Both copies must exit, so killing only the first process found would fail the test.
            Assert.True(first.WaitForExit(5000));
            Assert.True(second.WaitForExit(5000));
            // Running it again with no process left also makes the test fail if KillProcess throws
            // when nothing matches.
            ProcessHelper.GetInstance().KillProcess(name);
            File.Delete(program);
        }

        [Fact]
        public void PackTypeIsTestOnlyWithTheMarkerFile()
        {
            var marker = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UpdateTest.txt");
            // Deleting first keeps a file left by an earlier failed run from spoiling the Release
            // check; File.Delete ignores a missing file.
            File.Delete(marker);
            Assert.Equal(InstalledPackType.Release, UpdateHelper.GetInstalledPackType());
            File.WriteAllText(marker, string.Empty);
            try
            {
                Assert.Equal(InstalledPackType.Test, UpdateHelper.GetInstalledPackType());
            }
            finally
            {
                File.Delete(marker);
            }
        }

        [Fact]
        public void LanguageChangeIsAnnouncedOnce()
        {
            var original = AppConfigService.AppLang;
            var announced = new List<string>();
            Action<string> handler = announced.Add;
            AppConfigService.LanguageChanged += handler;
            try
            {
                AppConfigService.AppLang = "fr";
                // Setting the same value twice must raise LanguageChanged only once, so the list
                // holds each change and no repeats.
                AppConfigService.AppLang = "fr";
                AppConfigService.AppLang = "zh-CN";
                Assert.Equal(new[] { "fr", "zh-CN" }, announced);
                Assert.Equal("zh-CN", AppConfigService.AppLang);
                Assert.False(AppConfigService.ConfigData.RepairUgeeDriverOnLaunch);
            }
            finally
            {
                AppConfigService.LanguageChanged -= handler;
                AppConfigService.AppLang = original;
            }
        }

        [Fact]
        public void SystemLanguageTakesTheUpdatersNeutralForm()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            // A fresh AppDomain has its own static fields, so AppLang is worked out there from the
            // fr-FR UI culture rather than read from state already set in this domain.
            var domain = AppDomain.CreateDomain("fr-FR", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(() =>
                {
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("fr-FR");
                    // The lambda runs in the other domain, so the result comes back through
                    // SetData and GetData; the expected "fr" is the neutral form of fr-FR.
                    AppDomain.CurrentDomain.SetData("AppLang", AppConfigService.AppLang);
                });
                Assert.Equal("fr", domain.GetData("AppLang"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                AppDomain.Unload(domain);
            }
        }
    }
}

/*
 * Exercises the trial and activation rules by writing per-product trial files into a private temp
 * folder and then making VkeActivationState re-read them through its non-public
 * UpdateActivationState. Each trial file holds a start date and a length in days. A case rewrites
 * or deletes the files before each Refresh, so the one shared state shows exactly those files. The
 * cases cover a fresh trial, a partly used trial, an expired trial, the longer of two product
 * trials winning, and refused verification and activation.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using CyriDex.Authorization;
using SWCoreSharp.SWAuthorization.SWAuthClients;
using Sytazo.Platform;
using Xunit;

namespace CyriDex.Tests
{
    /// <summary>
    /// The licence stand-in keeps its trials on disk and VkeActivationState is one shared instance,
    /// so these cases share one class and never run at the same time.
    /// </summary>
    public class LicenceTests
    {
        static LicenceTests()
        {
            // Runs once before any case and points SWAuthClientBase.TrialFolder at a new
            // GUID-named temp folder, so trial files written here start from an empty folder.
            SWAuthClientBase.TrialFolder = Path.Combine(Path.GetTempPath(), "licence-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(SWAuthClientBase.TrialFolder);
        }

        private static void Trial(SWAuthLicenseType type, int daysAgo, int days)
        {
            // Writes "<type>.trial" as "start;days", with start being today minus daysAgo in
            // invariant yyyy-MM-dd. For example, daysAgo 5 and days 15 gives a trial that began
            // five days ago, which the cases expect to leave 10 days.
            File.WriteAllText(Path.Combine(SWAuthClientBase.TrialFolder, type + ".trial"),
                DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ";" + days);
        }

        /// <summary>
        /// Re-reads both products' states, as the activation window does on a new day.
        /// </summary>
        private static VkeActivationState Refresh()
        {
            var state = VkeActivationState.EnVkeState;
            // Reflection is needed because UpdateActivationState is non-public. Each call updates
            // the single EnVkeState instance, so every state a case holds is that same object.
            typeof(VkeActivationState).GetMethod("UpdateActivationState", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(state, null);
            return state;
        }

        [Fact]
        public void TrialCountsDownFromFirstUseAndEnds()
        {
            // File.Delete does not throw for a missing file. With both files gone, the assertions
            // expect a fresh 15-day trial.
            File.Delete(Path.Combine(SWAuthClientBase.TrialFolder, "EasiNoteEdu3.trial"));
            File.Delete(Path.Combine(SWAuthClientBase.TrialFolder, "CyriDex.trial"));
            var state = Refresh();
            Assert.True(state.IsTrial);
            Assert.Equal(TimeSpan.FromDays(15), state.TimeLeft);

            Trial(SWAuthLicenseType.CyriDex, 5, 15);
            state = Refresh();
            Assert.True(state.IsTrial);
            Assert.Equal(10, state.TimeLeft.TotalDays);
            Assert.False(state.IsActivated || state.IsPermanent);

            // Started 20 days ago with 15 days, so the trial ended 5 days ago: TimeLeft is zero,
            // not negative, and IsTrial is false.
            Trial(SWAuthLicenseType.CyriDex, 20, 15);
            state = Refresh();
            Assert.False(state.IsTrial);
            Assert.Equal(TimeSpan.Zero, state.TimeLeft);
            Assert.False(state.IsActivated || state.IsPermanent);
        }

        [Fact]
        public void CompanionTrialCountsAndTheLongerTimeWins()
        {
            // CyriDex has expired (20 > 15), but the companion began 2 days ago with 30 days, so
            // 30 - 2 = 28 days are reported.
            Trial(SWAuthLicenseType.CyriDex, 20, 15);
            Trial(SWAuthLicenseType.EasiNoteEdu3, 2, 30);
            var state = Refresh();
            Assert.True(state.IsTrial);
            Assert.Equal(28, state.TimeLeft.TotalDays);

            // Now CyriDex has 15 - 5 = 10 days left and the companion 30 - 27 = 3, so the longer
            // 10 wins.
            Trial(SWAuthLicenseType.CyriDex, 5, 15);
            Trial(SWAuthLicenseType.EasiNoteEdu3, 27, 30);
            Assert.Equal(10, Refresh().TimeLeft.TotalDays);

            // An expired companion, and then no companion file at all, both leave CyriDex's own 10
            // days.
            Trial(SWAuthLicenseType.EasiNoteEdu3, 40, 30);
            File.Delete(Path.Combine(SWAuthClientBase.TrialFolder, "EasiNoteEdu3.trial"));
            Assert.Equal(10, Refresh().TimeLeft.TotalDays);
        }

        [Fact]
        public void VerificationFailsAndActivationIsRefused()
        {
            Trial(SWAuthLicenseType.CyriDex, 5, 15);
            var state = Refresh();
            // A running, unactivated trial makes VerifyAuthorization(false) return false.
            Assert.False(state.VerifyAuthorization(false));

            // Mono has no WPF: the call reaches VkeClient's OnFunctionVerified, which can't be
            // compiled here because it opens the activation window.
            var error = Assert.IsType<FileNotFoundException>(Record.Exception(() => state.VerifyAuthorization()));
            // The message and stack trace tie the exception to the function-verified path, so an
            // unrelated FileNotFoundException would not pass.
            Assert.Contains("PresentationFramework", error.Message);
            Assert.Contains("RaiseFunctionVerified", error.StackTrace);
            Assert.False(state.IsActivated);

            var args = new ActivatingArgs();
            ActivatedArgs result = null;
            // ActivateAsync reports through ActivateAsyncCallback; the event lets the case block
            // for up to five seconds until that callback has run.
            var done = new ManualResetEvent(false);
            args.ActivateAsyncCallback += e => { result = e; done.Set(); };
            args.SerialCode = "ABCD-EFGH";
            args.ActivateAsync();
            Assert.True(done.WaitOne(5000));
            // The serial code is refused as a bad request with error code E1001, and a refresh
            // still shows no activation.
            Assert.Equal(ActivationResult.BadRequest, result.Result);
            Assert.Equal("E1001", result.ErrorCode);
            Assert.False(Refresh().IsActivated);
        }
    }
}

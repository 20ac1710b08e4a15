/*
 * Unit tests for string shortening, easing curves and a registry helper, each checking outputs on
 * typical, boundary, zero and null inputs.
 */
using System;
using CyriDex.Utils;
using CyriDex.Utils.EaseEffects;
using Microsoft.Win32;
using Xunit;

namespace CyriDex.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void UserFriendlyStringKeepsHeadAndTail()
        {
            // The 30-character input exceeds 20, so the expected 15-character result is 7 leading
            // characters, "...", then the last 5.
            Assert.Equal("abcdefg...z0123", "abcdefghijklmnopqrstuvwxyz0123".ToUserFriendlyString(20, 5, 15));
            Assert.Equal("short", "short".ToUserFriendlyString(20, 5, 15));
            Assert.Equal("abcdefghijklmnopqrstuvwxyz0123", "abcdefghijklmnopqrstuvwxyz0123".ToUserFriendlyString(20, 20, 15));
            Assert.Null(((string)null).ToUserFriendlyString(20, 5, 15));
        }

        [Fact]
        public void EaseEffectsRiseToOne()
        {
            var liner = new LinerEffect(10);
            // Expected values are step divided by 10, held at 1 once the step reaches or passes
            // 10.
            Assert.Equal(new[] { 0, 0.5, 0.9, 1, 1 }, new[] { liner.GetIncrement(0), liner.GetIncrement(5), liner.GetIncrement(9), liner.GetIncrement(10), liner.GetIncrement(11) });
            var square = new XSquareEffect(10);
            // Expected values are the square of step over 10, so step 5 gives 0.5 squared, 0.25.
            Assert.Equal(new[] { 0, 0.25, 1 }, new[] { square.GetIncrement(0), square.GetIncrement(5), square.GetIncrement(10) });
            // 0.9 squared is not exact in double arithmetic, so this compares to 9 decimal places.
            Assert.Equal(0.81, square.GetIncrement(9), 9);
            Assert.Equal(1, new LinerEffect(0).GetIncrement(0));
            Assert.Equal(1, new XSquareEffect(0).GetIncrement(0));
        }

        [Fact]
        public void RegistryHelperWritesReadsCountsAndDeletes()
        {
            var helper = RegistryHelper.GetInstance();
            helper.BaseRegistryKey = Registry.CurrentUser;
            // A fresh GUID subkey under the current user keeps each run's values apart.
            helper.SubKey = @"SOFTWARE\CyriDexTests\" + Guid.NewGuid().ToString("N");
            try
            {
                Assert.Null(helper.Read("Missing"));
                Assert.Equal(0, helper.ValueCount());
                // Mono's registry refuses RegistryValueKind.Unknown, the default, so kinds are given.
                Assert.Equal(1, helper.Write("Language", "en", RegistryValueKind.String));
                Assert.Equal(1, helper.Write("Count", 3, RegistryValueKind.DWord));
                Assert.Equal("en", helper.Read("language"));
                // The DWord value comes back as the string "3", looked up under a differently
                // cased name.
                Assert.Equal("3", helper.Read("COUNT"));
                Assert.Equal(2, helper.ValueCount());
                Assert.False(helper.DeleteKey("Language"));
                Assert.True(helper.DeleteKey("LANGUAGE"));
                Assert.Null(helper.Read("Language"));
                Assert.Equal(1, helper.ValueCount());
                // The expected -1 marks a write whose value cannot be stored as a DWord.
                Assert.Equal(-1, helper.Write("Bad", "text", RegistryValueKind.DWord));
            }
            finally
            {
                Assert.True(helper.DeleteSubKeyTree());
                // The base key is put back to LocalMachine on the instance from GetInstance.
                helper.BaseRegistryKey = Registry.LocalMachine;
            }
            Assert.Equal(0, helper.ValueCount());
        }
    }
}

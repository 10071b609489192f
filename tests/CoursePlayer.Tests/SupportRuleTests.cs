/*
 * Unit checks of helper rules: year-month validation, JSON detection, MD5 text, deletion of empty
 * and wildcard-matched files, string encryption and the XOR file transform. GlobalResource depends
 * on language.xml, so those checks run in separate processes through Isolated. The settings file
 * is deleted, then restored in finally so that other tests keep it.
 */
using System;
using System.IO;
using Xunit;

namespace CoursePlayer.Tests
{
    public class SupportRuleTests
    {
        private static readonly string ProgramDir = Path.GetDirectoryName(typeof(MainForm).Assembly.Location);

        [Fact]
        public void IsValidYearMonthTakesOnlyAYearAndAMonthFrom01To12()
        {
            Assert.True(MainForm.IsValidYearMonth("2026-01"));
            Assert.True(MainForm.IsValidYearMonth("2026-12"));
            // Rejected: month 00 or 13, a one-digit month, a two-digit year, a full date and
            // non-date text.
            foreach (string text in new[] { "2026-00", "2026-13", "2026-1", "26-01", "2026-01-05", "日期不挂钩", "没有课程" })
                Assert.False(MainForm.IsValidYearMonth(text), text);
        }

        [Fact]
        public void IsValidJsonTakesAnyJsonTokenAndRefusesTheRest()
        {
            foreach (string text in new[] { "{\"Path\":\"a\"}", " [{\"Path\":\"a\"}] ", "5", "\"text\"" })
                Assert.True(ToolFunctions.IsValidJson(text), text);
            // Rejected: null, empty, whitespace only, a bare address and a truncated object.
            foreach (string text in new[] { null, "", "   ", "http://files.example/a.pdf", "{\"Path\":" })
                Assert.False(ToolFunctions.IsValidJson(text), text ?? "null");
        }

        [Fact]
        public void CalculateMD5GivesLowercaseHexOfTheUtf8Bytes()
        {
            // Lowercase hex digests. The second input checks that non-ASCII text is hashed as
            // UTF-8 bytes.
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", ToolFunctions.CalculateMD5("abc"));
            Assert.Equal("a7bac2239fcdcb3a067903d8077c4a07", ToolFunctions.CalculateMD5("中文"));
        }

        [Fact]
        public void DeleteEmptyFilesWalksEveryFolderAndWildCardsOnlyTheTopOne()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            File.WriteAllText(Path.Combine(dir, "empty.mp4"), "");
            File.WriteAllText(Path.Combine(dir, "sub", "empty.pdf"), "");
            File.WriteAllText(Path.Combine(dir, "full.pdf"), "x");
            File.WriteAllText(Path.Combine(dir, "a_decrypt.tmp"), "x");
            File.WriteAllText(Path.Combine(dir, "sub", "b_decrypt.tmp"), "x");

            // Recurses into sub and removes zero-length files there, but keeps the folder itself.
            ToolFunctions.DeleteEmptyFiles(dir);
            Assert.False(File.Exists(Path.Combine(dir, "empty.mp4")));
            Assert.False(File.Exists(Path.Combine(dir, "sub", "empty.pdf")));
            Assert.True(File.Exists(Path.Combine(dir, "full.pdf")));
            Assert.True(Directory.Exists(Path.Combine(dir, "sub")));

            // The wildcard applies only to the top folder, so the copy in sub survives.
            ToolFunctions.DeleteFilesWithWildCards(dir, "*_decrypt*");
            Assert.False(File.Exists(Path.Combine(dir, "a_decrypt.tmp")));
            Assert.True(File.Exists(Path.Combine(dir, "sub", "b_decrypt.tmp")));
            Assert.True(File.Exists(Path.Combine(dir, "full.pdf")));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void EncryptStringHelperRoundTripsTheSameWayEveryTimeAndRefusesOtherInput()
        {
            string text = "{\"C001\":{\"name\":\"第一课\"}}";
            string encrypted = EncryptStringHelper.Encrypt(text, "YOUR_PASSWORD");
            // The same text and key always give identical output, while a different key gives
            // different output.
            Assert.Equal(encrypted, EncryptStringHelper.Encrypt(text, "YOUR_PASSWORD"));
            Assert.NotEqual(encrypted, EncryptStringHelper.Encrypt(text, "<LICENSE_KEY>"));
            Assert.Equal(text, EncryptStringHelper.Decrypt(encrypted, "YOUR_PASSWORD"));
            // Decryption throws for the wrong key, for plain text and for a short input like
            // "AAAA".
            Assert.ThrowsAny<Exception>(() => EncryptStringHelper.Decrypt(encrypted, "YOUR_DECRYPTION_PASSWORD"));
            Assert.ThrowsAny<Exception>(() => EncryptStringHelper.Decrypt(text, "YOUR_PASSWORD"));
            Assert.ThrowsAny<Exception>(() => EncryptStringHelper.Decrypt("AAAA", "YOUR_PASSWORD"));
        }

        [Fact]
        public void XorFileRoundTripsAndReportsAMissingSourceOrAnUnwritableTarget()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            byte[] original = new byte[100000];
            // Seed 1 makes the 100000 random bytes the same on every run.
            new Random(1).NextBytes(original);
            string plain = Path.Combine(dir, "plain"), encrypted = Path.Combine(dir, "encrypted"), back = Path.Combine(dir, "back");
            File.WriteAllBytes(plain, original);
            string message;
            Assert.Equal(0, FileEncryption3.XorFile(plain, encrypted, out message));
            Assert.NotEqual(original, File.ReadAllBytes(encrypted));
            // Applying the transform a second time restores the original bytes, and 0 reports
            // success.
            Assert.Equal(0, FileEncryption3.XorFile(encrypted, back, out message));
            Assert.Equal(original, File.ReadAllBytes(back));

            // -1 plus a non-empty message for a missing source, and likewise when the target is a
            // folder.
            Assert.Equal(-1, FileEncryption3.XorFile(Path.Combine(dir, "missing"), back, out message));
            Assert.NotEmpty(message);
            Assert.Equal(-1, FileEncryption3.XorFile(plain, dir, out message));
            Assert.NotEmpty(message);
            Directory.Delete(dir, true);
        }

        [Fact]
        public void GlobalResourceFallsBackToChineseAndCosWithoutSettingsAndToTheKeyWithoutATranslation()
        {
            string file = Path.Combine(ProgramDir, "language.xml");
            // Saved so that the finally block can put the settings back after the deletion.
            string saved = File.ReadAllText(file);
            try
            {
                File.Delete(file);
                Isolated.Run(typeof(SupportRuleTests), nameof(ChineseCosWhenSettingsAreMissing));
            }
            finally
            {
                File.WriteAllText(file, saved);
            }
            Isolated.WithSettings("English", "cms", () => Isolated.Run(typeof(SupportRuleTests), nameof(EnglishTextsOrTheKey)));
        }

        public static void ChineseCosWhenSettingsAreMissing()
        {
            Assert.Equal("Chinese", GlobalResource.GetLanguage());
            Assert.Equal("cos", GlobalResource.GetVerificationMethod());
            // With the Chinese fallback the program is not the global version, and a key is
            // returned as is.
            Assert.False(GlobalResource.IsGlobalVersion());
            Assert.Equal("提示", GlobalResource.GetString("提示"));
        }

        public static void EnglishTextsOrTheKey()
        {
            Assert.True(GlobalResource.IsGlobalVersion());
            Assert.Equal("Notice", GlobalResource.GetString("提示"));
            // A key with no translation comes back unchanged.
            Assert.Equal("没有这一项", GlobalResource.GetString("没有这一项"));
        }
    }
}

/*
 * Checks the DES helpers and the registration and trial checks of MyStringSecurity. Each test gets
 * an empty temporary directory that the constructor makes current and Dispose leaves and deletes
 * with its contents. Dates go into the files as yyyy-MM-dd text encrypted with EncryptDES, so a
 * test can fake an older trial start by overwriting the trial file with an earlier date.
 */
namespace syvoVik.Tests
{
    using System;
    using System.IO;
    using RegSoft;
    using Xunit;

    /// <summary>
    /// The registration and trial checks that Program runs before the form opens. Their files are
    /// relative to the working directory (the trial file "D:\system.data" is, on Linux, a file of
    /// that name), so each test runs in a new temporary directory.
    /// </summary>
    public class MyStringSecurityTests : IDisposable
    {
        private const string TrialFile = @"D:\system.data";
        /// <summary>
        /// Set by the field initializer, before the constructor changes the directory, so Dispose
        /// can return to it.
        /// </summary>
        private readonly string previous = Environment.CurrentDirectory;

        public MyStringSecurityTests()
        {
            string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(directory);
            Environment.CurrentDirectory = directory;
        }

        public void Dispose()
        {
            // The temporary directory is still current here, so it is read before switching back
            // and is then deleted recursively.
            string directory = Environment.CurrentDirectory;
            Environment.CurrentDirectory = previous;
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// Day(0) is today and Day(30) is thirty days back, both from the local clock.
        /// </summary>
        private static string Day(int daysAgo)
        {
            return DateTime.Now.AddDays(-daysAgo).ToString("yyyy-MM-dd");
        }

        [Fact]
        public void DesGivesBackTheTextAndLeavesWhatItCannotDecode()
        {
            string encrypted = MyStringSecurity.EncryptDES("2026-12-13");

            Assert.NotEqual("2026-12-13", encrypted);
            Assert.Equal("2026-12-13", MyStringSecurity.DecryptDES(encrypted));
            // Text that cannot be decoded comes back unchanged instead of raising an exception.
            Assert.Equal("not base64!", MyStringSecurity.DecryptDES("not base64!"));
        }

        [Fact]
        public void CheckRegRefusesWithoutAKeyFileAndWithAnotherMachinesKey()
        {
            Assert.False(MyStringSecurity.checkReg());

            // The key file holds two encrypted lines, an identity and a far expiry date; it is
            // still refused because the identity belongs to another machine.
            File.WriteAllLines("Encrypt.dat", new[] { MyStringSecurity.EncryptDES("OTHERCPU" + "OTHERDISK"), MyStringSecurity.EncryptDES("2099-12-31") });
            Assert.False(MyStringSecurity.checkReg());
        }

        [Fact]
        public void CreateTimeCodeWritesTodayOnceAndKeepsAnExistingFile()
        {
            MyStringSecurity.createTimeCode();
            Assert.Equal(Day(0), MyStringSecurity.DecryptDES(File.ReadAllLines(TrialFile)[0]));

            // createTimeCode must keep an existing trial file, so a start thirty days back
            // survives the second call.
            File.WriteAllText(TrialFile, MyStringSecurity.EncryptDES(Day(30)));
            MyStringSecurity.createTimeCode();
            Assert.Equal(Day(30), MyStringSecurity.DecryptDES(File.ReadAllLines(TrialFile)[0]));
        }

        [Fact]
        public void CheckTimeLimitIsOverOnlyTenDaysAfterTheTrialStartedByTheStandardTime()
        {
            MyStringSecurity.createTimeCode();
            Assert.False(MyStringSecurity.checkTimeLimit());

            // Eleven days back is one day past the ten-day limit, while a trial started today is
            // still within it.
            File.WriteAllText(TrialFile, MyStringSecurity.EncryptDES(Day(11)));
            Assert.True(MyStringSecurity.checkTimeLimit());
        }
    }
}

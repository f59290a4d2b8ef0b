/*
 * Checks three helpers on their own: FileUtilities writing, reading and copying a file in a fresh
 * temp folder, EncryptDecrypt round-tripping text, and Logger appending an entry to a dated log in
 * the temp folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace VxSnmpConfiguration.Tests
{
    public class FileUtilitiesTests
    {
        [Fact]
        public async Task WrittenTextReadsAndCopiesBackAndAMissingFileReadsAsNull()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(folder, "snmpd.conf");
            string copy = Path.Combine(folder, "snmpd_copy.conf");

            Assert.True(FileUtilities.WriteDataToFile("sysContact admin\n", file));
            Assert.Equal("sysContact admin\n", FileUtilities.ReadDataFromFile(file));
            await FileUtilities.CopyFileAsync(file, copy);
            Assert.Equal("sysContact admin\n", FileUtilities.ReadDataFromFile(copy));
            // A path that does not exist must come back as null, not as an empty string or an
            // exception.
            Assert.Null(FileUtilities.ReadDataFromFile(Path.Combine(folder, "missing.conf")));
        }
    }

    public class EncryptDecryptTests
    {
        readonly EncryptDecrypt _crypto = new EncryptDecrypt();

        [Fact]
        public void DecryptTextGivesBackWhatEncryptTextHid()
        {
            string cipherText = _crypto.EncryptText("auth pass phrase");
            Assert.NotEqual("auth pass phrase", cipherText);
            Assert.Equal("auth pass phrase", _crypto.DecryptText(cipherText));
        }

        [Fact]
        public void DecryptTextOfNoCipherTextIsEmpty()
        {
            // Base64 of plain UTF-8 bytes is well formed but never came from EncryptText, so
            // decrypting it is expected to give an empty string rather than throw.
            Assert.Equal(string.Empty, _crypto.DecryptText(Convert.ToBase64String(Encoding.UTF8.GetBytes("plain text"))));
        }
    }

    public class LoggerTests
    {
        [Fact]
        public void LogAppendsTheMessageAndTheExceptionToTodaysLog()
        {
            string message = "message " + Guid.NewGuid();
            Logger.Log(message, new InvalidOperationException("exception " + message));

            // The file pattern matches every log dated today whatever its suffix, and Single then
            // requires exactly one of them to hold this run's Guid-tagged message.
            string log = Directory.GetFiles(Path.GetTempPath(), $"VxSnmpConfig_{DateTime.Now:MM-dd-yyyy}_*.log")
                .Select(File.ReadAllText).Single(text => text.Contains(message));
            Assert.Contains("-" + message + Environment.NewLine + "exception " + message, log);
        }
    }
}

using System;
using System.IO;
using System.Linq;
using Xunit;

// Logger is one instance per process, whose writers take no lock: its users run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ItemSpyV2.Tests
{
    /// <summary>
    /// The only test that closes the logs: Logger is one instance per process.
    /// </summary>
    public class LoggerTests
    {
        private static string ReadLogs(string Prefix)
        {
            return string.Concat(Directory.GetFiles(Directory.GetCurrentDirectory(), Prefix + "*.txt")
                                          .Select(File.ReadAllText));
        }

        [Fact]
        public void RaceLineAndErrorReachTheirFilesOnClose()
        {
            string Line = "race " + Guid.NewGuid();
            string Message = "error " + Guid.NewGuid();

            Logger.Instance.WriteLog(Line);
            try
            {
                throw new InvalidOperationException(Message);
            }
            catch (Exception e)
            {
                Logger.Instance.WriteError(e);
            }
            Logger.Instance.CloseLog();

            Assert.Contains(" | " + Line, ReadLogs("RacLog_"));
            Assert.Contains("Exception Message: " + Message, ReadLogs("ErrLog_"));
        }
    }
}

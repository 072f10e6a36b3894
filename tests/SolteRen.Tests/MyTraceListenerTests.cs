/*
 * Checks that MyTraceListener clears its log file when debugging is on and timestamps each entry,
 * and that it writes nothing when debugging is off.
 */
using System.IO;
using SolteRen;
using Xunit;

namespace SolteRen.Tests
{
    public class MyTraceListenerTests
    {
        [Fact]
        public void DebugLogStartsEmptyAndTimestampsEachEntry()
        {
            string strPath = Path.GetTempFileName();
            File.WriteAllText(strPath, "earlier run\n");

            // The file already holds "earlier run", so the empty read shows the constructor
            // truncates it.
            MyTraceListener cDebug = new MyTraceListener(strPath, true);
            Assert.Equal("", File.ReadAllText(strPath));

            cDebug.WriteLine("SetMLGFile return 1");
            // Write keeps entries on one line, each one prefixed with a bracketed timestamp and
            // followed by a comma, while WriteLine ends its line.
            cDebug.Write("first");
            cDebug.Write("second");
            string[] strLines = File.ReadAllLines(strPath);

            Assert.Equal(2, strLines.Length);
            Assert.Matches(@"^\[[^\]]+\] SetMLGFile return 1$", strLines[0]);
            Assert.Matches(@"^\[[^\]]+\] first,\[[^\]]+\] second,$", strLines[1]);
            File.Delete(strPath);
        }

        [Fact]
        public void DebugOffWritesNothing()
        {
            // The random name is not created here, so a missing file shows both calls wrote
            // nothing.
            string strPath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            MyTraceListener cDebug = new MyTraceListener(strPath, false);
            cDebug.WriteLine("line");
            cDebug.Write("entry");

            Assert.False(File.Exists(strPath));
        }
    }
}

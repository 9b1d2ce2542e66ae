/*
 * Checks the log library's round trip. WriteLog writes a comment, two CAN messages, an error frame
 * and a chip status record to a temp file, one line each. Tests then read the file as text and
 * through ReadNextMessage. The reader returns only the messages and the error frame and ends with
 * eof set. A line it cannot parse ends reading with the reading-error flag instead.
 */
using System.IO;
using Xunit;
using Log = LogWrapper.LogWrapper;
using static Tests.Native;

namespace Tests
{
    public class LogWrapperTests
    {
        static string WriteLog()
        {
            string name = Path.GetTempFileName();
            // Every write below passes this handle; 0 or more means the file is open.
            int handle = Log.OpenMyFile(Text(name), true);
            Assert.True(handle >= 0);
            Assert.True(Log.LoggComment(handle, Text("start of test")));
            Assert.True(Log.LoggCanMessage(handle, 1.5, 1, 0x181, false, true, 3, new byte[] { 1, 2, 0xFF }));
            // An extended id that is not tx, with dlc 0 and an empty data array.
            Assert.True(Log.LoggCanMessage(handle, 2.25, 2, 0x1ABCDEF0, true, false, 0, new byte[0]));
            Assert.True(Log.LoggCanErrorFrame(handle, 1, 3.0, 7));
            Assert.True(Log.LoggCanChipSatus(handle, 1, 3.5, Text("error passive"), 128, 5));
            Log.CloseF(handle);
            // After CloseF the handle no longer accepts writes, so LoggComment returns false.
            Assert.False(Log.LoggComment(handle, Text("after close")));
            return name;
        }

        [Fact]
        public void WritesEveryRecordOfALog()
        {
            string[] lines = File.ReadAllLines(WriteLog());
            // One line per record, in the order written: comment first, chip status last.
            Assert.Equal(5, lines.Length);
            Assert.Contains("start of test", lines[0]);
            Assert.Contains("error passive", lines[4]);
        }

        [Fact]
        public void ReadsMessagesAndErrorFramesBackUntilEof()
        {
            int handle = Log.OpenFileForRead(Text(WriteLog()));
            Assert.True(handle >= 0);
            double time = 0; int flag = 0, id = 0, dlc = 0, channel = 0;
            bool tx = false, ext = false, error = false, rtr = false, eof = false, bad = false;
            byte[] data = new byte[8];

            Assert.True(Log.ReadNextMessage(handle, ref time, ref flag, ref id, ref tx, ref ext, ref dlc, data, ref channel, ref error, ref rtr, ref eof, ref bad));
            Assert.Equal((1.5, 1, 0x181, true, false, 3, false), (time, channel, id, tx, ext, dlc, error));
            Assert.Equal(new byte[] { 1, 2, 0xFF }, new[] { data[0], data[1], data[2] });

            Assert.True(Log.ReadNextMessage(handle, ref time, ref flag, ref id, ref tx, ref ext, ref dlc, data, ref channel, ref error, ref rtr, ref eof, ref bad));
            Assert.Equal((2.25, 2, 0x1ABCDEF0, false, true, 0), (time, channel, id, tx, ext, dlc));

            Assert.True(Log.ReadNextMessage(handle, ref time, ref flag, ref id, ref tx, ref ext, ref dlc, data, ref channel, ref error, ref rtr, ref eof, ref bad));
            // An error frame sets error and leaves a nonzero flag.
            Assert.Equal((3.0, 1, true), (time, channel, error));
            Assert.NotEqual(0, flag);

            // The comment and chip status lines produce no message. false with eof set and bad
            // clear marks a normal end.
            Assert.False(Log.ReadNextMessage(handle, ref time, ref flag, ref id, ref tx, ref ext, ref dlc, data, ref channel, ref error, ref rtr, ref eof, ref bad));
            Assert.True(eof);
            Assert.False(bad);
            Log.CleanupAndCloseReadFile(handle);
        }

        [Fact]
        public void ReadingALineThatIsNoRecordSetsReadingError()
        {
            string name = Path.GetTempFileName();
            // A line in a form the reader does not accept, so reading stops with bad set and eof
            // clear.
            File.WriteAllText(name, "M 1.0 1 181 0 0 4 01 02\n");
            int handle = Log.OpenFileForRead(Text(name));
            double time = 0; int flag = 0, id = 0, dlc = 0, channel = 0;
            bool tx = false, ext = false, error = false, rtr = false, eof = false, bad = false;
            Assert.False(Log.ReadNextMessage(handle, ref time, ref flag, ref id, ref tx, ref ext, ref dlc, new byte[8], ref channel, ref error, ref rtr, ref eof, ref bad));
            Assert.True(bad);
            Assert.False(eof);
            Log.CleanupAndCloseReadFile(handle);
            // A missing file gives -1 instead of a handle.
            Assert.Equal(-1, Log.OpenFileForRead(Text(name + ".missing")));
        }
    }
}

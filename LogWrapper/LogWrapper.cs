/*
 * Declares static P/Invoke entry points into the native CanMsgLogger.dll for writing and reading
 * CAN traffic log files. Writing goes through the int handle from OpenMyFile, which is passed to
 * the Logg* calls and then to CloseF. Reading uses the handle from OpenFileForRead in repeated
 * ReadNextMessage calls, then CleanupAndCloseReadFile.
 */
using System;
using System.Runtime.InteropServices;

namespace LogWrapper
{
    public sealed class LogWrapper
    {
        /// <summary>
        /// SetLastError lets callers read the native error code through Marshal.GetLastWin32Error
        /// right after a call.
        /// </summary>
        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int OpenMyFile(char[] fileName, bool OverWrite);

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern void Destroy();

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern void CloseF(int FileHandle);

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool LoggComment(int FileHandle, char[] Comment);

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool LoggCanMessage(int FileHandle, double timeStamp, int chn, int msgId, bool isExtended, bool txMessage, int dlc, byte[] data);

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool LoggCanErrorFrame(int handle, int channel, double timeStamp, int chipCode);

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern bool LoggCanChipSatus(int handle,int channel,double timeStamp,char[] statusText,int txErrCount, int rxErrCount);

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        public static extern int OpenFileForRead(char[] fileName);

        /// <summary>
        /// Results come back through the ref parameters. The byte array is pinned rather than
        /// copied, so the caller must allocate data large enough for the native side to fill.
        /// Without SetLastError, the last-error value is not captured here.
        /// </summary>
        [DllImport("CanMsgLogger.dll", CharSet = CharSet.Auto)]
        public static extern bool ReadNextMessage(int FileHandle, ref double timeStamp, ref int flag, ref int msgId, ref bool txMessage,	ref bool isExtended,	ref Int32 dlc, byte[] data,	ref Int32 channel, ref bool errorFrame, ref bool isRtrFrame, ref bool eof, ref bool readingError);
    

        [DllImport("CanMsgLogger.dll", SetLastError = true, CharSet = CharSet.Auto)]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public static extern void CleanupAndCloseReadFile(Int32 FileHandle);

    }

    

}

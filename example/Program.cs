/*
 * Runs the core and log libraries end to end. Main starts the core and lets it detect the bit
 * rate, reads the live node identity, and runs one automatic configuration. It then writes a small
 * CAN log and reads it back, shows a plug-in whose worker handles are bound to core calls, and
 * stops the core. Every core call returns a CANopenConfStatus that Check turns into a
 * CoreException, so the first failing call ends the run. Text and Str convert between .NET strings
 * and the NUL-terminated char buffers the libraries take. BindCallbacks must run before the
 * plug-in's dialog is shown, because the plug-in calls its handles from its Shown event.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CoreWrapper;
using interop;
using Core = CoreWrapper.CoreWrapper;
using Log = LogWrapper.LogWrapper;

namespace Example
{
    /// <summary>
    /// Uses the libraries as the configuration program would: finds the node, configures it, writes
    /// and reads a CAN log, and hosts a plug-in.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Adds one NUL and pads with NULs to 512 chars, so "example" becomes its 7 letters, a NUL
        /// and 504 more NULs. A string of 511 chars or more gets no padding beyond its single NUL.
        /// </summary>
        static char[] Text(string s) => (s + "\0").PadRight(512, '\0').ToCharArray();

        /// <summary>
        /// Keeps only the text before the first NUL, so a buffer filled by native code reads as its
        /// string. An all-NUL buffer gives an empty string, and a buffer with no NUL gives the
        /// whole buffer.
        /// </summary>
        internal static string Str(char[] buffer) => new string(buffer).Split('\0')[0];

        /// <summary>
        /// Any status but CANopenConf_OK becomes an exception naming the call and the status, e.g.
        /// "GetCoreData: CANopenConf_TIMEOUT", so callers never need to look at statuses
        /// themselves.
        /// </summary>
        static void Check(CANopenConfStatus status, string call)
        {
            if (status != CANopenConfStatus.CANopenConf_OK)
                throw new CoreException(call + ": " + status);
        }

        public static int Main()
        {
            // The core is started before anything else. AutoDetect then makes it find the bus bit
            // rate itself before the node is queried.
            Core.InitializeC();
            Check(Core.SetBitrateHardware(EBitRate.AutoDetect), "SetBitrateHardware");
            // Five 64-char buffers, one per identity field, in the order GetNodeInfoLiveC fills
            // them: device type, vendor, product, revision, serial. Each is passed with its length
            // of 64.
            char[][] id = { new char[64], new char[64], new char[64], new char[64], new char[64] };
            Check(Core.GetNodeInfoLiveC(id[0], 64, id[1], 64, id[2], 64, id[3], 64, id[4], 64), "GetNodeInfoLiveC");
            Console.WriteLine("node: device type {0}, vendor {1}, product {2}, revision {3}, serial {4}",
                Str(id[0]), Str(id[1]), Str(id[2]), Str(id[3]), Str(id[4]));

            // Configure returns only after the core reports the configuration has ended, so the
            // log and plug-in steps run after it.
            Configure();
            WriteAndReadLog();

            var plugin = new IdentityPlugin();
            // Binding has to come before ShowDialog, because the plug-in calls its handles as soon
            // as its form is shown.
            BindCallbacks(plugin.InstanceCallBackPluginWorker);
            ((ICANopenPlugins)plugin).ShowDialog(null);
            // Stops the core's work and releases it. The flow tests show that afterwards
            // GetCoreData reports the node inactive and SetBitrateHardware fails.
            Core.AbortStopAndCleanC();
            return 0;
        }

        /// <summary>One automatic configuration of the first position, each event answered.</summary>
        static void Configure()
        {
            // dcf receives the file name the core proposes at start, which is reused when the core
            // asks for a DCF name. text receives each event's message and, for OPEN_PICTURE, the
            // image file name.
            char[] dcf = new char[256], text = new char[256];
            Check(Core.StartAutoConfC(false, true, false, false, true, dcf), "StartAutoConfC");
            // The condition is tested with the kind GetCoreData last returned, so the loop ends
            // right after fetching CONFIGURATION_ENDED.
            for (CALLBACK_INFORMATION kind = 0; kind != CALLBACK_INFORMATION.CONFIGURATION_ENDED; )
            {
                // Each event must get its matching answer before the next one is fetched. Kinds
                // not handled below, such as string messages, are only printed.
                Check(Core.GetCoreData(out kind, text, text.Length), "GetCoreData");
                Console.WriteLine("{0}: {1}", kind, Str(text));
                // Always picks position 0. The DCF name answered is the proposed name placed in
                // the temp directory; if the proposed name is already rooted, Path.Combine returns
                // it unchanged.
                if (kind == CALLBACK_INFORMATION.SELECT_POSITION)
                    Check(Core.SelectPositionC(0), "SelectPositionC");
                else if (kind == CALLBACK_INFORMATION.OPEN_PICTURE)
                    Check(Core.GetImageFileNameC(text, (uint)text.Length), "GetImageFileNameC");
                else if (kind == CALLBACK_INFORMATION.WRONG_REV_ACCEPT)
                    Check(Core.AcceptContinueWithWrongRevC(true), "AcceptContinueWithWrongRevC");
                else if (kind == CALLBACK_INFORMATION.ALERT_A || kind == CALLBACK_INFORMATION.ALERT_B)
                    Check(Core.AlertAccepted(), "AlertAccepted");
                else if (kind == CALLBACK_INFORMATION.WAIT_FOR_POWER_DOWN_UP)
                    Check(Core.UserPowerDownUpReadyC(), "UserPowerDownUpReadyC");
                else if (kind == CALLBACK_INFORMATION.GET_DCF_FILE_NAME)
                    Check(Core.SetDcfFileNameC(Text(Path.Combine(Path.GetTempPath(), Str(dcf))), false), "SetDcfFileNameC");
            }
        }

        static void WriteAndReadLog()
        {
            char[] name = Text(Path.Combine(Path.GetTempPath(), "example.log"));
            // Every later write goes through the returned handle, which CloseF releases. The tests
            // expect a handle of 0 or more on success.
            int handle = Log.OpenMyFile(name, true);
            Log.LoggComment(handle, Text("example"));
            // Arguments run time, channel, id, extended, tx, dlc, data, as the tests' read-back
            // shows. This is a standard-id message 0x601, sent at 0.5 s on channel 1 with 8 bytes.
            Log.LoggCanMessage(handle, 0.5, 1, 0x601, false, true, 8, new byte[] { 0x40, 0x18, 0x10, 1, 0, 0, 0, 0 });
            // Here the channel comes before the time, the reverse of LoggCanMessage.
            Log.LoggCanErrorFrame(handle, 1, 0.75, 1);
            Log.CloseF(handle);

            // The same name buffer reopens the file just closed, now for reading.
            handle = Log.OpenFileForRead(name);
            double time = 0; int flag = 0, msgId = 0, dlc = 0, channel = 0;
            bool tx = false, extended = false, errorFrame = false, rtr = false, eof = false, readingError = false;
            byte[] data = new byte[8];
            // ReadNextMessage returns false at the end of the file or on a line it cannot parse,
            // so the loop stops either way. An error frame prints only its time; a message prints
            // dlc bytes, e.g. "log: 0.500 id 0x601 dlc 8: 40-18-10-01-00-00-00-00".
            while (Log.ReadNextMessage(handle, ref time, ref flag, ref msgId, ref tx, ref extended, ref dlc, data, ref channel, ref errorFrame, ref rtr, ref eof, ref readingError))
                Console.WriteLine(errorFrame ? "log: {0:F3} error frame" : "log: {0:F3} id 0x{1:X} dlc {2}: {3}", time, msgId, dlc, BitConverter.ToString(data, 0, dlc));
            // The read handle needs its own release call, separate from CloseF.
            Log.CleanupAndCloseReadFile(handle);
        }

        /// <summary>The host's part: binds every handle of a plug-in's worker to its core call.</summary>
        public static void BindCallbacks(CallBackPluginWorker worker)
        {
            // Progress text from a plug-in simply goes to the console, where the plug-in test
            // captures it.
            worker.CallbackWriteInProgressWindowHandle = Console.WriteLine;
            // Each handle passes its arguments through unchanged and casts the core's
            // CANopenConfStatus to the plug-in's Status. The cast keeps the number, which lets the
            // test compare results with CANopenConf_OK.
            worker.WriteDomainHandle = (int index, int subIndex, char[] fileName, int fileNameLength, out int error, bool offline) =>
                (Status)Core.WriteDomainC(index, subIndex, fileName, fileNameLength, out error, offline);
            worker.WriteODHandle = (int index, int subIndex, char[] value, out int error, bool offline) =>
                (Status)Core.WriteODC(index, subIndex, value, out error, offline);
            worker.GetNodeInfoHandle = (dt, dts, vi, vis, pc, pcs, rv, rvs, sn, sns) =>
                (Status)Core.GetNodeInfoLiveC(dt, dts, vi, vis, pc, pcs, rv, rvs, sn, sns);
            worker.ReadODHandle = (int index, int subIndex, char[] value, out int error, int size, bool offline) =>
                (Status)Core.ReadODC(index, subIndex, value, out error, size, offline);
            worker.ResetNodeHandle = (out int error) => (Status)Core.ResetNodeC(out error);
            // The plug-in's LSSBitRate is cast by number to EBitRate, so both enums must number
            // their rates alike. The test sends LSSBitRate.Bit125k and reads back
            // EBitRate.Bit125k.
            worker.LSSConfigureBitrateHandle = (table, rate) => (Status)Core.LSSConfigurateBitrateC(table, (EBitRate)rate);
            worker.LSSConfigureNodeIDHandle = nodeId => (Status)Core.LSSConfigurateNodeIDC(nodeId);
            worker.GetVendorIdDescriptionHandle = (vendorId, text, size) => (Status)Core.GetVendorIdDescC(vendorId, text, size);
            worker.GetDeviceProfileDescriptionHandle = (profile, text, size) => (Status)Core.GetDeviceProfileDescC(profile, text, size);
            // The plug-in passes the status as a number and the size as an int. Both are cast to
            // the types the core takes.
            worker.GetErrorCodeInClearTextHandle = (status, text, size) =>
                (Status)Core.GetErrorCodeInClearTextC((CANopenConfStatus)status, text, (uint)size);
            worker.GetCANopenCodeInClearTextHandle = (code, text, size) => (Status)Core.GetCANopenErrorCodeInClearTextC(code, text, (uint)size);
            worker.ReadAllDictionaryObjectsToMemoryHandle = () => (Status)Core.ReadAllDictionaryObjectsToMemoryC();
            worker.WriteAllDictionaryObjectsToDCFFileHandle = name => (Status)Core.WriteAllDictionaryObjectsToDCFFileC(name);
            worker.OpenDCFFileDelegateHandle = name => (Status)Core.OpenDCFFileC(name);
            worker.RescanNodeIdHandle = () => (Status)Core.RescanNewNodeIdC();
            worker.ForceSetNodeIdToCommunicateWithHandle = nodeId => (Status)Core.SetConfToolNewIdToCommC(nodeId);
            // The core takes the rate as a plain int, so the enum is cast twice on the way.
            worker.ForceSetNewBaudRateToConftoolCANInterfaceHandle = rate => (Status)Core.ForceSetNewBaudRateC((int)rate);
        }
    }

    /// <summary>A small plug-in: shows the node's identity and a value as progress text, then closes.</summary>
    class IdentityPlugin : Form, ICANopenPlugins
    {
        /// <summary>
        /// Created with the form and exposed so the host can bind its handles before the dialog is
        /// shown.
        /// </summary>
        public CallBackPluginWorker InstanceCallBackPluginWorker { get; } = new CallBackPluginWorker();

        public IdentityPlugin()
        {
            Text = "Identity";
            // All work runs in Shown, once the dialog is on screen. Setting DialogResult at the
            // end closes the modal dialog.
            Shown += (sender, e) =>
            {
                CallBackPluginWorker worker = InstanceCallBackPluginWorker;
                char[] vendor = new char[64], product = new char[64], serial = new char[64], value = new char[64];
                // Device type and revision go to throwaway buffers. The statuses of this call and
                // the next are not checked.
                worker.GetNodeInfoHandle(new char[64], 64, vendor, 64, product, 64, new char[64], 64, serial, 64);
                // Reads sub 0 of 0x2000 from the node itself, since offline is false.
                worker.ReadODHandle(0x2000, 0, value, out int error, value.Length, false);
                worker.CallbackWriteInProgressWindowHandle(string.Format("plug-in: vendor {0}, product {1}, serial {2}, 0x2000 = {3}",
                    Program.Str(vendor), Program.Str(product), Program.Str(serial), Program.Str(value)));
                DialogResult = DialogResult.OK;
            };
        }
    }
}

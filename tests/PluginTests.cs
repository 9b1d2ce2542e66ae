/*
 * Checks that a plug-in form can reach the core only through the handles
 * Example.Program.BindCallbacks attaches to its worker, within a started session. The form's Shown
 * handler writes and reads 0x2000, reads the identity and sends an LSS bit rate. It then moves the
 * tool to 125k and node 1 and rescans, keeping each status. The test compares those statuses with
 * CANopenConf_OK and checks that the core's active bit rate ends at 125k. Console output is
 * redirected during the dialog so the progress text can be found.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CoreWrapper;
using interop;
using Xunit;
using Core = CoreWrapper.CoreWrapper;
using static interop.Status;
using static Tests.Native;

namespace Tests
{
    public class PluginTests
    {
        /// <summary>A plug-in that calls the core through the handles its host attached.</summary>
        class ProbePlugin : Form, ICANopenPlugins
        {
            public CallBackPluginWorker InstanceCallBackPluginWorker { get; } = new CallBackPluginWorker();
            /// <summary>
            /// Statuses are stored on the form so the test can assert them after the dialog has
            /// closed.
            /// </summary>
            public Status Written, Read, Identity, Lss, Rescan;
            public char[] Value = new char[64], Serial = new char[64];

            public ProbePlugin()
            {
                Shown += (sender, e) =>
                {
                    CallBackPluginWorker worker = InstanceCallBackPluginWorker;
                    Written = worker.WriteODHandle(0x2000, 0, Text("77", 512), out int error, false);
                    Read = worker.ReadODHandle(0x2000, 0, Value, out error, Value.Length, false);
                    Identity = worker.GetNodeInfoHandle(new char[64], 64, new char[64], 64, new char[64], 64, new char[64], 64, Serial, 64);
                    // LSS moves the node to 125k, so the tool's rate is then forced to match and
                    // node 1 rescanned.
                    Lss = worker.LSSConfigureBitrateHandle(0, LSSBitRate.Bit125k);
                    worker.ForceSetNewBaudRateToConftoolCANInterfaceHandle(LSSBitRate.Bit125k);
                    worker.ForceSetNodeIdToCommunicateWithHandle(1);
                    Rescan = worker.RescanNodeIdHandle();
                    worker.CallbackWriteInProgressWindowHandle("probe done");
                    DialogResult = DialogResult.OK;
                };
            }
        }

        [Fact]
        public void APluginReachesTheCoreThroughItsHostsHandles()
        {
            CoreWrapperTests.StartSession();
            var plugin = new ProbePlugin();
            Example.Program.BindCallbacks(plugin.InstanceCallBackPluginWorker);
            // The finally block restores the console even if the dialog fails, so later tests
            // write to the real output.
            TextWriter console = Console.Out;
            var progress = new StringWriter();
            Console.SetOut(progress);
            try
            {
                Assert.Equal(DialogResult.OK, ((ICANopenPlugins)plugin).ShowDialog(null));
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal((CANopenConf_OK, CANopenConf_OK, CANopenConf_OK), (plugin.Written, plugin.Read, plugin.Identity));
            // The 77 written online reads back, and the serial is the live node's 0x00000042.
            Assert.Equal(("77", "0x00000042"), (Str(plugin.Value), Str(plugin.Serial)));
            Assert.Equal((CANopenConf_OK, CANopenConf_OK), (plugin.Lss, plugin.Rescan));
            Assert.Equal(CANopenConfStatus.CANopenConf_OK, Core.GetActiveBitrateC(out int rate));
            Assert.Equal(EBitRate.Bit125k, (EBitRate)rate);
            Assert.Contains("probe done", progress.ToString());
        }
    }
}

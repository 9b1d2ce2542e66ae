/*
 * Exercises the core wrapper against the node that StartSession finds at id 1, with each test
 * starting a fresh core session. The tests cover browsing the object dictionary, online and
 * offline values, domains, saving and resetting, DCF files, identity sources, bit rates and node
 * selection, LSS, clear-text codes, abort codes and refused arguments. The expectations pin down
 * that node's behaviour, e.g. 0x2000 sub 0 reading 10 offline and a live serial of 0x00000042. The
 * shared buffers a to e and the field error are reused by every call, so each assertion reads them
 * right after the call that fills them.
 */
using System.IO;
using Xunit;
using CoreWrapper;
using Core = CoreWrapper.CoreWrapper;
using static CoreWrapper.CANopenConfStatus;
using static Tests.Native;

namespace Tests
{
    public class CoreWrapperTests
    {
        /// <summary>
        /// Five 64-char buffers passed with size 64 to calls that fill several strings at once.
        /// What each one holds depends on the call.
        /// </summary>
        char[] a = new char[64], b = new char[64], c = new char[64], d = new char[64], e = new char[64];
        /// <summary>
        /// Receives the abort code of the last read or write; tests inspect it right after a
        /// REMOTE_NODE_ABORT.
        /// </summary>
        int error;

        /// <summary>A fresh core that has found the node (id 1) at its bit rate.</summary>
        internal static void StartSession()
        {
            // Each test calls this first, so it starts from a newly initialised core at the
            // detected bit rate.
            Core.InitializeC();
            Assert.Equal(CANopenConf_OK, Core.SetBitrateHardware(EBitRate.AutoDetect));
        }

        /// <summary>
        /// Asserts success and returns the text before the first NUL. Offline reads the core's copy
        /// and online reads the node, as the test that writes 500 online and 42 offline shows.
        /// </summary>
        string Read(int index, int sub, bool offline)
        {
            char[] value = new char[512];
            Assert.Equal(CANopenConf_OK, Core.ReadODC(index, sub, value, out error, value.Length, offline));
            return Str(value);
        }

        /// <summary>
        /// Returns the status rather than asserting it, so tests can also check refused writes;
        /// error is set either way.
        /// </summary>
        CANopenConfStatus Write(int index, int sub, string value, bool offline = false) =>
            Core.WriteODC(index, sub, Text(value, 512), out error, offline);

        static string TempFile(string content)
        {
            string name = Path.GetTempFileName();
            File.WriteAllText(name, content);
            return name;
        }

        [Fact]
        public void BrowsesTheObjectDictionary()
        {
            StartSession();
            Assert.Equal(CANopenConf_OK, Core.GetODCountC(out int count));
            int index = 0, subCount = 0;
            short type;
            // Walks the dictionary by position until index 0x1018 appears. The last GetODAtC call
            // leaves index and subCount for that entry, and the next assertion fails if it never
            // shows up.
            for (int i = 0; i < count && index != 0x1018; i++)
                Assert.Equal(CANopenConf_OK, Core.GetODAtC(i, out index, a, 64, b, 64, c, 64, out type, d, 64, out subCount));
            Assert.Equal(0x1018, index);
            Assert.Equal(CANopenConf_OK, Core.GetSubODCountC(0x1018, out int subs));
            Assert.Equal(subCount, subs);
            Assert.Equal(5, subs);
            // The five sub-entries sit at positions 0 to 4, and each position returns its own
            // sub-index.
            for (int i = 0; i < subs; i++)
            {
                Assert.Equal(CANopenConf_OK, Core.GetSubODAtC(i, 0x1018, out int sub, a, 64, b, 64, c, 64, out type, d, 64));
                Assert.Equal(i, sub);
            }
            Assert.Equal(CANopenConf_OK, Core.GetODNameC(0x1018, 1, e, 64));
            Assert.Equal("Vendor-ID", Str(e));
            // The char 0 selects sub 0. For it, the first, second and fourth strings read 1, 4 and
            // ro, and the type is UNSIGNED8.
            Assert.Equal(CANopenConf_OK, Core.GetSubODC(0x1018, (char)0, a, 64, b, 64, c, 64, out type, d, 64));
            Assert.Equal(("1", "4", (short)EDataType.UNSIGNED8, "ro"), (Str(a), Str(b), type, Str(d)));
            Assert.Equal(CANopenConf_OK, Core.GetODC(0x2000, a, 64, b, 64, c, 64, out type, d, 64));
            Assert.Equal(("0", "1000", "10", "rw"), (Str(a), Str(b), Str(c), Str(d)));
        }

        [Fact]
        public void ReadsWritesSavesAndResetsValues()
        {
            StartSession();
            // The online write reaches the node and the offline write only the core's copy, so
            // each read returns its own side's value.
            Assert.Equal(CANopenConf_OK, Write(0x2000, 0, "500"));
            Assert.Equal(CANopenConf_OK, Write(0x2000, 0, "42", true));
            Assert.Equal("500", Read(0x2000, 0, false));
            Assert.Equal("42", Read(0x2000, 0, true));

            // A domain write takes a file name and sends the file's content, so reading the domain
            // back gives "program image".
            char[] file = Text(TempFile("program image"));
            Assert.Equal(CANopenConf_OK, Core.WriteDomainC(0x1F50, 1, file, file.Length, out error, false));
            Assert.Equal("program image", Read(0x1F50, 1, false));

            // 500 is saved, 7 is written but not saved, and the reset brings back the saved 500.
            Assert.Equal(CANopenConf_OK, Core.SaveAllParamC(out error));
            Assert.Equal(CANopenConf_OK, Write(0x2000, 0, "7"));
            Assert.Equal(CANopenConf_OK, Core.ResetNodeC(out error));
            Assert.Equal("500", Read(0x2000, 0, false));
        }

        [Fact]
        public void WritesAndOpensADcfFile()
        {
            StartSession();
            Assert.Equal(CANopenConf_OK, Write(0x2000, 0, "321"));
            // 321 is read into memory and written to the DCF. The offline write of 5 is then
            // replaced by opening that DCF, so the offline read gives 321 again.
            Assert.Equal(CANopenConf_OK, Core.ReadAllDictionaryObjectsToMemoryC());
            string dcf = Path.GetTempFileName();
            Assert.Equal(CANopenConf_OK, Core.WriteAllDictionaryObjectsToDCFFileC(Text(dcf, 512)));
            // The DCF holds a section per sub-entry, such as [1018sub1].
            Assert.Contains("[1018sub1]", File.ReadAllText(dcf));
            Assert.Equal(CANopenConf_OK, Write(0x2000, 0, "5", true));
            Assert.Equal(CANopenConf_OK, Core.OpenDCFFileC(Text(dcf, 512)));
            Assert.Equal("321", Read(0x2000, 0, true));
        }

        [Fact]
        public void TellsTheIdentityFromEdsNodeAndCfgFile()
        {
            StartSession();
            // b holds the vendor and e the serial. The EDS gives serial 0, while the live node
            // gives 0x00000042 with the same vendor.
            Assert.Equal(CANopenConf_OK, Core.GetNodeInfoEDSC(a, 64, b, 64, c, 64, d, 64, e, 64));
            Assert.Equal(("0x0000ABCD", "0x00000000"), (Str(b), Str(e)));
            Assert.Equal(CANopenConf_OK, Core.GetNodeInfoLiveC(a, 64, b, 64, c, 64, d, 64, e, 64));
            Assert.Equal(("0x0000ABCD", "0x00000042"), (Str(b), Str(e)));

            char[] picture = new char[64];
            string cfg = TempFile("{ \"PictureFileName\": \"pump.png\", \"DeviceType\": \"0x191\", \"VendorID\": \"0x5\", \"ProductCode\": \"77\" }");
            // The cfg file name comes first and the picture buffer second. Fields the file does
            // not set come back as 6.00 and 0.
            Assert.Equal(CANopenConf_OK, Core.GetCFGNodeInfoC(Text(cfg), picture, 64, a, 64, b, 64, c, 64, d, 64, e, 64));
            Assert.Equal(("pump.png", "0x191", "0x5", "77", "6.00", "0"), (Str(picture), Str(a), Str(b), Str(c), Str(d), Str(e)));
        }

        [Fact]
        public void FindsTheBitRateAndSelectsNodes()
        {
            StartSession();
            Assert.Equal(CANopenConf_OK, Core.GetActiveBitrateC(out int rate));
            Assert.Equal(EBitRate.Bit250k, (EBitRate)rate);
            int[] ids = new int[127];
            int size = ids.Length;
            // size goes in as the array's capacity and comes back as the number of ids found: here
            // one node, id 1.
            Assert.Equal(CANopenConf_OK, Core.GetListOfActiveNodeIdsC(ids, ref size));
            Assert.Equal((1, 1), (size, ids[0]));

            Assert.Equal(CANopenConf_OK, Core.SetActiveNodeIdC(5));
            Assert.Equal(CANopenConf_OK, Core.GetActiveNodeIdC(out int active));
            Assert.Equal(5, active);
            // No node answers at id 5, so the read times out.
            Assert.Equal(CANopenConf_TIMEOUT, Core.ReadODC(0x2000, 0, a, out error, 64, false));
            Assert.Equal(CANopenConf_OK, Core.ForceSetNewBaudRateC((int)EBitRate.Bit125k));
            // size must be reset to the capacity, because the previous call left it at 1. At 125k
            // no node is found.
            size = ids.Length;
            Assert.Equal(CANopenConf_OK, Core.GetListOfActiveNodeIdsC(ids, ref size));
            Assert.Equal(0, size);
        }

        [Fact]
        public void LssGivesTheNodeANewIdAndBitRate()
        {
            StartSession();
            // LSS moves the node to id 10 and 500k. The tool still talks at the old rate and id,
            // so reads time out until its rate and id are moved too and a rescan finds the node.
            Assert.Equal(CANopenConf_OK, Core.LSSConfigurateNodeIDC(10));
            Assert.Equal(CANopenConf_OK, Core.LSSConfigurateBitrateC(0, EBitRate.Bit500k));
            Assert.Equal(CANopenConf_TIMEOUT, Core.ReadODC(0x2000, 0, a, out error, 64, false));
            Assert.Equal(CANopenConf_OK, Core.ForceSetNewBaudRateC((int)EBitRate.Bit500k));
            Assert.Equal(CANopenConf_OK, Core.SetConfToolNewIdToCommC(10));
            Assert.Equal(CANopenConf_OK, Core.RescanNewNodeIdC());
            Assert.Equal(CANopenConf_OK, Core.GetActiveNodeIdC(out int active));
            Assert.Equal(10, active);
            Assert.Equal("10", Read(0x2000, 0, false));
        }

        [Fact]
        public void TellsCodesInClearText()
        {
            StartSession();
            char[] text = new char[256];
            Assert.Equal(CANopenConf_OK, Core.GetErrorCodeInClearTextC(CANopenConf_TIMEOUT, text, 256));
            Assert.Equal("No response from remote node", Str(text));
            // Writing 0x1000 is aborted, and the abort code left in error turns into text that
            // contains "read only".
            Assert.Equal(CANopenConf_REMOTE_NODE_ABORT, Write(0x1000, 0, "1"));
            Assert.Equal(CANopenConf_OK, Core.GetSDOAbortCodeInCleartextC((uint)error, text, 256));
            Assert.Contains("read only", Str(text));
            // An unknown code still returns OK and shows the code as eight hex digits: 0x12345
            // becomes "unknown code 0x00012345".
            Assert.Equal(CANopenConf_OK, Core.GetCANopenErrorCodeInClearTextC(0x12345, text, 256));
            Assert.Equal("unknown code 0x00012345", Str(text));
            Assert.Equal(CANopenConf_OK, Core.GetVendorIdDescC(0xABCD, text, 256));
            // An unknown vendor id is refused, unlike an unknown error code.
            Assert.Equal(CANopenConf_ARG_ERROR, Core.GetVendorIdDescC(0x1234, text, 256));
            Assert.Equal(CANopenConf_OK, Core.GetDeviceProfileDescC(402, new char[128], 128));
            Assert.Equal(CANopenConf_OK, Core.GetKeywordCountC(out uint count));
            // count - 1 selects the last keyword, which is named Serial.
            Assert.Equal(CANopenConf_OK, Core.GetKeywordC((int)count - 1, a, text, 64, 256));
            Assert.Equal("Serial", Str(a));
        }

        [Fact]
        public void WritesOutsideTheRulesAreAbortedWithTheirSdoCode()
        {
            StartSession();
            // Each broken rule is aborted with its own code in error, checked right after the
            // call.
            Assert.Equal(CANopenConf_REMOTE_NODE_ABORT, Write(0x1018, 1, "1"));
            Assert.Equal(0x06010002, error);
            Assert.Equal(CANopenConf_REMOTE_NODE_ABORT, Write(0x1017, 0, "10001"));
            Assert.Equal(0x06090031, error);
            Assert.Equal(CANopenConf_REMOTE_NODE_ABORT, Write(0x2000, 0, "-1", true));
            Assert.Equal(0x06090032, error);
            // Reading an object that does not exist is also aborted.
            Assert.Equal(CANopenConf_REMOTE_NODE_ABORT, Core.ReadODC(0x3000, 0, a, out error, 64, false));
            Assert.Equal(0x06020000, error);
            // The refused offline write of -1 leaves the offline copy at 10.
            Assert.Equal("10", Read(0x2000, 0, true));
        }

        [Fact]
        public void BadArgumentsMissingFilesAndAbsentNodesAreRefused()
        {
            StartSession();
            // 128 is refused, AutoDetect cannot be forced, a first LSS argument of 1 is refused
            // where 0 is accepted, and position 99 and index 0x3000 do not exist.
            Assert.Equal(CANopenConf_ARG_ERROR, Core.SetActiveNodeIdC(128));
            Assert.Equal(CANopenConf_ARG_ERROR, Core.ForceSetNewBaudRateC((int)EBitRate.AutoDetect));
            Assert.Equal(CANopenConf_ARG_ERROR, Core.LSSConfigurateBitrateC(1, EBitRate.Bit500k));
            Assert.Equal(CANopenConf_ARG_ERROR, Core.GetODAtC(99, out int index, a, 64, b, 64, c, 64, out short type, d, 64, out int subs));
            Assert.Equal(CANopenConf_ARG_ERROR, Core.GetSubODCountC(0x3000, out subs));
            int size = 0;
            // A size of 0 yields BUFFER_TOO_SMALL even though the array has room, so size alone
            // sets the limit.
            Assert.Equal(CANopenConf_BUFFER_TOO_SMALL, Core.GetListOfActiveNodeIdsC(new int[127], ref size));

            char[] missing = Text(Path.GetTempPath() + "missing.file", 512);
            Assert.Equal(CANopenConf_FILES_NOT_FOUND, Core.WriteDomainC(0x1F50, 1, missing, missing.Length, out error, false));
            Assert.Equal(CANopenConf_FILES_NOT_FOUND, Core.OpenDCFFileC(missing));
            // A missing cfg file gives a plain ERROR, while a missing domain or DCF file gives
            // FILES_NOT_FOUND.
            Assert.Equal(CANopenConf_ERROR, Core.GetCFGNodeInfoC(missing, a, 64, b, 64, c, 64, d, 64, e, 64, new char[64], 64));

            // No node answers at 1M, so LSS fails and the rescan and the save time out.
            Assert.Equal(CANopenConf_OK, Core.ForceSetNewBaudRateC((int)EBitRate.Bit1M));
            Assert.Equal(CANopenConf_LSS_PROTOCOL_FAILED, Core.LSSConfigurateNodeIDC(3));
            Assert.Equal(CANopenConf_TIMEOUT, Core.RescanNewNodeIdC());
            Assert.Equal(CANopenConf_TIMEOUT, Core.SaveAllParamC(out error));
        }
    }
}

/*
 * Tests the core's event flow. GetCoreData hands out one event at a time with its text, and each
 * event that waits for an answer must get its matching call before the configuration goes on.
 * RunConfiguration answers every event until CONFIGURATION_ENDED and records the kinds it saw.
 * That lets tests check the order of a full automatic configuration, verification against a cfg
 * file, and the effect of declining a wrong revision. The text and picture fields keep what the
 * last call wrote into them, so tests read them right after that call.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;
using CoreWrapper;
using Core = CoreWrapper.CoreWrapper;
using static CoreWrapper.CALLBACK_INFORMATION;
using static CoreWrapper.CANopenConfStatus;
using static Tests.Native;

namespace Tests
{
    public class FlowTests
    {
        /// <summary>
        /// text receives each event's text and picture the image file name for OPEN_PICTURE.
        /// </summary>
        char[] text = new char[256], picture = new char[256];

        /// <summary>
        /// Fails the test on any status but OK, e.g. MSG_NOT_PROCESSED when no event is waiting.
        /// </summary>
        CALLBACK_INFORMATION Next()
        {
            Assert.Equal(CANopenConf_OK, Core.GetCoreData(out CALLBACK_INFORMATION kind, text, text.Length));
            return kind;
        }

        /// <summary>Answers each event of an automatic configuration until it ends; the events seen.</summary>
        List<CALLBACK_INFORMATION> RunConfiguration(bool acceptRevision, string dcf)
        {
            var seen = new List<CALLBACK_INFORMATION>();
            // Next runs before each test of the condition, so CONFIGURATION_ENDED is consumed but
            // not recorded.
            for (CALLBACK_INFORMATION kind = Next(); kind != CONFIGURATION_ENDED; kind = Next())
            {
                seen.Add(kind);
                // Each kind maps to the call that answers it. Kinds that need no answer, such as
                // STRING_MESSAGE and CANOPEN_NODE_INFO_READY, fall through to OK.
                Assert.Equal(CANopenConf_OK, kind switch
                {
                    SELECT_BITRATE_HARDWARE => Core.SetBitrateHardware(EBitRate.AutoDetect),
                    SELECT_POSITION => SelectLastPosition(),
                    OPEN_PICTURE => Core.GetImageFileNameC(picture, (uint)picture.Length),
                    WRONG_REV_ACCEPT => Core.AcceptContinueWithWrongRevC(acceptRevision),
                    ALERT_A or ALERT_B => Core.AlertAccepted(),
                    START_INTERACTIVE_CONFIG => Core.EndInteractiveConf(),
                    START_CUSTOM_USER_INTERFACE => Core.EndCustomGUIConf(),
                    WAIT_FOR_POWER_DOWN_UP => Core.UserPowerDownUpReadyC(),
                    GET_DCF_FILE_NAME => Core.SetDcfFileNameC(Text(dcf, 512), false),
                    _ => CANopenConf_OK
                });
            }
            return seen;
        }

        /// <summary>
        /// count - 1 is the last position. The test expects it to be named Axis 2, and its picture
        /// later reads axis2.png.
        /// </summary>
        CANopenConfStatus SelectLastPosition()
        {
            Assert.Equal(CANopenConf_OK, Core.GetPosListCountC(out int count));
            char[][] info = new char[10][];
            for (int i = 0; i < info.Length; i++)
                info[i] = new char[64];
            Assert.Equal(CANopenConf_OK, Core.GetPosInfoC(count - 1, info[0], 64, info[1], 64, info[2], 64, info[3], 64, info[4], 64, info[5], 64, info[6], 64, info[7], 64, info[8], 64, info[9], 64));
            Assert.Equal("Axis 2", Str(info[0]));
            return Core.SelectPositionC((short)(count - 1));
        }

        static string Value2000()
        {
            char[] value = new char[64];
            Assert.Equal(CANopenConf_OK, Core.ReadODC(0x2000, 0, value, out int error, value.Length, false));
            return Str(value);
        }

        [Fact]
        public void ReportsEventsMessagesAndLogsUntilAborted()
        {
            Core.InitializeC();
            char[] log = new char[8192];
            // No event is waiting until the hardware bit rate is set.
            Assert.Equal(CANopenConf_MSG_NOT_PROCESSED, Core.GetCoreData(out CALLBACK_INFORMATION kind, text, text.Length));
            Assert.Equal(CANopenConf_OK, Core.SetBitrateHardware(EBitRate.AutoDetect));
            // GetMessageInfo does not take the event: the next call to Next still gets the
            // STRING_MESSAGE.
            Assert.Equal(CANopenConf_OK, Core.GetMessageInfo(out kind, text, (uint)text.Length));
            Assert.Equal(STRING_MESSAGE, Next());
            Assert.Equal("hardware bit rate 250k", Str(text));
            // Once the event has been taken, the queue is empty, yet StrMessageC still returns the
            // last message text with a positive count.
            Assert.Equal(CANopenConf_MSG_NOT_PROCESSED, Core.GetCoreData(out kind, text, text.Length));
            Assert.True(Core.StrMessageC(text, text.Length) > 0);
            Assert.Equal("hardware bit rate 250k", Str(text));
            // LogMessage returns the log gathered so far and 0 on the next call, so each call
            // drains it.
            Assert.True(Core.LogMessage(log, log.Length) > 0);
            Assert.Contains("hardware bit rate 250k", Str(log));
            Assert.Equal(0, Core.LogMessage(log, log.Length));
            // A read of 0x2000 adds a debug-log entry that mentions the index.
            Value2000();
            Assert.True(Core.LogDebugMessage(log, log.Length) > 0);
            Assert.Contains("0x2000", Str(log));

            // Aborting ends the work with CONFIGURATION_ENDED. After cleanup the core reports
            // inactive and refuses calls.
            Assert.Equal(CANopenConf_OK, Core.AbortWorkingThread());
            Assert.Equal(CONFIGURATION_ENDED, Next());
            Assert.Equal(CANopenConf_OK, Core.AbortStopAndCleanC());
            Assert.Equal(CANopenConf_CANOPENNODE_INACTIVE, Core.GetCoreData(out kind, text, text.Length));
            Assert.Equal(CANopenConf_DLL_LOAD_FAILED, Core.SetBitrateHardware(EBitRate.AutoDetect));
        }

        [Fact]
        public void ConfiguresTheNodeAnsweringEveryEvent()
        {
            Core.InitializeC();
            char[] proposed = new char[256];
            // The file is deleted so any DCF found later can only have been written by the
            // configuration.
            string dcf = Path.GetTempFileName();
            File.Delete(dcf);
            Assert.Equal(CANopenConf_OK, Core.StartAutoConfC(true, true, true, true, true, proposed));
            Assert.EndsWith(".dcf", Str(proposed));
            var seen = RunConfiguration(true, dcf);
            // With all five flags true every kind of question is raised, in this order, and
            // ALERT_B comes last before the end.
            Assert.Equal(new[] { SELECT_BITRATE_HARDWARE, CANOPEN_NODE_INFO_READY, SELECT_POSITION, OPEN_PICTURE, WRONG_REV_ACCEPT,
                ALERT_A, START_INTERACTIVE_CONFIG, START_CUSTOM_USER_INTERFACE, WAIT_FOR_POWER_DOWN_UP, GET_DCF_FILE_NAME, ALERT_B },
                seen.FindAll(kind => kind != STRING_MESSAGE).ToArray());
            Assert.Equal("axis2.png", Str(picture));
            // The configuration leaves 200 in 0x2000, both on the node and in the DCF.
            Assert.Equal("200", Value2000());
            Assert.Contains("ParameterValue=200", File.ReadAllText(dcf));
        }

        [Fact]
        public void VerifiesTheNodeAgainstACfgFile()
        {
            CoreWrapperTests.StartSession();
            string match = Path.GetTempFileName(), other = Path.GetTempFileName();
            File.WriteAllText(match, "{\"DeviceType\": \"0x00020192\", \"VendorID\": \"0xABCD\", \"ProductCode\": \"4660\", \"Revision\": \"0x00010002\", \"Serial\": \"0x42\"}");
            File.WriteAllText(other, "{\"VendorID\": \"0xABCD\", \"ProductCode\": \"0x9999\"}");
            // Setting the bit rate in StartSession left one STRING_MESSAGE, which is taken first.
            Assert.Equal(STRING_MESSAGE, Next());

            // A matching cfg ends with ALERT_B. The other cfg raises ALERT_A, whose text ends with
            // the mismatched key. Neither alert is answered before CONFIGURATION_ENDED follows.
            Assert.Equal(CANopenConf_OK, Core.StartAutoVerifyC(Text(match)));
            Assert.Equal(ALERT_B, Next());
            Assert.Equal(CONFIGURATION_ENDED, Next());
            Assert.Equal(CANopenConf_OK, Core.StartAutoVerifyC(Text(other)));
            Assert.Equal(ALERT_A, Next());
            Assert.EndsWith(": ProductCode", Str(text));
            Assert.Equal(CONFIGURATION_ENDED, Next());
        }

        [Fact]
        public void AnswersNoEventWaitsForAndADeclinedRevisionChangeNothing()
        {
            CoreWrapperTests.StartSession();
            // Answers given with no question pending return INTERNAL_STATE_ERROR.
            Assert.Equal(CANopenConf_INTERNAL_STATE_ERROR, Core.AlertAccepted());
            Assert.Equal(CANopenConf_INTERNAL_STATE_ERROR, Core.SelectPositionC(0));
            Assert.Equal(CANopenConf_FILES_NOT_FOUND, Core.StartAutoVerifyC(Text(Path.GetTempPath() + "missing.cfg")));

            // With all flags false and the revision declined, the configuration still ends and
            // 0x2000 keeps 10.
            Assert.Equal(CANopenConf_OK, Core.StartAutoConfC(false, false, false, false, false, new char[256]));
            Assert.Contains(WRONG_REV_ACCEPT, RunConfiguration(false, null));
            Assert.Equal("10", Value2000());
        }
    }
}

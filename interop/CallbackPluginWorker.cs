using System;

namespace interop
{
    /// <summary>
    /// Zero is the only success value and every error is negative, so callers can test for a result
    /// below zero. The numbers are grouped with gaps between the groups, so keep existing values
    /// when adding codes.
    /// </summary>
    public enum Status
    {
        CANopenConf_OK = 0,
        CANopenConf_ARG_ERROR = -1,
        CANopenConf_UNEXPECTED_SCS = -2,
        CANopenConf_UNEXPECTED_CCS = -3,
        CANopenConf_TIMEOUT = -4,
        CANopenConf_MSG_NOT_PROCESSED = -5,
        CANopenConf_TOGGLE = -6,
        CANopenConf_BUFFER_TOO_SMALL = -7,
        CANopenConf_OBJECT_MISSMATCH = -8,
        CANopenConf_APP_BUF_OUT_OF_RANGE = -9,
        CANopenConf_REMOTE_NODE_ABORT = -10,
        CANopenConf_OUT_OF_MEM = -11,
        CANopenConf_ERR_DEFINED_BY_APPL = -12,
        CANopenConf_CMD_SPEC_UNKNOWN_OR_INVALLD = -13,
        CANopenConf_INTERNAL_STATE_ERROR = -14,
        CANopenConf_DRIVER_MAPPING_FAILED = -15,
        CANopenConf_NULL_POINTER = -16,
        /// <summary>
        /// Codes from -20 onward concern loading and setup rather than individual messages.
        /// </summary>
        CANopenConf_DLL_LOAD_FAILED = -20, /*!< loading the dll failed */
        CANopenConf_CFG_LOAD_FAILED = -21, /*!< loading the CANopenConfiguration failed */
        CANopenConf_DCFEDS_LOAD_FAILED = -22, /*!< loading the DCFEDS failed */
        CANopenConf_FILES_NOT_FOUND = -23,
        CANopenConf_LSS_PROTOCOL_FAILED = -24,
        CANopenConf_CALLBACKS_NOT_REGISTRED = -25,
        CANopenConf_CANOPENNODE_INACTIVE = -26,
        /// <summary>
        /// Codes from -100 onward come from the CAN layer beneath the protocol.
        /// </summary>
        CANopenConf_CAN_LAYER_FAILED = -100, /*!< CAN-Layer failed */
        CANopenConf_ERROR_CAN_LAYER = -101,
        CANopenConf_ERROR_CAN_LATER_OVRFLOW = -102,
        CANopenConf_NOT_IMPLEMENTED = -254,
        CANopenConf_ERROR = -255
    };

    /// <summary>
    /// The numeric values are bit timing indices and are not in speed order, so never compare or
    /// sort them as speeds. 800k is 1 and 500k is 2. Members are listed out of numeric order, so go
    /// by the values.
    /// </summary>
    public enum LSSBitRate
    {
        Bit1M = 0,
        Bit500k = 0x02,
        Bit800k = 0x01,
        Bit125k = 0x04,
        Bit250k = 0x03,
        Bit100k = 0x05,
        Bit50k = 0x06,
        Bit10k = 0x08,
        Bit20k = 0x07,
        /// <summary>
        /// AutoDetect and Undefined are not speeds. Undefined lies outside the index range so it
        /// can mark an unset choice.
        /// </summary>
        AutoDetect = 0x09,
        Undefined = 0xFF
    };

    /// <summary>
    /// Receives text to show in a progress window.
    /// </summary>
    public delegate void TextStringDelegate(string e);

    public delegate Status WriteDomainDelegate(int index, int subIndex, char[] FileName, int fileNameLength, out int CANopenErrorCode, bool offline);

    /// <summary>
    /// Write a value to the CANopen stack or the dictionary if the stack is not active, in this case offline = true
    /// </summary>
    /// <param name="index"></param>
    /// <param name="subindex"></param>
    /// <param name="value"></param>
    /// <param name="CANopenErrorCode"></param>
    /// <param name="offline"></param>
    /// <returns></returns>
    public delegate Status WriteODDelegate(int index, int subindex, char[] value, out int CANopenErrorCode, bool offline);

    public delegate Status GetNodeInfoDelegate(
        char[] DeviceType, int DVSize,
        char[] VendorId, int VISize,
        char[] ProductCode, int PCSize,
        char[] Revision, int RSize,
        char[] SerialNumber, int SNSize);

    public delegate Status ReadODDelegate(int ODIndex, int SubIndex, char[] value, out int CANopenErrorCode, int ValueSize, bool offline);

    public delegate Status ResetNodeDelegate(out int canOpenError);

    // bitIndex = bit timing index
    // E.G. 1M = 0, 800k = 1, 125k = 4, 10k = 8 
    public delegate Status LSSConfigurateBitrateDelegate(Byte TableSelect, LSSBitRate bitIndex);

    public delegate Status LSSConfigurateNodeIDDelegate(Byte NodeID);

    /// <summary>
    /// The caller supplies the text buffer and its capacity as separate arguments. The capacity
    /// should not exceed the array length.
    /// </summary>
    public delegate Status GetVendorIdDescDelegate(int VendorId, char[] VendorDesc, int VendorDescSize);

    public delegate Status GetDeviceProfileDescDelegate(int DeviceProfileNr, char[] DeviceProfileDesc, int DeviceProfileSize);

    /// <summary>
    /// Converts a Status from this contract into readable text written into the supplied buffer.
    /// </summary>
    public delegate Status GetErrorCodeInClearTextDelegate(Status status, char[] sb, int size);

    /// <summary>
    /// Converts a numeric CANopen error code, such as the out values returned by the read and write
    /// delegates, into text.
    /// </summary>
    public delegate Status GetCANopenCodeInClearTextDelegate(int code, char[] sb, int size);

    public delegate Status ReadAllDictionaryObjectsToMemoryDelegate();

    public delegate Status WriteAllDictionaryObjectsToDCFFileDelegate(char[] dcfFileName);

    public delegate Status OpenDCFFileDelegate(char[] dcfFileName);

    public delegate Status RescanNodeIdDelegate();

    /// <summary>
    /// After this call, communication is limited to the given node, so set it again before
    /// addressing another node.
    /// </summary>
    public delegate Status ForceSetNodeIdToCommunicateWithDelegate(int NewNodeId);

    /// <summary>
    /// Changes the speed of the tool's own CAN interface and does not reconfigure the devices.
    /// </summary>
    public delegate Status ForceSetNewBaudRateToConftoolCANInterfaceDelegate(LSSBitRate NewBitRate);

    /// <summary>
    /// Holds the callbacks the host gives a plugin. Every field is public and may be unassigned, so
    /// check it for null before invoking.
    /// </summary>
    public class CallBackPluginWorker
    {
        public TextStringDelegate CallbackWriteInProgressWindowHandle;
        public WriteDomainDelegate WriteDomainHandle;
        public WriteODDelegate WriteODHandle;
        public GetNodeInfoDelegate GetNodeInfoHandle;
        public ReadODDelegate ReadODHandle;
        public ResetNodeDelegate ResetNodeHandle;
        public LSSConfigurateBitrateDelegate LSSConfigureBitrateHandle;
        public LSSConfigurateNodeIDDelegate LSSConfigureNodeIDHandle;
        public GetVendorIdDescDelegate GetVendorIdDescriptionHandle;
        public GetDeviceProfileDescDelegate GetDeviceProfileDescriptionHandle;

        public GetErrorCodeInClearTextDelegate GetErrorCodeInClearTextHandle;

        public GetCANopenCodeInClearTextDelegate GetCANopenCodeInClearTextHandle;

        public ReadAllDictionaryObjectsToMemoryDelegate ReadAllDictionaryObjectsToMemoryHandle;
        public WriteAllDictionaryObjectsToDCFFileDelegate WriteAllDictionaryObjectsToDCFFileHandle;

        /// <summary>
        /// Open a dcf file
        /// </summary>
        public OpenDCFFileDelegate OpenDCFFileDelegateHandle;

        /// <summary>
        /// This function will search for new node ids 127-1 if the current NI in the CANOpen stack is less than 127.
        /// Because the CANopen API can send maximum 127 LSS inquiry request sequentially before it fails.
        /// </summary>
        public RescanNodeIdDelegate RescanNodeIdHandle;

        /// <summary>
        /// Force the CANopen API to only accept messages where the target node ID is NewNodeId
        /// </summary>
        public ForceSetNodeIdToCommunicateWithDelegate ForceSetNodeIdToCommunicateWithHandle;

        /// <summary>
        /// Internal function to solve rebootnote problem then swiching baud rate, the CAN area is not reset
        /// so it is now forced to set the correct baudrate in the CAN interface rather. Important to say that it
        /// only effect the LSS mode CAN Bus Setting requests (defined in CiA301)
        /// </summary>
        public ForceSetNewBaudRateToConftoolCANInterfaceDelegate ForceSetNewBaudRateToConftoolCANInterfaceHandle;
    }
}

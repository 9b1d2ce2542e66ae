using System;

namespace CoreWrapper
{
    //! Selects which callback was called
    /*! This enumeration defines all existing alerts in the wrapper.
        If such a callback is called by underlying transactions, internal register
        of the CoreWrapper stores information on what happens.
        Through the GetCoreData callback this information can be obtained and acted upon.
    */
    public enum CALLBACK_INFORMATION
    {
        //! String with Message
        STRING_MESSAGE,
        //! Request to select Hardware Plug-In
        SELECT_BITRATE_HARDWARE,
        //! Reserved, do not use
        RESERVED1,
        //! Request to select position in list
        SELECT_POSITION,
        //! Interactive Configuration request to user
        START_INTERACTIVE_CONFIG,
        //! String with Debug Message, for Debugging and trace purposes only
        STRING_DEBUG_MESSAGE,
        //! CANopen node information available from CoreWrapper
        CANOPEN_NODE_INFO_READY,
        //! Alert A occured, configuration mistmatches
        ALERT_A,
        //! Alert B occured, configuration successfully carried out
        ALERT_B,
        //! Configuration has ended, wrapper object shall be destroyed
        CONFIGURATION_ENDED,
        //! revision mismatch
        WRONG_REV_ACCEPT,
        //! Open nano picture file
        OPEN_PICTURE,
        //! wait for power down
        WAIT_FOR_POWER_DOWN_UP,
        //!start custom GUI
        START_CUSTOM_USER_INTERFACE,
        //!get name of dcf file
        GET_DCF_FILE_NAME,
        //! This is the last callback in this enum, reserved for future use
        RESERVED = 254
    };

    //! Selection of hardware plug ins
    /*! Through this enumeration hardware access plug ins are selectable.
        Only those plug ins are selections available, that are selected in the CANopenConf.cfg file.
    */
    public enum EHWPlugins
    {
        //! RS232, name in cfg file "RS232-D9" - deprecated
        HW_CastorRS232Plugin = 0x0001, 
        //! USB, name in cfg file is "USB-CAN" - deprecated
        HW_CastorUSBPlugin = 0x0002, 
        //! Kvaser USB hardware, name in cfg file is "SER8-KV4"
        HW_KVASERlibPlugin = 0x0004,

        //! CE RS232 Plugin, name in cfg file "RS232-D9"
        HW_CastorRS232CEPlugin = 0x0008,
        //! CE USB Plugin, name in cfg file "USB-CAN"
        HW_CastorUSBCEPlugin = 0x0010,
        //! CE Kvaser Plugin, name in cfg file "SER8-KV4"
        HW_KVASERlibCEPlugin = 0x0011,
        //! User Plugin, any name provided in the cfg file
        HW_USERDEFINED = 0x12,
    }

    /// CANopen Commands List, please use human readable.
    /// \internal
    public enum CANopenConfStatus
    {
        ///No error detected.
        CANopenConf_OK = 0,

        /// Invalid indexes or arguments given by the user
        CANopenConf_ARG_ERROR = -1,
                
        ///Received unexpected SDO command code from node
        CANopenConf_UNEXPECTED_SCS = -2,
                
        ///Received unexpected SDO command code from master
        CANopenConf_UNEXPECTED_CCS = -3,
                
        ///No response from remote node
        CANopenConf_TIMEOUT = -4,
                
        ///At write message could not be sent
        ///At read message could not be verified
        CANopenConf_MSG_NOT_PROCESSED = -5,
                
        ///received toggle bit not alternated
        CANopenConf_TOGGLE = -6,
                
        ///receive buffer is too small to store data
        CANopenConf_BUFFER_TOO_SMALL = -7,
                
        ///object in write process not the same as in request
        CANopenConf_OBJECT_MISSMATCH = -8,
                
        ///application buffer is too small to store data
        CANopenConf_APP_BUF_OUT_OF_RANGE = -9,
                
        ///Node aborted transfer
        CANopenConf_REMOTE_NODE_ABORT = -10,
                
        ///out of memory at malloc
        CANopenConf_OUT_OF_MEM = -11,
                
        /// Error defined by application - return value
        CANopenConf_ERR_DEFINED_BY_APPL = -12,
                
        ///unknown or invalid command specifier in byte 0
        CANopenConf_CMD_SPEC_UNKNOWN_OR_INVALLD = -13,
                
        ///command state can not changed from init to finish without proceed
        CANopenConf_INTERNAL_STATE_ERROR = -14,
                
        /// downloader failed to change driver mapping
        CANopenConf_DRIVER_MAPPING_FAILED = -15,
                
        /// NULL Pointer was passed as an argument
        CANopenConf_NULL_POINTER = -16,

        /// DLL load failed
        CANopenConf_DLL_LOAD_FAILED = -20,
                
        /// CFG file load failed
        CANopenConf_CFG_LOAD_FAILED = -21,
                
        /// DCF or EDS global value load failed
        CANopenConf_DCFEDS_LOAD_FAILED = -22,
                
        /// Files not found or empty
        CANopenConf_FILES_NOT_FOUND = -23,
                
        /// LSS Service negativ response or no response
        CANopenConf_LSS_PROTOCOL_FAILED = -24,
                
        /// Callbacks not registred
        CANopenConf_CALLBACKS_NOT_REGISTRED = -25,

        /// CANopenNode not initialized
        CANopenConf_CANOPENNODE_INACTIVE = -26,

        // CAN layer error codes

        /// Error initializing CAN driver
        CANopenConf_CAN_LAYER_FAILED = -100,
                
        /// CAN lib reported an error
        CANopenConf_ERROR_CAN_LAYER = -101,
                
        /// CAN lib reported a receive buffer overflow
        CANopenConf_ERROR_CAN_LATER_OVRFLOW = -102,

        /// method not implemented
        CANopenConf_NOT_IMPLEMENTED = -254,

        /// General Error when no specific info availabe -	
        CANopenConf_ERROR = -255,
                
        /// More than one node failed or multiple node ids found on bus	
        CANopenConf_MULTI_NODEONBUS = -256
    };

    // bit rate to use - standard ones in CiA 301 6.1
    public enum EBitRate
    {
        /// <summary>
        /// Values are table positions from 0 to 8, not rates in bits per second; order matters, as
        /// these ints go to native code.
        /// </summary>
        Bit1M = 0,
        Bit800k,
        Bit500k,
        Bit250k,
        Bit125k,
        Bit100k,
        Bit50k,
        Bit20k,
        Bit10k,
        /// <summary>
        /// Comes right after the standard rates, so inserting a rate before it would shift its
        /// value.
        /// </summary>
        AutoDetect,			//autoscan mode, like baudrate=0 in CANopenConf.IniC (de)

        /// <summary>
        /// Kept apart from the contiguous positions so it never collides with a real rate.
        /// </summary>
        Undefined = 255
    };

    //! Selection of object dictionary data types
    /// data types assigned object dictionary index according to CiA 301 6.4.2.5 page 43
    /// see comment in cfg file (json complaint)
    public enum EDataType
    {
        /// <summary>
        /// Values are CiA 301 data type indexes, not sequential, so the listing order here has no
        /// meaning.
        /// </summary>
        BBOOLEAN = 0x01,
        /// <summary>
        /// DOMAIN data is written from a file through WriteDomainC, not through WriteODC.
        /// </summary>
        DOMAIN = 0x0f,
        INTEGER16 = 0x03,
        /// <summary>
        /// The extended-width integer types use codes above 0x0f, not next to the standard widths.
        /// </summary>
        INTEGER24 = 0x10,
        INTEGER32 = 0x04,
        INTEGER40 = 0x12,
        INTEGER48 = 0x13,
        INTEGER56 = 0x14,
        INTEGER64 = 0x15,
        /// <summary>
        /// Code 0x02 belongs here although listed late; sorting by name must not change the values.
        /// </summary>
        INTEGER8 = 0x02,
        OCTET_STRING = 0x0a,
        REAL32 = 0x08,
        REAL64 = 0x11,
        TIME_DIFFERENCE = 0x0d,
        TIME_OD_DAY = 0x0c,
        /// <summary>
        /// Strings of this type may need a wider buffer than the single-byte buffers used in the
        /// imports.
        /// </summary>
        UNICODE_STRING = 0x0b,
        UNSIGNED16 = 0x06,
        UNSIGNED24 = 0x16,
        UNSIGNED32 = 0x07,
        UNSIGNED40 = 0x18,
        UNSIGNED48 = 0x19,
        UNSIGNED56 = 0x1a,
        UNSIGNED64 = 0x1b,
        /// <summary>
        /// UNSIGNED8 is 0x05; code 0x0e is not covered by any member, so an unknown code must be
        /// handled by callers.
        /// </summary>
        UNSIGNED8 = 0x05,
        VISIBLE_STRING = 0x09
    }
}

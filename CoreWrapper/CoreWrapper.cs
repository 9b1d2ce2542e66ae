using System;
using System.Runtime.InteropServices;


namespace CoreWrapper
{
    //! Wrapper Class Core Wrapper.
    public sealed class CoreWrapper
    {

	    /// <summary>
	    /// The native side writes into a fixed 256-element buffer; the StringSize passed should not
	    /// exceed the array length or the marshaller copies past it. SizeParamIndex names StringSize:
	    /// without it Mono takes Funktion, parameter 0, for the size and throws "Not implemented".
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetCoreData(out CALLBACK_INFORMATION Funktion, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=256, SizeParamIndex=2), Out()] char[] StringData, int StringSize);

	    /// <summary>
	    /// Same buffer rule as GetCoreData, but the size is unsigned here, so a negative size
	    /// cannot be passed.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetMessageInfo(out CALLBACK_INFORMATION Funktion, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=256, SizeParamIndex=2), Out()] char[] StringData, uint StringSize);

	    /// <summary>
	    /// FileName has no length argument, so the marshalled buffer size comes from the array
	    /// itself; it receives the proposed DCF file name.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus StartAutoConfC(bool FirstAlert, bool SecondAlert, bool ForceInteractive, bool ForceCustomGUI,[MarshalAs(UnmanagedType.Bool)]bool CopyToDCF,[MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1), Out()] char[] FileName);

        /// <summary>
        /// Takes the '\0'-terminated name of the cfg file to verify the node against.
        /// </summary>
        [DllImport("CANopenConf.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern CANopenConfStatus StartAutoVerifyC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1), In()] char[] cfgFileName);

	    /// <summary>
	    /// Every output buffer is followed by its own length argument; SizeParamIndex values count
	    /// from zero, so buffer N's size sits at index 2N+2. Reordering parameters means updating
	    /// every index.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetPosInfoC(int iPosIndex, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=2), Out()] char[] PosString, int PosStringSize,[MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=4), Out()]  char[] PosRootNameString, int PosRootNameSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=6), Out()] char[] PosBranchNameString, int PosBranchNameSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=8), Out()] char[] PosDescription, int PosDescriptionSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=10), Out()] char[] PictureFileName, int PictureFileNameSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=12), Out()] char[] DeviceType, int DeviceTypeSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=14), Out()] char[] VendorID, int VendorIDSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=16), Out()] char[] ProductCode, int ProductCodeSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=18), Out()] char[] Revision, int RevisionSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=20), Out()] char[] Serial, int SerialSize);

	    /// <summary>
	    /// Returns the number of positions; valid indexes for GetPosInfoC and SelectPositionC run
	    /// from zero to this count minus one.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetPosListCountC(out int PosListCount);

	    /// <summary>
	    /// Pairs with GetODAtC, which walks entries by array index from zero to this count minus
	    /// one.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern CANopenConfStatus GetODCountC(out int ODCount);

	    /// <summary>
	    /// The index is passed as short, so object indexes above 0x7FFF wrap to negative values
	    /// when cast.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetSubODCountC(short Index, out int SUBCount);

	    /// <summary>
	    /// DataType arrives between the Default and Access buffers, which is why Access takes
	    /// SizeParamIndex 9 and not 8.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern CANopenConfStatus GetODC(int ODindex,
    						[MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=2), Out()] char[] LowLimit, int LLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=4), Out()] char[] HighLimit, int HLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=6), Out()] char[] Default, int DefSize, out short DataType,
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=9), Out()] char[] Access, int AccSize);

	
	  
	    /// <summary>
	    /// The subindex is passed as a char, so only values that fit the marshalled character width
	    /// reach the native side intact.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetSubODC(int ODindex, char subIndex,
    						[MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=3), Out()] char[] LowLimit, int LLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=5), Out()] char[] HighLimit, int HLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=7), Out()] char[] Default, int DefSize, out short DataType,
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=10), Out()] char[] Access, int AccSize);

	    /// <summary>
	    /// The extra ODindex and out subIndex shift every buffer two places to the right compared
	    /// with GetODC; each SizeParamIndex points at the size that follows its buffer.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetSubODAtC(int ArrayIndex, int ODindex, out int subIndex,
    						[MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=4), Out()] char[] LowLimit, int LLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=6), Out()] char[] HighLimit, int HLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=8), Out()] char[] Default, int DefSize, out short DataType,
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=11), Out()] char[] Access, int AccSize);


	    /// <summary>
	    /// The value buffer is marshalled with a fixed size of 512, so arrays shorter than that
	    /// must not be passed without checking.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern CANopenConfStatus WriteODC(int index, int subindex, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=512), In()] char[] value, out int CANopenErrorCode, [MarshalAs(UnmanagedType.Bool)]bool offline);

	    /// <summary>
	    /// The length is passed explicitly because this buffer has no SizeConst or SizeParamIndex.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus WriteDomainC(int index, int subIndex, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1), In()] char[] FileName, int fileNameLength, out int CANopenErrorCode, [MarshalAs(UnmanagedType.Bool)]bool offline);
	  	
	    /// <summary>
	    /// Returns a plain int rather than a status, so the result cannot be compared against
	    /// CANopenConfStatus values without a cast.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern int StrMessageC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=256), Out()] char[] Message, int length);

	    /// <summary>
	    /// The log buffers are 8192 elements, far larger than the 256 used for short messages; the
	    /// length argument should match.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern int LogMessage([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=8192), Out()] char[] Message, int length);

	    /// <summary>
	    /// Same buffer contract as LogMessage, for debug-level text.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern int LogDebugMessage([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=8192), Out()] char[] Message, int length);

	    /// <summary>
	    /// Translates a status from any call in this class; the buffer is fixed at 256 elements.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern CANopenConfStatus GetErrorCodeInClearTextC(CANopenConfStatus status, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=256), Out()] char[] sb, uint size);

	    /// <summary>
	    /// Has no return status, so an initialization failure only shows up on later calls.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern void InitializeC();

	    /// <summary>
	    /// Reads identity fields from the description file; GetNodeInfoLiveC takes the same buffers
	    /// but reads from the device.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetNodeInfoEDSC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=1), Out()] char[] DeviceType, int DVSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=3), Out()] char[] VendorId, int VISize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=5), Out()] char[] ProductCode, int PCSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=7), Out()] char[] Revision, int RSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=9), Out()] char[] SerialNumber, int SNSize);

	    /// <summary>
	    /// Buffer layout matches GetNodeInfoEDSC so both can fill the same arrays for comparison.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetNodeInfoLiveC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=1), Out()] char[] DeviceType, int DVSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=3), Out()] char[] VendorId, int VISize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=5), Out()] char[] ProductCode, int PCSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=7), Out()] char[] Revision, int RSize, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=9), Out()] char[] SerialNumber, int SNSize);

	    /// <summary>
	    /// Acknowledges an ALERT_A or ALERT_B callback so the native side can continue.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
        public static extern CANopenConfStatus AlertAccepted();

        //! Sets the hardware bit rate, used for redundant access
        /*! Global function of the PlugIn Manager, this function can be used to set an active
            hardware bitrate before calling the detection using COpenScanBus.
            \param bitrate bitrate to be used for hardware access
            \return Status indication.
            \retval CANopenConf_OK No error detected.
            \retval CANopenConf_DLL_LOAD_FAILED No plugin loaded.
        */
        [DllImport("CANopenConf.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern CANopenConfStatus SetBitrateHardware(EBitRate bitrate);

	    /// <summary>
	    /// Returns an int, not an EBitRate, so a cast is needed to compare with SetBitrateHardware
	    /// input.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetActiveBitrateC(out int ActiveBitrate);

	    /// <summary>
	    /// Reports the node currently addressed, the one changed by SetActiveNodeIdC.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetActiveNodeIdC(out int ActiveNodeId);

	    /// <summary>
	    /// The array must hold 127 entries, one per valid node ID; NodeIdSize is ref, so it sends
	    /// the capacity and returns the count found.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetListOfActiveNodeIdsC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.I4, SizeConst=127)] int[] ActiveListOfNodeId, ref int NodeIdSize);

	    /// <summary>
	    /// Node IDs range from 1 to 127 on this bus, matching the 127-entry list above.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus SetActiveNodeIdC(int ActiveNodeId);

	    /// <summary>
	    /// Takes a short although GetPosListCountC reports an int count; counts above 32767 cannot
	    /// be selected.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus SelectPositionC(short PosIndex);
	  	
	    /// <summary>
	    /// Stops the background worker; AbortStopAndCleanC also cleans up afterwards.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus AbortWorkingThread();

        /// <summary>
        /// Use this rather than AbortWorkingThread when the session must be torn down entirely.
        /// </summary>
        [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus AbortStopAndCleanC();

        /// <summary>
        /// Ends the flow begun by the START_INTERACTIVE_CONFIG callback.
        /// </summary>
        [DllImport("CANopenConf.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern CANopenConfStatus EndInteractiveConf();

	    /// <summary>
	    /// Ends the flow begun by START_CUSTOM_USER_INTERFACE.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus EndCustomGUIConf();

	    /// <summary>
	    /// Returns the object index and its subindex count for the entry at ArrayIndex, so callers
	    /// can then iterate with GetSubODAtC.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetODAtC(int ArrayIndex, out int ODIndex, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=3), Out()] char[] LowLimit, int LLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=5), Out()] char[] HighLimit, int HLSize, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=7), Out()] char[] Default, int DefSize, out short DataType, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=10), Out()] char[] Access, int AccSize, out int SubIndexCount);

	    /// <summary>
	    /// ValueSize sits after CANopenErrorCode, hence SizeParamIndex 4; the offline flag chooses
	    /// stored data over bus access.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus ReadODC(int ODIndex, int SubIndex, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=4), Out()] char[] value, out int CANopenErrorCode, int ValueSize, [MarshalAs(UnmanagedType.Bool)]bool offline);

	    /// <summary>
	    /// The name buffer length follows at index 3.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetODNameC(int ODindex, int ODSubindex,
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=3), Out()] char[] Name, int NameLength);

	    /// <summary>
	    /// A nonzero canOpenError carries a device-side code; translate it with
	    /// GetCANopenErrorCodeInClearTextC, not GetErrorCodeInClearTextC.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus SaveAllParamC(out int canOpenError);

	    /// <summary>
	    /// Same error reporting as SaveAllParamC.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus ResetNodeC(out int canOpenError);

	    /// <summary>
	    /// Answers the WRONG_REV_ACCEPT callback; passing false declines to continue.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus AcceptContinueWithWrongRevC([MarshalAs(UnmanagedType.Bool)]bool accept);

	    /// <summary>
	    /// Translates SDO abort codes, which are unsigned 32-bit values and thus need UInt32 here.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetSDOAbortCodeInCleartextC(UInt32 SDOAbortCode,
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=2), Out()] char[] Text, UInt32 TextSize);


        //! Execute Layer setting service - LSS to configure node ID
        /*! LSS is the CANopen service to configure a node ID.
             The proper node ID is searched automatically using the scan bus mechanics. To use this 
            function a bit rate must be choosen with SetBitrateHardware.
            \param NodeID the new node id to be used from this time onwards.
            \return Status indication.
            \retval CANopenConf_OK No error detected.
            \retval CANopenConf_ARG_ERROR NodeID not between 1 and 127.
        */
        [DllImport("CANopenConf.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern CANopenConfStatus LSSConfigurateNodeIDC(Byte NodeID);

        /// <summary>
        /// TableSelect picks the bit rate table; bitIndex takes the EBitRate position, so
        /// AutoDetect and Undefined are not bit rates.
        /// </summary>
        [DllImport("CANopenConf.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern CANopenConfStatus LSSConfigurateBitrateC(byte TableSelect, EBitRate bitIndex);

        //! Get node information from CFG files
        /*! Node information are taken for a AlertAB structure like derived from the cfg file.
         *  (Mainly a work in progress function for lazy integration without a single bus line.)
            \param CFGFileName name of the CFG file.
            \param PictureFileName location of the picture file to show.
            \param PictureFileNameSize length of pic Filename buffer.
            \param DeviceType manufacturer specific device name.
            \param DeviceTypeSize length of device type buffer.
            \param VendorID vendor ID number.
            \param VendorIDSize length of vendor ID buffer.
            \param ProductCode manufacturer specific product code.
            \param ProductCodeSize length of product code buffer.
            \param Revision NANO firmware revision or "6.00" if unknown.
            \param RevisionSize length of revision buffer.
            \param Serial NANO serial number or '0' if unknown.
            \param SerialSize length of serial buffer.
            \return Status indication
            \retval CANopenConf_OK OK.
            \retval CANopenConf_ERROR Error accessing Wrapper, or wrapper internal error, restart wrapper.

        */
        [DllImport("CANopenConf.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern CANopenConfStatus GetCFGNodeInfoC(
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1), In()] char[] CFGFileName,
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=2), Out()] char[] PictureFileName, int PictureFileNameSize,	  
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=4), Out()] char[] DeviceType, int DeviceTypeSize,	
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=6), Out()] char[] VendorID, int VendorIDSize,	 
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=8), Out()] char[] ProductCode, int ProductCodeSize, 
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=10), Out()] char[] Revision, int RevisionSize,		
                            [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=12), Out()] char[] Serial, int SerialSize);

	    /// <summary>
	    /// Converts a numeric vendor ID into readable text in the given buffer.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetVendorIdDescC(int VendorId, 
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=2), Out()] char[] VendorDesc, int VendorDescSize);

	    /// <summary>
	    /// The buffer is fixed at 128 elements, smaller than most others here.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetDeviceProfileDescC(int DeviceProfileNr, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=128), Out()] char[] DeviceProfileDesc, int DeviceProfileSize);

	    /// <summary>
	    /// Keyword indexes for GetKeywordC run from zero to Count minus one.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetKeywordCountC(out UInt32 Count);

	    /// <summary>
	    /// Both lengths come after both buffers, so the size indexes are 3 and 4 instead of
	    /// alternating with the buffers.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetKeywordC(int iterator, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=3), Out()] char[] ASCIIcode, [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=4), Out()] char[] KeyDesc, int ASCIIcodeLength, int KeyDescLength);

	    /// <summary>
	    /// Confirms the WAIT_FOR_POWER_DOWN_UP callback after the device has been power cycled.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus UserPowerDownUpReadyC();

	    /// <summary>
	    /// Takes the device-side error codes from the out parameters above, not a
	    /// CANopenConfStatus.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetCANopenErrorCodeInClearTextC(int status,
						    [MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=2), Out()] char[] ErrorString, UInt32 size);

	    /// <summary>
	    /// Answers GET_DCF_FILE_NAME; bCancel aborts instead of supplying the name.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus SetDcfFileNameC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=512), In()] char[] FileName, bool bCancel);

	    /// <summary>
	    /// Loads the whole dictionary into memory so offline reads can answer without bus traffic.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus ReadAllDictionaryObjectsToMemoryC();

	    /// <summary>
	    /// Writes the in-memory dictionary to the DCF file named by the '\0'-terminated dcfFileName.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus WriteAllDictionaryObjectsToDCFFileC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=512), In()] char[] dcfFileName);

	    /// <summary>
	    /// Reads a DCF file into the in-memory dictionary; the file name as in
	    /// WriteAllDictionaryObjectsToDCFFileC.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus OpenDCFFileC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeConst=512), In()] char[] dcfFileName);

	    /// <summary>
	    /// Only tells the tool which new ID to talk to; RescanNewNodeIdC then finds the node there.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus SetConfToolNewIdToCommC(int NewNodeId);

	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus RescanNewNodeIdC();

	    /// <summary>
	    /// Takes a plain int, not EBitRate, unlike SetBitrateHardware.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus ForceSetNewBaudRateC(int NewBaudRate);

	    /// <summary>
	    /// Answers OPEN_PICTURE: FileName receives the picture file name, FileNameSize is its length.
	    /// </summary>
	    [DllImport("CANopenConf.dll", CharSet=CharSet.Auto, SetLastError=true)]
	    public static extern CANopenConfStatus GetImageFileNameC([MarshalAs(UnmanagedType.LPArray, ArraySubType=UnmanagedType.U1, SizeParamIndex=1), Out()] char[] FileName, UInt32 FileNameSize);
   }
}

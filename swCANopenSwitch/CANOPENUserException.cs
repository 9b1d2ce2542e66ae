/*
 * Defines an ApplicationException subtype with four constructors: no arguments, message, message
 * with inner exception, and serialization.
 */
using System;

namespace swCANopenSwitch
{
    class CANOPENUserException : ApplicationException
    {
        public CANOPENUserException() { }

        public CANOPENUserException(string message) : base(message) { }
	    public CANOPENUserException(string message, Exception innerException) : base(message, innerException) { }
    	/// <summary>
    	/// Called during deserialization to rebuild the exception from stored data; the base class
    	/// restores its message and inner exception.
    	/// </summary>
    	protected CANOPENUserException(     System.Runtime.Serialization.SerializationInfo info,     System.Runtime.Serialization.StreamingContext context)  : base(info, context) { }

    }
}

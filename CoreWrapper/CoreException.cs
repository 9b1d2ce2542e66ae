using System;

namespace CoreWrapper
{
    /// <summary>
    /// Handling Exceptions.
    /// since Exceptions in the wrapper shall be routed to the Core.cs, it is needed to defined custom defined exceptions.
    /// </summary>
    public class CoreException : System.Exception
    {
        /// <summary>
        /// string containing verbose description of the exception
        /// </summary>
        private string m_str;
        /// <summary>
        /// Returns the same text passed to the base constructor, so it matches Message unless
        /// Message is overridden.
        /// </summary>
        public string ErrorText
        {
            get { return this.m_str; }
        }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="str">description of the exception</param>
        public CoreException(string str) : base(str)
        {
            // Kept separately so ErrorText does not depend on how the base class formats Message.
            this.m_str = str;
        }
    }
}

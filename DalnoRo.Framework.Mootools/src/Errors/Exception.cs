/*
 * Defines an internal serializable exception type whose constructors only pass the message, inner
 * exception or serialized state on to System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace DalnoRo.Framework.Mootools.Errors
{
    [Serializable]
    internal class Exception : System.Exception
    {
        /// <summary>
        /// Used when a serialized instance is read back; the base class restores the saved state.
        /// </summary>
        protected Exception(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public Exception(string message, System.Exception innerException)
            : base(message, innerException)
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}

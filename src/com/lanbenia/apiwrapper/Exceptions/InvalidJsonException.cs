/*
 * Exception for invalid JSON with the four usual constructors. Each passes straight to Exception,
 * including the protected one used when an instance is deserialized.
 */
using System;
namespace com.lanbenia.apiwrapper.Exceptions
{
    public class InvalidJsonException : Exception
    {
        public InvalidJsonException()
          : base() { }

        public InvalidJsonException(String message)
          : base(message) { }

        public InvalidJsonException(String message, Exception innerException)
          : base(message, innerException) { }

        protected InvalidJsonException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context)
          : base(info, context) { }
    }

}

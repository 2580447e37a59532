// Stand-in for the host's framework (MileLio.Commons.Exceptions): only what ConciliacionesTC calls.
using System;

namespace MileLio.Commons.Exceptions
{
    public enum ExceptionType
    {
        FailedOperation,
        BusinessError,
        BlockNotify
    }

    public class BusinessException : Exception
    {
        public ExceptionType ExceptionType { get; private set; }

        public BusinessException(string message, ExceptionType exceptionType)
            : this(message, null, exceptionType)
        {
        }

        public BusinessException(string message, Exception innerException)
            : this(message, innerException, ExceptionType.BusinessError)
        {
        }

        public BusinessException(string message, Exception innerException, ExceptionType exceptionType)
            : base(message, innerException)
        {
            ExceptionType = exceptionType;
        }
    }
}

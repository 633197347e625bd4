/*
 * Carries the outcome of an operation. IsSuccess tells whether the operation ended normally, and
 * Exception holds the error on failure.
 */
using System;

namespace Shared.Core.Common
{
    public class VoidOrException
    {
        public VoidOrException()
        {
            this.IsSuccess = true;
        }

        public VoidOrException(Exception ex)
        {
            this.IsSuccess = false;
            this.Exception = ex;
        }

        public bool IsSuccess { get; }
        public Exception Exception { get; }
    }

    public class ResultOrException<T>
    {
        public ResultOrException(T result)
        {
            this.IsSuccess = true;
            this.Result = result;
        }

        /// <summary>
        /// On this path Result stays default(T). IsSuccess, rather than a null check on Exception,
        /// tells the two cases apart, because ex is stored as given.
        /// </summary>
        public ResultOrException(Exception ex)
        {
            this.IsSuccess = false;
            this.Exception = ex;
        }

        public bool IsSuccess { get; }
        public T Result { get; }
        public Exception Exception { get; }
    }
}

/*
 * Tracks an operation that ends once, either in success with data or in failure with an error code
 * and message, and can be yielded in a coroutine because keepWaiting stays true until then.
 * FillData and SetError take effect only when nothing has finished yet, so the first outcome wins.
 * Progress reports 1 when done, otherwise the supplied progress function, otherwise 0.
 */
using System;
using UnityEngine;

namespace Game.Utils
{
    public class AsyncResult<T> : CustomYieldInstruction
    {
        protected bool done;

        protected Func<float> getProgress;

        public AsyncResult() { done = false; }
        public AsyncResult(Func<float> getProgress) : this() { this.getProgress = getProgress; }
        /// <summary>
        /// The constructors that take data or an error produce a result that is already finished.
        /// </summary>
        public AsyncResult(T data) { FillData(data); }
        public AsyncResult(string errorCode, string errorMessage) { SetError(errorCode, errorMessage); }

        public virtual bool Success { get; protected set; }

        public string ErrorCode { get; protected set; }

        public string ErrorMessage { get; protected set; }

        public T Data { get; protected set; }

        public void SetGetProgress(Func<float> getProgress) { this.getProgress = getProgress; }

        public float Progress
        {
            get
            {
                if (done) return 1;
                if (getProgress != null) return getProgress();
                return 0;
            }
        }

        public override bool keepWaiting { get { return !IsDone; } }

        public virtual bool IsDone { get { return done; } }

        /// <summary>
        /// Success is false while the operation is pending, so Failed also requires IsDone in order
        /// to stay false until an error is actually set.
        /// </summary>
        public bool Failed { get { return IsDone && !Success; } }

        public void FillData(T data)
        {
            if (!done)
            {
                done = true;
                Success = true;
                Data = data;
                ErrorCode = null;
                ErrorMessage = null;
            }
        }

        public void SetError(string errorCode, string errorMessage)
        {
            if (!done)
            {
                done = true;
                Success = false;
                Data = default(T);
                ErrorCode = errorCode;
                ErrorMessage = errorMessage;
            }
        }
    }
}

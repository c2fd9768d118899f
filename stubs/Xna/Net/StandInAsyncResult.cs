// Stand-in for XNA 3.1: not part of the XNA API. The IAsyncResult of the Begin/End pairs of the
// Guide and of NetworkSession: Complete stores the result (or the exception End rethrows), marks
// it completed and calls the callback.
using System;
using System.Threading;

namespace Microsoft.Xna.Framework.StandIn
{
    internal sealed class StandInAsyncResult : IAsyncResult
    {
        readonly AsyncCallback m_callback;
        readonly object m_state;
        readonly ManualResetEvent m_wait_handle = new ManualResetEvent(false);
        volatile bool m_is_completed;
        object m_result;
        Exception m_exception;

        public StandInAsyncResult(AsyncCallback callback, object state)
        {
            m_callback = callback;
            m_state = state;
        }

        public object AsyncState
        {
            get { return m_state; }
        }

        public WaitHandle AsyncWaitHandle
        {
            get { return m_wait_handle; }
        }

        public bool CompletedSynchronously { get; private set; }

        public bool IsCompleted
        {
            get { return m_is_completed; }
        }

        public void Complete(object result, Exception exception, bool synchronously)
        {
            m_result = result;
            m_exception = exception;
            CompletedSynchronously = synchronously;
            m_is_completed = true;
            m_wait_handle.Set();
            if (m_callback != null)
            {
                m_callback(this);
            }
        }

        /// <summary>Waits for completion, then returns the result or rethrows the failure.</summary>
        public static T End<T>(IAsyncResult result)
        {
            StandInAsyncResult l_result = (StandInAsyncResult)result;
            l_result.m_wait_handle.WaitOne();
            if (l_result.m_exception != null)
            {
                throw l_result.m_exception;
            }
            return (T)l_result.m_result;
        }
    }
}

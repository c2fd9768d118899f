/*
 * Carries the IAsyncResult of a finished asynchronous network operation to event handlers, and it
 * can be replaced after construction.
 */
using System;

namespace Evolution.EvNetwork
{
    class EvOperationCompletedEventArgs : EventArgs
    {
        private IAsyncResult m_async_result;

        public EvOperationCompletedEventArgs(IAsyncResult a_result)
	    {
		    m_async_result = a_result;
	    }

        public IAsyncResult AsyncResult
        {
            get { return m_async_result; }
            set { m_async_result = value; }
        }
    }
}

using System;
using System.Runtime.Remoting.Lifetime;
using System.Threading;

namespace ASM970.Lib.RemoteTransObject
{
    /// <summary>
    /// Signature of every subscriber; each receives the whole EventObj, so the event carries every
    /// kind of notification.
    /// </summary>
    public delegate void CallEventHandler(EventObj eventMsg);

    /// <summary>
    /// Relay object shared over .NET Remoting; callers push an EventObj in and every subscriber
    /// gets it on a thread-pool thread.
    /// </summary>
    public class CommonRemote : MarshalByRefObject
    {
        private CallEventHandler tranceMsgDelegate;
        private string cultureInfoName;

        public event CallEventHandler SendReceiveMessage
        {
            // Lock-free add: retries Delegate.Combine until no other thread has swapped the list
            // in between, so concurrent subscriptions are never lost.
            add
            {
                CallEventHandler current = tranceMsgDelegate;
                CallEventHandler previous;
                do
                {
                    previous = current;
                    CallEventHandler combined = (CallEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref tranceMsgDelegate, combined, previous);
                } while (current != previous);
            }
            // Same compare-and-swap retry as add; removing a handler that is not subscribed leaves
            // the list unchanged.
            remove
            {
                CallEventHandler current = tranceMsgDelegate;
                CallEventHandler previous;
                do
                {
                    previous = current;
                    CallEventHandler removed = (CallEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref tranceMsgDelegate, removed, previous);
                } while (current != previous);
            }
        }
        
        public CommonRemote()
        {
            this.InitializeLifetimeService();
            this.cultureInfoName = Thread.CurrentThread.CurrentUICulture.ToString();
        }

        /// <summary>
        /// An initial lease time of zero means the lease never expires, so the remoted instance is
        /// not collected while clients still hold it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            ILease lease = (ILease)base.InitializeLifetimeService();

            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.InitialLeaseTime = TimeSpan.Zero;
            }
            return lease;
        }

        /// <summary>
        /// Does nothing when there are no subscribers. BeginInvoke on a delegate is only valid with
        /// a single target, so each subscriber is begun on its own.
        /// </summary>
        public void DataTrance(EventObj eventMsg)
        {
            CallEventHandler subscribers = tranceMsgDelegate;
            if (subscribers != null)
            {
                AsyncCallback asyncCB = new AsyncCallback(callback);
                foreach (CallEventHandler handler in subscribers.GetInvocationList())
                    handler.BeginInvoke(eventMsg, asyncCB, handler);
            }
        }

        /// <summary>
        /// EndInvoke completes the asynchronous call; an exception the subscriber raised, or a
        /// subscriber that can no longer be reached, is dropped here so that it neither ends the
        /// process nor stops the other subscribers.
        /// </summary>
        internal static void callback(IAsyncResult ar)
        {
            CallEventHandler d = (CallEventHandler)ar.AsyncState;
            try { if (d != null) d.EndInvoke(ar); }
            catch (Exception) { }
        }
    }
}

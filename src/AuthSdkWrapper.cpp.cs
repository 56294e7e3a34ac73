/*
 * Routes events from a native authentication SDK to managed code. A native caller invokes methods
 * on `DelegateWrapper`, which finds its `MclAuthWrapper` owner through a GC handle. It then passes
 * the event to the owner's internal `Call*` method, which calls the abstract handler that a
 * subclass implements. The `Call*` methods convert native byte strings to managed strings, so
 * handlers see only managed values.
 */
using System;
using System.Runtime.InteropServices;

namespace AuthSdkWrapper
{
    public abstract class MclAuthWrapper : IDisposable
    {
        unsafe AuthSdk.IMclAuth* m_sdk;
        unsafe DelegateWrapper* m_delegate;

        /// <summary>
        /// Subclasses implement these handlers to react to SDK events; log and response text has
        /// already been converted to `string` when they run.
        /// </summary>
        protected abstract void OnLoginFinish(int code);
        protected abstract void OnLoseConnection(int info, int code);
        protected abstract void OnLogoutFinish(int code);
        protected abstract void OnMakeAuthenticationFinish(ulong gameId, int code);
        protected abstract void OnLog(string log, int level);
        protected abstract void OnRecv(int proto, string response);
        protected abstract void OnReConnect();

        private void vt() { }

        internal void CallOnLoginFinish(int code)
        {
            OnLoginFinish(code);
        }
        internal void CallOnLoseConnection(int info, int code)
        {
            this.OnLoseConnection(info, code);
        }
        internal void CallOnLogoutFinish(int code)
        {
            this.OnLogoutFinish(code);
        }
        internal void CallOnMakeAuthenticationFinish(ulong gameId, int code)
        {
            this.OnMakeAuthenticationFinish(gameId, code);
        }
        /// <summary>
        /// `new string(sbyte*)` reads bytes up to the first zero byte, so the buffer must be
        /// null-terminated and valid for this call; the new string stays usable after the native
        /// buffer changes.
        /// </summary>
        internal unsafe void CallOnLog(sbyte* pBuffer, int level)
        {
            this.OnLog(new string(pBuffer), level);
        }
        internal unsafe void CallOnRecv(int proto, sbyte* response)
        {
            this.OnRecv(proto, new string(response));
        }
        internal void CallOnReConnect()
        {
            this.OnReConnect();
        }


        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            if (disposing == false)
            {
                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Runs the virtual overload with `true` so an override can release its resources, then
        /// suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
    /// <summary>
    /// The delegate that the native SDK calls back; it hands each event to its owner.
    /// </summary>
    public unsafe struct DelegateWrapper
    {
        GCHandle m_owner;
        public DelegateWrapper(MclAuthWrapper owner)
        {
            // A normal `GCHandle` keeps the owner reachable even though this struct is reached
            // through a raw pointer, which the garbage collector does not trace.
            m_owner = GCHandle.Alloc(owner);
        }
        MclAuthWrapper Owner
        {
            // Each forwarding method below looks up the owner through the handle at call time,
            // rather than holding a managed reference.
            get { return (MclAuthWrapper)m_owner.Target; }
        }
        public void OnLoginFinish(int code)
        {
            this.Owner.CallOnLoginFinish(code);
        }
        public void OnLoseConnection(int info, int code)
        {
            this.Owner.CallOnLoseConnection(info, code);
        }
        public void OnLogoutFinish(int code)
        {
            this.Owner.CallOnLogoutFinish(code);
        }
        public void OnMakeAuthenticationFinish(ulong gameId, int code)
        {
            this.Owner.CallOnMakeAuthenticationFinish(gameId, code);
        }
        public void OnLog(sbyte* log, int level)
        {
            this.Owner.CallOnLog(log, level);
        }
        public void OnRecv(int proto, sbyte* response)
        {
            this.Owner.CallOnRecv(proto, response);
        }
        public void OnReConnect()
        {
            this.Owner.CallOnReConnect();
        }
    }

}

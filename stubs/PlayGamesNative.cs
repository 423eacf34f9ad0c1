// Stand-in for the Google Play Games native (C wrapper) layer: managed only, no native library here.
using System;
using System.Runtime.InteropServices;

namespace GooglePlayGames.Native.Cwrapper
{
    public static class CommonErrorStatus
    {
        public enum ResponseStatus
        {
            VALID = 1, VALID_BUT_STALE = 2, ERROR_LICENSE_CHECK_FAILED = -1, ERROR_INTERNAL = -2,
            ERROR_NOT_AUTHORIZED = -3, ERROR_VERSION_UPDATE_REQUIRED = -4, ERROR_TIMEOUT = -5
        }
    }

    // No native video service: every capture-capabilities response reads as not authorized, with no data.
    public static class VideoManager
    {
        public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose(HandleRef self) { }
        public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus(HandleRef self) { return CommonErrorStatus.ResponseStatus.ERROR_NOT_AUTHORIZED; }
        public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities(HandleRef self) { return IntPtr.Zero; }
    }
}

namespace GooglePlayGames.Native.PInvoke
{
    public abstract class BaseReferenceHolder : IDisposable
    {
        private HandleRef _self;
        private bool _disposed;

        public BaseReferenceHolder(IntPtr pointer) { _self = new HandleRef(this, pointer); }

        protected abstract void CallDispose(HandleRef selfPointer);

        protected HandleRef SelfPtr()
        {
            if (_disposed) throw new InvalidOperationException("Attempted to use object after it was cleaned up");
            return _self;
        }

        public void Dispose()
        {
            if (_disposed) return;
            if (_self.Handle != IntPtr.Zero) CallDispose(_self);
            _disposed = true;
            _self = new HandleRef(this, IntPtr.Zero);
            GC.SuppressFinalize(this);
        }
    }

    public class NativeVideoCapabilities : BaseReferenceHolder
    {
        public NativeVideoCapabilities(IntPtr pointer) : base(pointer) { }
        /// <summary>
        /// Releases nothing in this stub, while the real wrapper frees the native capabilities
        /// object.
        /// </summary>
        protected override void CallDispose(HandleRef selfPointer) { }
        public static NativeVideoCapabilities FromPointer(IntPtr pointer) { return pointer == IntPtr.Zero ? null : new NativeVideoCapabilities(pointer); }
    }
}

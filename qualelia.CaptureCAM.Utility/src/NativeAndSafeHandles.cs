/*
 * Wraps native handles in SafeHandle subclasses so that the runtime releases them through calls
 * declared in NativeMethods. A loaded module is freed with FreeLibrary, an activation context with
 * ReleaseActCtx, a device context with DeleteDC and a GDI object with DeleteObject. The base class
 * tracks ownership and calls ReleaseHandle once, when the handle is disposed or finalized and only
 * if it is valid.
 */
using System;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;

#pragma warning disable 1591

namespace qualelia.CaptureCAM.Utility
{
    
    /// <summary>
    /// Only zero counts as invalid here, while the other three classes also reject -1.
    /// </summary>
    internal class SafeModuleHandle : SafeHandle
    {
        public SafeModuleHandle()
            : base(IntPtr.Zero, true)
        {
        }

        public override bool IsInvalid
        {
            get { return handle == IntPtr.Zero; }
        }

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        protected override bool ReleaseHandle()
        {
            // The FreeLibrary result goes straight back to the runtime as the release outcome.
            return NativeMethods.FreeLibrary(handle);
        }
    }

    
    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
    internal class ActivationContextSafeHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        public ActivationContextSafeHandle()
            : base(true)
        {
        }

        [ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
        protected override bool ReleaseHandle()
        {
            NativeMethods.ReleaseActCtx(this.handle);
            // Success is reported whatever ReleaseActCtx did, so the runtime never sees a failed
            // release for this handle.
            return true;
        }
    }

    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
    internal class SafeDeviceHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        internal SafeDeviceHandle()
            : base(true)
        {
        }

        /// <summary>
        /// Adopts a handle created elsewhere; passing ownsHandle false means DeleteDC is never
        /// called and the creator keeps responsibility for it.
        /// </summary>
        internal SafeDeviceHandle(IntPtr existingHandle, bool ownsHandle)
            : base(ownsHandle)
        {
            SetHandle(existingHandle);
        }

        override protected bool ReleaseHandle()
        {
            return NativeMethods.DeleteDC(handle);
        }
    }

    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, UnmanagedCode = true)]
    internal class SafeGDIHandle : Microsoft.Win32.SafeHandles.SafeHandleZeroOrMinusOneIsInvalid
    {
        internal SafeGDIHandle()
            : base(true)
        {
        }

        /// <summary>
        /// Same adoption rule as the device handle: DeleteObject runs only when ownsHandle is true.
        /// </summary>
        internal SafeGDIHandle(IntPtr existingHandle, bool ownsHandle)
            : base(ownsHandle)
        {
            SetHandle(existingHandle);
        }

        override protected bool ReleaseHandle()
        {
            return NativeMethods.DeleteObject(this.handle);
        }
    }
}

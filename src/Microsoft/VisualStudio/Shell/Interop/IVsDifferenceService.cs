/*
 * Embedded interop declaration of the Visual Studio difference service, which opens a comparison
 * window for two files and returns its window frame, together with the option flags it accepts.
 * The interface is IUnknown-based, so its only method is bound by vtable slot rather than by name.
 * The option values are single bits that callers OR together into grfDiffOptions.
 */
namespace Microsoft.VisualStudio.Shell.Interop {
    using System;


    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("E20E53BE-8B7A-408F-AEA7-C0AAD6D1B946")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface IVsDifferenceService {
        
        #region Methods
        
        /// <summary>
        /// Every string is marshalled as LPWStr: the two file monikers, caption, tooltip, the left,
        /// right and inline labels, and roles. grfDiffOptions takes a bitwise OR of
        /// __VSDIFFSERVICEOPTIONS values, and the returned frame is the comparison window.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        IVsWindowFrame OpenComparisonWindow2([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string leftFileMoniker, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string rightFileMoniker, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string caption, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string Tooltip, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string leftLabel, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string rightLabel, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string inlineLabel, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string roles, [System.Runtime.InteropServices.InAttribute()] uint grfDiffOptions);
        #endregion
    }
    
    /// <summary>
    /// Each value is a distinct power of two, so values combine without overlap. For example,
    /// DetectBinaryFiles | LeftFileIsTemporary is 2 | 16 = 18, and both temporary flags together
    /// give 48.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("89304C43-8901-444E-A12A-A6126883BB09", "Microsoft.VisualStudio.Shell.Interop.__VSDIFFSERVICEOPTIONS")]
    public enum __VSDIFFSERVICEOPTIONS {
        
        VSDIFFOPT_DoNotShow = 1,
        
        VSDIFFOPT_DetectBinaryFiles = 2,
        
        VSDIFFOPT_PromptForEncodingForLeft = 4,
        
        VSDIFFOPT_PromptForEncodingForRight = 8,
        
        VSDIFFOPT_LeftFileIsTemporary = 16,
        
        VSDIFFOPT_RightFileIsTemporary = 32,
    }
}

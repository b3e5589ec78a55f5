/*
 * Embedded COM interop declaration of part of the Visual Studio automation object DTE2, which
 * extends EnvDTE._DTE. TypeIdentifier lets the runtime treat it as equivalent to the interop type
 * with the same GUID. Only the members listed here can be called through this declaration, and
 * each one is bound by its dispatch ID.
 */
namespace EnvDTE80 {
    using System;


    /// <summary>
    /// For a ComImport type this GUID must be the DTE2 interface identifier, or casting the
    /// automation object to this interface fails.
    /// </summary>
    [System.Runtime.InteropServices.ComImport()]
    [System.Runtime.InteropServices.Guid("2EE1E9FA-0AFE-4348-A89F-ED9CB45C99CF")]
    [System.Reflection.DefaultMember("Name")]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    public interface DTE2 :  EnvDTE._DTE {
        
        /// <summary>
        /// DispId 0 makes Name the default member, matching the DefaultMember attribute on the
        /// interface; the value is marshalled as a BSTR.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0)]
        string Name {
            [System.Runtime.InteropServices.DispIdAttribute(0)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)]
            get;
        }
        
        /// <summary>
        /// Solution and ActiveDocument are redeclared with new so that each carries its own
        /// dispatch ID on DTE2: 0xd1 (209) here and 0xdd (221) below.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0xd1)]
        new EnvDTE.Solution Solution {
            [System.Runtime.InteropServices.DispIdAttribute(0xd1)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        [System.Runtime.InteropServices.DispIdAttribute(0xdd)]
        new EnvDTE.Document ActiveDocument {
            [System.Runtime.InteropServices.DispIdAttribute(0xdd)]
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
            [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
            get;
        }
        
        
        #region Methods
        
        /// <summary>
        /// Runs a named Visual Studio command, with optional argument text that defaults to an
        /// empty string; both are marshalled as BSTRs.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(222)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall, MethodCodeType=System.Runtime.CompilerServices.MethodCodeType.Runtime)]
        void ExecuteCommand([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string CommandName, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string CommandArgs = "");
        
        #endregion
    }
}

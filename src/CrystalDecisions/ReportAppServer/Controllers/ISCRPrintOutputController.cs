/*
 * Declares a COM interface, matched by its GUID, whose single method asks the runtime-implemented
 * COM object to print a report through dispatch id 13, with optional PrintReportOptions.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace CrystalDecisions.ReportAppServer.Controllers
{
    [Guid("be28e85e-8cf2-43dd-8936-967ae8e54b47")]
    [ComImport]
    [CompilerGenerated]
    [TypeIdentifier]
    public interface ISCRPrintOutputController
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(13)]
        void PrintReport([MarshalAs(UnmanagedType.Interface), In, Optional] PrintReportOptions options);
    }
}

/*
 * Declares the enums and COM interfaces through which .NET code drives a PowerLogic document, its
 * sheets and its views. The interfaces are imported, not implemented: each call is forwarded to
 * the host's COM object, with members identified by DispId and interfaces by Guid, so both must
 * stay matched to the host.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace PowerLogic
{
    /// <summary>Enumeration of recognized object types.</summary>
    [TypeIdentifier("91d6bd00-246d-11d2-8643-3ae4ec000000", "PowerLogic.PlogObjectType")]
    public enum PlogObjectType
    {
        /// <summary>
        /// Values are explicit and sparse and cross to the host as integers, so they must keep the
        /// host's numbering.
        /// </summary>
        plogObjectTypeUnknown = 0,
        plogObjectTypeComponent = 1,
        plogObjectTypeNet = 2,
        plogObjectTypePin = 3,
        plogObjectTypeGate = 4,
        plogObjectTypePartType = 8,
        plogObjectTypeLibrary = 18,
        plogObjectTypeLibraryItem = 19,
        plogObjectTypeApplication = 20,
        plogObjectTypeAll = 9999
    }

    /// <summary>Enumeration of possible measurement units for coordinates.</summary>
    [TypeIdentifier("91d6bd00-246d-11d2-8643-3ae4ec000000", "PowerLogic.PlogUnit")]
    public enum PlogUnit
    {
        /// <summary>
        /// The first five members take implicit values 0 to 4 in declaration order, so inserting or
        /// reordering them changes what the host receives; plogUnitDrawArea is pinned at 99.
        /// </summary>
        plogUnitCurrent,
        plogUnitDatabase,
        plogUnitMils,
        plogUnitInch,
        plogUnitMetric,
        plogUnitDrawArea = 99
    }
}

namespace PowerLogic
{
    /// <summary>
    /// ComImport with TypeIdentifier makes this interface equivalent to any other declaration with
    /// the same Guid, so no separate interop assembly is needed at run time.
    /// </summary>
    [ComImport]
    [DefaultMember("Name")]
    [TypeIdentifier]
    [Guid("91D6BD04-246D-11D2-8643-3AE4EC000000")]
    public interface IPowerLogicDoc
    {
        /// <summary>
        /// DispId 0 marks the default member, agreeing with DefaultMember("Name").
        /// </summary>
        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(11003)]
        string FullName
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11003)][return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(11006)]
        View ActiveView
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11006)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(11007)]
        Sheet ActiveSheet
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11007)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        [DispId(11011)]
        objects Components
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11011)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }

        /// <summary>
        /// The C# compiler fills in omitted arguments at each call site, so SelectObjects() with no
        /// arguments passes plogObjectTypeAll and Select true.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(11508)]
        void SelectObjects([In] PlogObjectType type = PlogObjectType.plogObjectTypeAll, [In][MarshalAs(UnmanagedType.BStr)] string Name = "", [In] bool Select = true);

        [DispId(11019)]
        objects PartTypes
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(11019)][return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }
}

namespace PowerLogic
{
    [ComImport]
    [DefaultMember("Name")]
    [TypeIdentifier]
    [Guid("91D6BD0D-246D-11D2-8643-3AE4EC000000")]
    public interface IPowerLogicSheet
    {
        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.BStr)]
            get;
            // Unlike the document's name, the sheet name is writable; the setter sends a BSTR
            // under the same DispId 0.
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        /// <summary>
        /// Only partTypeName is required; omitted positions and deltas all pass the same default
        /// double, and unit defaults to plogUnitCurrent.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(13503)][return: MarshalAs(UnmanagedType.Interface)]
        Component AddComponent([In][MarshalAs(UnmanagedType.BStr)] string partTypeName, [In][MarshalAs(UnmanagedType.BStr)] string refDes = "", [In] double PositionX = -2147483648.0, [In] double PositionY = -2147483648.0, [In] double DeltaX = -2147483648.0, [In] double DeltaY = -2147483648.0, [In] PlogUnit unit = PlogUnit.plogUnitCurrent);
    }
}

namespace PowerLogic
{
    [ComImport]
    [DefaultMember("Name")]
    [TypeIdentifier]
    [Guid("91D6BD06-246D-11D2-8643-3AE4EC000000")]
    public interface IPowerLogicView
    {
        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall), DispId(0)][return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// The rectangle goes as four doubles, top-left corner then bottom-right.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12504)]
        void SetExtents([In] double TopLeftX, [In] double TopLeftY, [In] double BottomRightX, [In] double BottomRightY, [In] PlogUnit unit = PlogUnit.plogUnitCurrent);
    }
}

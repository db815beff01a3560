/// <summary>
/// This struct contains macro definitions that can be used to configure 
/// marker, trackers, etc. 
/// Some of these macros are for internal use only and there are no visible
/// effect on the API. 
/// </summary>
/// @ingroup QCAR_MANAGER_API
internal struct QCARMacros
{
    /// <summary>
    /// The dll used for PInvoke definitions for the Unity player.
    /// </summary>
    public const string PLATFORM_DLL = "QCARWrapper";
}

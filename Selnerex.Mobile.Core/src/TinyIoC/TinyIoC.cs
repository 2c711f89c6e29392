namespace Selnerex.Mobile.Core.TinyIoC
{
    //-------------------------------------------------------------------------------
    // Enumerations
    //-------------------------------------------------------------------------------

    /// <summary>
    /// Defines what action to take when attempting to register a type that already exists
    /// </summary>
    public enum DuplicateImplementationActions
    {
        /// <summary>
        /// Replaces the existing registration, so only the newest one is kept.
        /// </summary>
        RegisterSingle,

        /// <summary>
        /// Keeps every registration, so the type can be resolved to several implementations.
        /// </summary>
        RegisterMultiple,

        /// <summary>
        /// Throw an exception
        /// </summary>
        Fail
    }

    /// <summary>
    /// Defines what action to take when attempting to resolve a type is that not registered
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve the type, even if the type isn't registered.
        /// 
        /// Registered types/options will always take precedence.
        /// </summary>
        AttemptResolve,

        /// <summary>
        /// Fail resolution if type not explicitly registered
        /// </summary>
        Fail,

        /// <summary>
        /// Attempt to resolve unregistered type if requested type is generic
        /// and no registration exists for the specific generic parameters used.
        /// 
        /// Registered types/options will always take precedence.
        /// </summary>
        GenericsOnly
    }

    /// <summary>
    /// Defines what action to take when a named resolution finds no registration under that name.
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// AttemptUnnamedResolution falls back to the unnamed registration, and Fail stops
        /// resolution.
        /// </summary>
        AttemptUnnamedResolution, Fail
    }
}

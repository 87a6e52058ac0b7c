using Unity.Services.Core.Internal;

namespace Unity.Services.Core.Environments.Internal
{
    /// <summary>
    /// Component to get the name of the environment the services use.
    /// </summary>
    public interface IEnvironments : IServiceComponent
    {
        /// <summary>
        /// Name of the environment in use.
        /// </summary>
        string Current { get; }
    }
}

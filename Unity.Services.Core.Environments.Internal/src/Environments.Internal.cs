/*
 * Stores an environment name set from inside the assembly and exposes it read-only through
 * IEnvironments.
 */
using Unity.Services.Core.Internal;

namespace Unity.Services.Core.Environments.Internal
{
    class Environments : IEnvironments, IServiceComponent
    {
        string m_Current;

        internal string Current
        {
            set { m_Current = value; }
        }

        /// <summary>
        /// Returns null until the internal setter runs.
        /// </summary>
        string IEnvironments.Current => m_Current;
    }
}

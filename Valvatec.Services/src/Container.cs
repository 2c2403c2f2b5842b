/*
 * Holds one shared service registration list and builds providers from it.
 */
using Microsoft.Extensions.DependencyInjection;

namespace Valvatec.Services
{
    public static class Container
    {
        /// <summary>
        /// Each read builds a new provider, so singletons aren't shared between reads.
        /// </summary>
        public static ServiceProvider Provider { get => Collection.BuildServiceProvider(); }

        public static ServiceCollection Collection = new ServiceCollection();
    }
}

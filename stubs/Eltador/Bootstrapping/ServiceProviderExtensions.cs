// Stand-in for the maker's bootstrapping library: resolving over Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;

namespace Eltador.Bootstrapping;

public static class ServiceProviderExtensions
{
    /// <summary>
    /// Without overrides: the registered service, or a new instance of an unregistered class. With overrides: a new
    /// instance whose constructor takes the override values for the parameters of their types, the rest from the container.
    /// </summary>
    public static T Resolve<T>(this IServiceProvider provider, params DependencyOverride[] overrides) where T : notnull =>
        overrides.Length == 0
            ? ActivatorUtilities.GetServiceOrCreateInstance<T>(provider)
            : ActivatorUtilities.CreateInstance<T>(provider, overrides.Select(o => o.Value!).ToArray());
}

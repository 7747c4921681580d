// Stand-in for the maker's bootstrapping library: registration helpers over Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Eltador.Bootstrapping;

public static class ServiceCollectionExtensions
{
    /// <summary>Registers TImplementation as a singleton, and TInterface as that same instance.</summary>
    public static IServiceCollection RegisterInterfaceAndTypeSingleton<TInterface, TImplementation>(this IServiceCollection services)
        where TInterface : class
        where TImplementation : class, TInterface
    {
        services.TryAddSingleton<TImplementation>();
        return services.AddSingleton<TInterface>(sp => sp.GetRequiredService<TImplementation>());
    }

    /// <summary>Registers TInterface as a new TImplementation per resolve.</summary>
    public static IServiceCollection RegisterType<TInterface, TImplementation>(this IServiceCollection services)
        where TInterface : class
        where TImplementation : class, TInterface
    {
        return services.AddTransient<TInterface, TImplementation>();
    }

    public static IServiceCollection RegisterSingleton<T>(this IServiceCollection services)
        where T : class
    {
        return services.AddSingleton<T>();
    }

    /// <summary>Registers a Func&lt;T&gt; that resolves T on each call.</summary>
    public static IServiceCollection RegisterFunc<T>(this IServiceCollection services)
        where T : class
    {
        return services.AddSingleton<Func<T>>(sp => () => sp.GetRequiredService<T>());
    }
}

// Stand-in for the maker's bootstrapping library: resolving over Microsoft.Extensions.DependencyInjection.
using System.Reflection;

namespace Eltador.Bootstrapping;

public static class ServiceProviderExtensions
{
    /// <summary>
    /// Without overrides: the registered service, or a new instance of an unregistered class. With overrides: a new
    /// instance whose constructor parameters take the override values by type; the other parameters come from the
    /// container, and unregistered classes among them are built the same way.
    /// </summary>
    public static T Resolve<T>(this IServiceProvider provider, params DependencyOverride[] overrides)
    {
        if (overrides.Length == 0 && provider.GetService(typeof(T)) is T registered)
            return registered;
        return (T)Build(provider, typeof(T), overrides);
    }

    private static object Build(IServiceProvider provider, Type type, DependencyOverride[] overrides)
    {
        if (type.IsAbstract || type.IsInterface)
            throw new InvalidOperationException($"No service is registered for {type.FullName}.");
        var constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).FirstOrDefault()
            ?? throw new InvalidOperationException($"{type.FullName} has no public constructor.");
        var arguments = constructor.GetParameters().Select(p => GetArgument(provider, type, p, overrides)).ToArray();
        return constructor.Invoke(arguments);
    }

    private static object? GetArgument(IServiceProvider provider, Type type, ParameterInfo parameter, DependencyOverride[] overrides)
    {
        var match = overrides.FirstOrDefault(o => parameter.ParameterType.IsAssignableFrom(o.Type))
            ?? overrides.FirstOrDefault(o => parameter.ParameterType.IsInstanceOfType(o.Value));
        if (match != null)
            return match.Value;
        var service = provider.GetService(parameter.ParameterType);
        if (service != null)
            return service;
        if (parameter.HasDefaultValue)
            return parameter.DefaultValue;
        if (parameter.ParameterType.IsClass && parameter.ParameterType != typeof(string))
            return Build(provider, parameter.ParameterType, []);
        throw new InvalidOperationException($"Cannot resolve parameter '{parameter.Name}' ({parameter.ParameterType.FullName}) of {type.FullName}.");
    }
}

// Stand-in for the maker's threading library: registration of the operating system's dispatcher.
using Microsoft.Extensions.DependencyInjection;

namespace Eltador.Threading;

public static class ThreadingServiceCollectionExtensions
{
    public static IServiceCollection RegisterOperatingSystemDispatcher(this IServiceCollection services)
    {
        return services.AddSingleton<IOperatingSystemDispatcher, OperatingSystemDispatcher>();
    }
}

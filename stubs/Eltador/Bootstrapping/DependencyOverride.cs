// Stand-in for the maker's bootstrapping library: a constructor argument given at resolve time.
namespace Eltador.Bootstrapping;

public class DependencyOverride
{
    private DependencyOverride(object? value) => Value = value;

    public object? Value { get; }

    public static DependencyOverride Create<T>(T value) => new(value);
}

// Stand-in for the maker's bootstrapping library: a constructor argument given at resolve time.
namespace Eltador.Bootstrapping;

public class DependencyOverride
{
    private DependencyOverride(Type type, object? value)
    {
        Type = type;
        Value = value;
    }

    /// <summary>The static type the value was given as.</summary>
    public Type Type { get; }

    public object? Value { get; }

    public static DependencyOverride Create<T>(T value) => new(typeof(T), value);
}

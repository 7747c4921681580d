// Stand-in for the maker's Ruby C API binding: a tiny interpreter over the SketchUp stand-in. VALUEs are handles into a
// table of host objects; it answers Object::Sketchup, Sketchup.extensions, extensions[name] and extension.version=.
using Eltador.Sketchup.SketchupApi.Host;

namespace Eltador.Ruby;

public class RubyApi : IRubyApi
{
    /// <summary>Ruby's nil (Qnil on 64-bit Ruby).</summary>
    public const nint Nil = 8;

    private static readonly object s_object = new();
    private static readonly object s_extensions = new();
    private static readonly List<object> s_handles = new();

    /// <summary>The class Object, root of the constants.</summary>
    public static nint Object => Handle(s_object);

    public nint rb_const_get(nint module, string name) => (Value(module), name) switch
    {
        (var o, "Sketchup") when o == s_object => Handle(HostApplication.Current),
        _ => throw new InvalidOperationException($"NameError: uninitialized constant {name}")
    };

    public nint rb_funcallv(nint receiver, string method, params object[] args) => (Value(receiver), method) switch
    {
        (HostApplication, "extensions") => Handle(s_extensions),
        (var o, "[]") when o == s_extensions => HostApplication.Current.GetExtension(Argument(args, 0)) is { } extension ? Handle(extension) : Nil,
        (HostExtension extension, "version=") => SetVersion(extension, Argument(args, 0)),
        (var o, _) => throw new InvalidOperationException($"NoMethodError: undefined method '{method}' for {(o == null ? "nil" : o.GetType().Name)}")
    };

    private static nint SetVersion(HostExtension extension, string version)
    {
        extension.Version = version;
        return Handle(version);
    }

    private static string Argument(object[] args, int index) => args.Length > index
        ? args[index] as string ?? Value((nint)args[index]) as string ?? throw new ArgumentException("Not a string", nameof(args))
        : throw new ArgumentException($"wrong number of arguments (given {args.Length})", nameof(args));

    private static nint Handle(object value)
    {
        lock (s_handles)
        {
            var index = s_handles.IndexOf(value);
            if (index < 0)
            {
                s_handles.Add(value);
                index = s_handles.Count - 1;
            }

            // Handles are even and above nil, like Ruby's object references.
            return (index + 1) * 16;
        }
    }

    private static object? Value(nint handle)
    {
        if (handle == Nil)
            return null;
        lock (s_handles)
            return handle % 16 == 0 && handle / 16 - 1 is var index && index >= 0 && index < s_handles.Count
                ? s_handles[(int)index]
                : throw new ArgumentException($"Not a VALUE: {handle}", nameof(handle));
    }
}

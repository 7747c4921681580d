// Stand-in for the maker's Ruby C API binding: the Ruby interpreter functions the plugin calls. VALUEs are nint handles.
namespace Eltador.Ruby;

public interface IRubyApi
{
    /// <summary>The constant of a module or class (rb_const_get).</summary>
    nint rb_const_get(nint module, string name);

    /// <summary>Calls the method on the receiver with the arguments (strings or VALUE handles) (rb_funcallv).</summary>
    nint rb_funcallv(nint receiver, string method, params object[] args);
}

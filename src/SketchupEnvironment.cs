/*
 * Reports SketchUp as the host CAD, with its brand name, its version taken from the running
 * instance at construction, and the main process window handle. It also sets the version of the
 * SketchUp extension registered as "Eltador For SketchUp" through calls into the Ruby API.
 */
#nullable enable

using Eltador.Cad;
using Eltador.Ruby;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// The SketchUp implementation of the current environment.
/// </summary>
public sealed class SketchupEnvironment : CadEnvironment
{
    private readonly nint _hostWindowHandle;
    private readonly IRubyApi _rubyApi;

    public override HostCad HostCad => HostCad.SketchUp;
    public override string HostBrandName => Constants.Sketchup.BrandName;
    public override string HostVersion { get; }

    public SketchupEnvironment(
        ICadDispatcher dispatcher,
        ILogger logger,
        WindowHandles windowHandles,
        ISketchup sketchup,
        IRubyApi rubyApi)
        : base(dispatcher, logger)
    {
        HostVersion = sketchup.Version;
        _hostWindowHandle = windowHandles.ProcessMainWindowHandle;
        _rubyApi = rubyApi;
    }

    public override nint GetHostWindowHandle()
    {
        return _hostWindowHandle;
    }

    public override async Task SetEltadorVersionAsync(string version)
    {
        await Dispatcher.InvokeAsync(() =>
        {
            // Mirrors Sketchup.extensions["Eltador For SketchUp"].version = version through the
            // Ruby C API. This runs on the dispatcher as a local dispatch.
            var sketchup = _rubyApi.rb_const_get(RubyApi.Object, "Sketchup");
            var extensions = _rubyApi.rb_funcallv(sketchup, "extensions");
            var eltador = _rubyApi.rb_funcallv(extensions, "[]", "Eltador For SketchUp");
            _ = _rubyApi.rb_funcallv(eltador, "version=", version);
        }, DispatchSource.Local);
    }
}

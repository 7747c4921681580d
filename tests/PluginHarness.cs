using Eltador.Bootstrapping;
using Eltador.Cad;
using Eltador.Cad.Remote;
using Eltador.DynamicMarshal;
using Eltador.Logging;
using Eltador.Ruby;
using Eltador.Sketchup.Plugin;
using Eltador.Sketchup.Plugin.Bootstrapping;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.Plugin.Observers;
using Eltador.Sketchup.SketchupApi.Host;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Eltador.Sketchup.Plugin.Tests;

/// <summary>
/// The stand-in host with the plugin started on it as EltadorSketchupPlugin's constructor does (its own
/// registrations, Bootstrapper.RegisterTypes, Initialize, the renderer link, the toolbar), minus the native
/// loader's entry point, which cannot run in the test host.
/// </summary>
public sealed class PluginHarness
{
    public HostApplication Host { get; } = HostApplication.Start();
    public ServiceCollection Services { get; } = new();
    public ServiceProvider Container { get; }
    public RemoteCadConsumer Renderer { get; }
    public ICad Cad => Renderer.Cad;

    public PluginHarness()
    {
        Host.RegisterExtension("Eltador For SketchUp");
        var services = Services;
        services.AddSingleton(new WindowHandles { ProcessMainWindowHandle = IntPtr.Zero });
        var loggerFactory = Log4NetLoggerFactory.CreateDefault(Constants.Sketchup.LogsDirectoryNameAndFilePrefix);
        services.AddSingleton(loggerFactory);
        services.AddSingleton<ILogger>(loggerFactory.CreateLogger<EltadorSketchupPlugin>());
        services.AddSingleton(new DynamicMarshalBuilder(nameof(IRubyApi), loggerFactory.CreateLogger<IRubyApi>())
            .Load<IRubyApi>("x64-msvcrt-ruby300.dll"));
        new Bootstrapper().RegisterTypes(services);
        Container = services.BuildServiceProvider();

        Container.Resolve<IEditTransformCache>();
        Container.Resolve<RenderInstancesObserver>();
        Container.Resolve<ExternalDocumentFileObservers>();
        Container.Resolve<AppObserver>().SketchupQuit += (sender, args) => Container.Dispose();
        Renderer = Container.Resolve<RemoteCadConsumer>();
        Renderer.StartupAsync(Container.Resolve<ICad>()).GetAwaiter().GetResult().ContinueWith(
            task => Container.Resolve<SketchupUiDefinition>().DisableToolbarAfterCrash(),
            TaskContinuationOptions.NotOnRanToCompletion);
        Container.Resolve<SketchupUiDefinition>().CreateToolbar();
    }

    /// <summary>Opens a model file of the stand-in's format written from the given JSON.</summary>
    public HostModel Open(string json, string name = "model")
    {
        string path = Path.Combine(Directory.CreateTempSubdirectory().FullName, name + ".json");
        File.WriteAllText(path, json);
        var model = Host.OpenFile(path);
        Settle();
        return model;
    }

    /// <summary>Runs the host thread until the renderer is idle and the queued events are delivered.</summary>
    public void Settle()
    {
        Host.PumpUntil(() => !Renderer.IsBusy, TimeSpan.FromSeconds(30));
        Host.Pump(TimeSpan.FromMilliseconds(150));
    }

    /// <summary>Calls the plugin from the renderer's side (another thread) while the host thread runs.</summary>
    public T Call<T>(Func<Task<T>> call)
    {
        var task = Task.Run(call);
        Host.PumpUntil(() => task.IsCompleted, TimeSpan.FromSeconds(30));
        return task.GetAwaiter().GetResult();
    }

    public void Call(Func<Task> call) => Call(async () => { await call(); return 0; });

    /// <summary>Clicks Start and waits until live sync runs.</summary>
    public void StartLiveSync()
    {
        Host.ClickCommand(Localization.Commands.Start_Title);
        Settle();
    }
}

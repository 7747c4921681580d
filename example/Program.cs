// Plays SketchUp's part with the stand-in host: loads the plugin the way SketchUp does, opens a model file,
// clicks toolbar commands and quits. Usage: dotnet run --project example -- [model file] [toolbar command title ...]
using Eltador.Cad.Remote;
using Eltador.Interop;
using Eltador.Sketchup.Plugin;
using Eltador.Sketchup.SketchupApi.Host;

var host = HostApplication.Start();
host.RegisterExtension("Eltador For SketchUp");

// A native loader finds the exported entry point and calls it through an unmanaged function pointer.
int result;
unsafe
{
    var entry = (delegate* unmanaged<PluginEntryArgs*, int>)typeof(EltadorSketchupPlugin)
        .GetMethod(nameof(EltadorSketchupPlugin.InitializePlugin))!.MethodHandle.GetFunctionPointer();
    var entryArgs = new PluginEntryArgs();
    result = entry(&entryArgs);
}
Console.WriteLine($"[sketchup] InitializePlugin returned {result}");
host.PrintUi();

// The model file is optional: a first argument that names no file is already a command.
bool hasModel = args.Length > 0 && File.Exists(args[0]);
if (hasModel)
{
    host.OpenFile(args[0]);
    Settle();
}

foreach (var title in args.Skip(hasModel ? 1 : 0))
{
    host.ClickCommand(title);
    Settle();
}

host.Quit();
Settle();
return result;

// Runs the host thread until the renderer has done what the last step started and the queued work is delivered.
void Settle()
{
    host.PumpUntil(() => RemoteCadConsumer.Current is not { IsBusy: true }, TimeSpan.FromSeconds(30));
    host.Pump(TimeSpan.FromMilliseconds(300));
}

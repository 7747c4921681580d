// Empty on purpose: Bootstrapping/Bootstrapper.cs imports this namespace, and no type of the plugin lives in it.
namespace Eltador.Sketchup.Plugin.Utilities { }

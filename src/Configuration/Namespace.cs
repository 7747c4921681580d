// Empty on purpose: SketchupEmbeddedDataObjects.cs imports this namespace, and no type of the plugin lives in it.
namespace Eltador.Sketchup.Plugin.Configuration { }

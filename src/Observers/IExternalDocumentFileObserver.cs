/*
 * Attached to a SketchUp model with Initialize and detached with Uninitialize.
 */
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Observers
{
    public interface IExternalDocumentFileObserver
    {
        void Initialize(IModel model);
        void Uninitialize();
    }
}

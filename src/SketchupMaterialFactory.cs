/*
 * Builds material wrappers through the service container, passing the given document and native
 * material as dependency overrides while the container supplies the rest.
 */
#nullable enable

using Eltador.Bootstrapping;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin;

public class SketchupMaterialFactory
{
    private readonly IServiceProvider _container;

    public SketchupMaterialFactory(IServiceProvider container)
    {
        _container = container;
    }

    public SketchupMaterial CreateMaterial(SketchupDocument currentDocument, IMaterial material)
    {
        // The overrides supply the SketchupDocument and IMaterial constructor arguments; the
        // dispatcher, parser, updater and event queue are resolved normally.
        return _container.Resolve<SketchupMaterial>(
            DependencyOverride.Create(currentDocument),
            DependencyOverride.Create(material));
    }

    public SketchupLibraryMaterial CreateLibraryMaterial(IMaterial material)
    {
        return _container.Resolve<SketchupLibraryMaterial>(
            DependencyOverride.Create(material));
    }
}

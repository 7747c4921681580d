using Eltador.Cad.CustomObjects;
using Eltador.Cad.ExportedWorld;
using Eltador.Sketchup.SketchupApi;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Turns the model's entities into the renderer's world tree: faces as triangles, groups and
/// component instances as sub-instances of shared definitions. Everything below the root stays in
/// SketchUp's inches and axes; the root's transformation turns it into the renderer's meters, Y up.
/// </summary>
public class SketchupGeometryParser
{
    private const double MetersPerInch = 0.0254;

    /// <summary>
    /// SketchUp (x, y, z) in inches to renderer (x, z, -y) in meters.
    /// </summary>
    public static dmat4 WorldTransformation { get; } =
        new(MetersPerInch, 0, 0, 0, 0, 0, -MetersPerInch, 0, 0, MetersPerInch, 0, 0, 0, 0, 0, 1);

    public static dmat4 WorldTransformationInverse { get; } =
        new(1 / MetersPerInch, 0, 0, 0, 0, 0, 1 / MetersPerInch, 0, 0, -1 / MetersPerInch, 0, 0, 0, 0, 0, 1);

    private readonly ISketchupExportIdGenerator _idGenerator;
    private readonly IEditTransformCache _editTransformCache;
    private readonly CustomObjectSerializer _customObjectSerializer;
    private readonly ISketchupMaterialParser _materialParser;
    private readonly ISketchupNativeModelLoader _nativeModelLoader;

    public SketchupGeometryParser(ISketchupExportIdGenerator idGenerator, IEditTransformCache editTransformCache, CustomObjectSerializer customObjectSerializer,
        ISketchupMaterialParser materialParser, ISketchupNativeModelLoader nativeModelLoader)
    {
        _idGenerator = idGenerator;
        _editTransformCache = editTransformCache;
        _customObjectSerializer = customObjectSerializer;
        _materialParser = materialParser;
        _nativeModelLoader = nativeModelLoader;
    }

    /// <summary>
    /// The materials of the linked files parsed since the last complete geometry, with the files' ids.
    /// </summary>
    public Dictionary<ExportId, WorldGraphMaterial> ExternalDocumentMaterials { get; } = new();

    /// <summary>
    /// The root instance of the whole model. Progress counts the model's top-level entities. Under the
    /// root sits the Skatter container, filled with the render-only proxies when
    /// <paramref name="includeSkatteredProxies"/> is set.
    /// </summary>
    public ExportedInstance ParseCompleteGeometry(IModel model, Action<Tuple<int, int>> progress, bool includeSkatteredProxies, CancellationToken cancellationToken)
    {
        ExternalDocumentMaterials.Clear();
        var definitions = new Dictionary<ExportId, ExportedDefinition>();
        var faces = new List<ExportedFace>();
        var instances = new List<ExportedInstance>();
        var entities = model.Entities.ToArray();
        for (int i = 0; i < entities.Length; i++)
        {
            cancellationToken.ThrowIfCancellationRequested();
            ParseEntity(entities[i], model, definitions, faces, instances);
            progress(Tuple.Create(i + 1, entities.Length));
        }

        var proxies = includeSkatteredProxies ? ParseSkatteredProxies(model, definitions, cancellationToken) : [];
        instances.Add(new ExportedInstance
        {
            Id = ExportId.SpecialSkatterContainer,
            Definition = new ExportedDefinition { Id = ExportId.SpecialSkatterContainer, SubInstances = proxies },
            Transformation = dmat4.Identity
        });

        var rootId = _idGenerator.Export((EntityId?)null);
        return new ExportedInstance
        {
            Id = rootId,
            Definition = new ExportedDefinition { Id = rootId, Name = model.Title, Faces = faces.ToArray(), SubInstances = instances.ToArray() },
            Transformation = WorldTransformation
        };
    }

    /// <summary>
    /// The render-only copies (e.g. scattered by Skatter) of every definition of the model.
    /// </summary>
    public ExportedInstance[] ParseSkatteredProxies(IModel model, Dictionary<ExportId, ExportedDefinition> overlay, CancellationToken cancellationToken)
    {
        return model.Definitions().SelectMany(d => ParseSkatteredProxies(model, overlay, d, cancellationToken)).ToArray();
    }

    /// <summary>
    /// One instance per render-only copy of <paramref name="definition"/>, in model coordinates; the
    /// definition is taken from <paramref name="overlay"/> when it is exported already, else parsed and added.
    /// </summary>
    public ExportedInstance[] ParseSkatteredProxies(IModel model, Dictionary<ExportId, ExportedDefinition> overlay, IComponentDefinition definition, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();
        var transformations = definition.RenderInstances;
        if (transformations.Count == 0)
        {
            return [];
        }

        var exportedDefinition = ParseDefinition(definition, overlay);
        return transformations.Select(t => new ExportedInstance { Id = exportedDefinition.Id, Definition = exportedDefinition, Transformation = t }).ToArray();
    }

    /// <summary>
    /// Adds a face to <paramref name="faces"/> or a group or component instance to <paramref name="instances"/>;
    /// other entities export nothing. Entities of a definition that is open for editing come in model
    /// coordinates from SketchUp and are moved back by the edit transform.
    /// </summary>
    public void ParseEntity(IEntity entity, IEntitiesHost host, IDictionary<ExportId, ExportedDefinition> definitions, List<ExportedFace> faces, List<ExportedInstance> instances)
    {
        var editTransform = IsOpenForEditing(host) ? _editTransformCache.GetEditTransform(host) : dmat4.Identity;
        dmat4? toHost = editTransform.Equals(dmat4.Identity) ? null : editTransform.Inverse;
        switch (entity)
        {
            case IFace face:
                var exportedFace = ParseFace(face);
                faces.Add(toHost is { } m ? GeometryHelperFunctions.CreateTransformed(exportedFace, m) : exportedFace);
                break;
            case IGroup group:
                instances.Add(ParseInstance(group, group.Definition, group.Transformation, toHost, definitions));
                break;
            case IComponentInstance instance:
                instances.Add(ParseInstance(instance, instance.Definition, instance.Transformation, toHost, definitions));
                break;
        }
    }

    /// <summary>
    /// The exported definition, taken from <paramref name="definitions"/> when present (one definition
    /// however many instances use it). A definition holding a light or a sound exports as that content,
    /// one linking a file as that file's geometry.
    /// </summary>
    public ExportedDefinition ParseDefinition(IComponentDefinition definition, IDictionary<ExportId, ExportedDefinition> definitions)
    {
        var id = _idGenerator.Export(definition.Id);
        if (definitions.TryGetValue(id, out var exported))
        {
            return exported;
        }

        var customObject = _customObjectSerializer.Read(definition);
        if (customObject is ExternalDocument document)
        {
            exported = ParseExternalDocument(id, definition, document);
        }
        else if (customObject is not null)
        {
            exported = new ExportedDefinition { Id = id, Name = definition.Name, Content = _customObjectSerializer.ToContent(customObject) };
        }
        else
        {
            var faces = new List<ExportedFace>();
            var instances = new List<ExportedInstance>();
            foreach (var entity in definition.Entities)
            {
                ParseEntity(entity, definition, definitions, faces, instances);
            }

            exported = new ExportedDefinition { Id = id, Name = definition.Name, Faces = faces.ToArray(), SubInstances = instances.ToArray() };
        }

        definitions[id] = exported;
        return exported;
    }

    /// <summary>
    /// The linked file's faces and instances in the place of the proxy's box edges (whose bounds are the
    /// file's, so its coordinates are the definition's), with ids of the file's own generator.
    /// </summary>
    private ExportedDefinition ParseExternalDocument(ExportId id, IComponentDefinition definition, ExternalDocument document)
    {
        using var model = _nativeModelLoader.LoadModel(document.Filepath);
        var idGenerator = new ExternalDocumentExportIdGenerator(definition.Id);
        var parser = new SketchupGeometryParser(idGenerator, _editTransformCache, _customObjectSerializer, _materialParser, _nativeModelLoader);
        var definitions = new Dictionary<ExportId, ExportedDefinition>();
        var faces = new List<ExportedFace>();
        var instances = new List<ExportedInstance>();
        foreach (var entity in model.Entities)
        {
            parser.ParseEntity(entity, model, definitions, faces, instances);
        }

        var materials = model.Materials.GetAllMaterials().ToDictionary(m => idGenerator.Export(m));
        foreach (var (materialId, material) in _materialParser.ParseAllMaterialsFromExternalDocument(materials, idGenerator, CancellationToken.None)
            .Concat(parser.ExternalDocumentMaterials))
        {
            ExternalDocumentMaterials[materialId] = material;
        }

        return new ExportedDefinition { Id = id, Name = definition.Name, Faces = faces.ToArray(), SubInstances = instances.ToArray() };
    }

    /// <summary>
    /// SketchUp reports model coordinates only for the entities of the innermost open group or instance.
    /// </summary>
    private static bool IsOpenForEditing(IEntitiesHost host)
    {
        return host is IComponentDefinition definition && definition.Model.ActivePath.LastOrDefault() switch
        {
            IGroup group => group.Definition.Equals(definition),
            IComponentInstance instance => instance.Definition.Equals(definition),
            _ => false
        };
    }

    private ExportedInstance ParseInstance(IDrawingElement element, IComponentDefinition definition, dmat4 transformation, dmat4? toHost, IDictionary<ExportId, ExportedDefinition> definitions)
    {
        return new ExportedInstance
        {
            Id = _idGenerator.Export(element.Id),
            Definition = ParseDefinition(definition, definitions),
            Transformation = toHost is { } m ? m * transformation : transformation,
            Material = element.Material is { } material ? _idGenerator.Export(material) : null,
            Layer = element.Layer?.Name,
            IsHidden = IsHidden(element)
        };
    }

    private ExportedFace ParseFace(IFace face)
    {
        var mesh = face.Mesh();
        var front = face.Material;
        var back = face.BackMaterial;
        return new ExportedFace
        {
            Id = _idGenerator.Export(face.Id),
            Points = mesh.Points.Select(p => (vec3)p).ToArray(),
            Normals = mesh.Normals.Select(n => (vec3)n).ToArray(),
            TriangleIndices = mesh.TriangleIndices,
            // One set of coordinates: the front's when the front is textured, else the back's.
            TextureCoordinates = front?.Texture is not null ? mesh.FrontUVs : back?.Texture is not null ? mesh.BackUVs : null,
            FrontMaterial = front is null ? null : _idGenerator.Export(front),
            BackMaterial = back is null ? null : _idGenerator.Export(back),
            Layer = face.Layer?.Name,
            IsHidden = IsHidden(face)
        };
    }

    /// <summary>
    /// Hidden entities and entities on hidden layers (or in hidden layer folders) are exported but
    /// marked hidden, so a scene can show them again.
    /// </summary>
    private static bool IsHidden(IDrawingElement element)
    {
        if (!element.IsVisible)
        {
            return true;
        }

        var layer = element.Layer;
        if (layer is null)
        {
            return false;
        }

        if (!layer.IsVisible)
        {
            return true;
        }

        for (var folder = layer.Folder; folder is not null; folder = folder.Folder)
        {
            if (!folder.IsVisible)
            {
                return true;
            }
        }

        return false;
    }
}

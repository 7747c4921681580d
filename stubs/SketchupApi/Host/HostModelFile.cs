// Stand-in for the SketchUp host: the model file, a plain JSON format of the stand-in's own in place of .skp.
//
// {
//   "materials":    [{ "name": "Red", "color": [r, g, b] (0..255), "alpha": 0..1,
//                      "texture": { "file": "bricks.png", "width": px, "height": px, "pixels": "<base64 RGBA, rows top-down>",
//                                   "sizeInches": [w, h] },
//                      "attributes": { ... } }],
//   "layerFolders": [{ "name": "Outside", "visible": true, "folder": "<parent folder>" }],
//   "layers":       [{ "name": "Trees", "visible": true, "folder": "Outside" }],        (Layer0 always exists)
//   "definitions":  [{ "name": "Chair", "entities": [ ... ], "attributes": { ... } }],  (listed before their users)
//   "entities":     [ entity, ... ],
//   "sectionPlanes": [{ "point": [x, y, z], "normal": [x, y, z], "active": true }],
//   "camera":       { "eye": [x, y, z], "target": [x, y, z], "up": [x, y, z], "perspective": true, "fieldOfView": 35, "height": 100 },
//   "shadowInfo":   { "time": "2024-06-21T14:00:00", "latitude": 47.37, "longitude": 8.54, "northAngle": 0,
//                     "georeferenced": true },
//   "renderingOptions": { "displaySectionCuts": true },
//   "pageOptions":  { "showTransition": true },
//   "pages":        [{ "name": "Scene 1", "camera": { ... }, "useCamera": true, "shadowTime": "...", "useShadowInfo": true,
//                      "hiddenLayers": ["Trees"], "hiddenEntities": [0, "Chair 2"], "transitionTime": 2 }],
//   "selectedPage": "Scene 1",
//   "attributes":   { "dictionary": { "key": "value" } }
// }
// entity: { "type": "face", "points": [[x, y, z], ...] (outer loop, inches, counter-clockwise from the front),
//           "uvs": [[u, v], ...], "material": "Red", "backMaterial": "Red" }
//       | { "type": "edge", "points": [[x, y, z], [x, y, z]] }
//       | { "type": "instance", "definition": "Chair", "transformation": [16 numbers, column-major], "name": "Chair 2",
//           "attributes": { ... } }
//       | { "type": "group", "entities": [ ... ], "transformation": [...], "name": "..." }
// Every entity may have "layer", "hidden" and (instances, groups) "material". hiddenEntities name top-level entities by
// index or name. Lengths are inches, Z is up. Attribute values are strings.
using System.Text.Json;
using System.Text.Json.Nodes;
using Eltador.Sketchup.SketchupApi.Sketchup;
using GlmSharp;

namespace Eltador.Sketchup.SketchupApi.Host;

public static class HostModelFile
{
    /// <summary>Fills the new model from the file.</summary>
    public static void Read(HostModel model, string path)
    {
        var root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject ?? throw new InvalidDataException($"{path}: not a model file");
        foreach (var node in Array(root["materials"]))
        {
            var material = new HostMaterial(model, Str(node["name"]));
            var color = node["color"] is JsonArray c ? new dvec3(Num(c[0]), Num(c[1]), Num(c[2])) / 255 : material.Color;
            HostTexture? texture = null;
            if (node["texture"] is JsonObject t)
            {
                var size = t["sizeInches"] as JsonArray;
                texture = new HostTexture(material, t["file"]?.GetValue<string>() ?? material.Name + ".png", (int)Num(t["width"]), (int)Num(t["height"]),
                    Convert.FromBase64String(Str(t["pixels"])), size is null ? 100 : Num(size[0]), size is null ? 100 : Num(size[1]));
            }

            material.Load(color, node["alpha"] is { } alpha ? Num(alpha) : 1, texture);
            ReadAttributes(material.Dictionaries, node["attributes"]);
            model.HostMaterials.Load(material);
        }

        foreach (var node in Array(root["layerFolders"]))
            model.HostLayers.Folders.Add(new HostLayerFolder(model, Str(node["name"]), Bool(node["visible"], true), Folder(model, node["folder"])));
        foreach (var node in Array(root["layers"]))
        {
            var layer = new HostLayer(model, Str(node["name"]));
            layer.Load(Bool(node["visible"], true), Folder(model, node["folder"]));
            model.HostLayers.Load(layer);
        }

        foreach (var node in Array(root["definitions"]))
        {
            var definition = new HostComponentDefinition(model, Str(node["name"]));
            model.LoadDefinition(definition);
            ReadEntities(model, definition.Entities, node["entities"]);
            ReadAttributes(definition.Dictionaries, node["attributes"]);
        }

        ReadEntities(model, model.HostEntities, root["entities"]);
        foreach (var node in Array(root["sectionPlanes"]))
        {
            var plane = new HostSectionPlane(model, Vec(node["point"]), Vec(node["normal"]));
            plane.LoadActive(Bool(node["active"], false));
            model.HostEntities.Load(plane);
        }

        if (root["camera"] is JsonObject camera)
            model.Camera = Camera(camera);
        if (root["shadowInfo"] is JsonObject shadow)
        {
            var info = model.HostShadowInfo;
            info.Load(shadow["time"] is { } time ? DateTime.Parse(Str(time)) : info.Time);
            info.Latitude = shadow["latitude"] is { } latitude ? Num(latitude) : info.Latitude;
            info.Longitude = shadow["longitude"] is { } longitude ? Num(longitude) : info.Longitude;
            info.NorthAngle = shadow["northAngle"] is { } north ? Num(north) : 0;
            info.IsGeoreferenced = Bool(shadow["georeferenced"], false);
        }

        model.HostRenderingOptions.Load(Bool(root["renderingOptions"]?["displaySectionCuts"], true));
        model.HostOptions.PageOptions.ShowTransition = Bool(root["pageOptions"]?["showTransition"], true);
        foreach (var node in Array(root["pages"]))
        {
            var shadowInfo = model.HostShadowInfo.Copy();
            if (node["shadowTime"] is { } time)
                shadowInfo.Load(DateTime.Parse(Str(time)));
            var page = new HostPage(model, Str(node["name"]), node["camera"] is JsonObject c ? Camera(c) : model.Camera.Copy(), shadowInfo)
            {
                UseCamera = Bool(node["useCamera"], true),
                UseShadowInfo = Bool(node["useShadowInfo"], true),
                TransitionTime = node["transitionTime"] is { } transition ? Num(transition) : 0
            };
            page.HiddenLayerList.AddRange(Array(node["hiddenLayers"]).Select(n => model.HostLayers[Str(n)] ?? throw Missing("layer", n)));
            foreach (var n in Array(node["hiddenEntities"]))
                page.HiddenEntityList.Add(n.GetValueKind() == JsonValueKind.Number
                    ? model.HostEntities.Items[(int)Num(n)]
                    : model.HostEntities.Items.FirstOrDefault(e => e.Name == Str(n)) ?? throw Missing("entity", n));
            model.HostPages.Load(page);
        }

        if (root["selectedPage"] is { } selected)
            model.HostPages.LoadSelected(model.HostPages[Str(selected)] ?? throw Missing("page", selected));
        ReadAttributes(model.ModelDictionaries, root["attributes"]);
    }

    /// <summary>Writes the definition as a model file: its entities at the top level, with the definitions, materials and
    /// layers they use.</summary>
    public static void WriteDefinition(HostComponentDefinition definition, string path) =>
        Write(definition.Entities, definition.Model, WriteAttributes(definition.AttributeDictionaries), path);

    /// <summary>Writes the model's entities, with the definitions, materials and layers they use, and the model's attributes.</summary>
    public static void WriteModel(HostModel model, string path) => Write(model.HostEntities, model, WriteAttributes(model.AttributeDictionaries), path);

    /// <summary>
    /// Only materials, the layers other than Layer0, definitions, top-level entities and attributes
    /// are written. Scenes, the camera, shadow info, rendering options, section planes, layer
    /// folders and each layer's folder are left out, whereas a model saved by SketchUp keeps them,
    /// so reading such a file back loses all of these.
    /// </summary>
    private static void Write(HostEntities source, HostModel model, JsonObject? attributes, string path)
    {
        var definitions = new Dictionary<HostComponentDefinition, JsonObject>();
        var materials = new HashSet<HostMaterial>();
        var layers = new HashSet<HostLayer>();
        var entities = WriteEntities(source, definitions, materials, layers);
        var root = new JsonObject
        {
            ["materials"] = new JsonArray(materials.Select(WriteMaterial).ToArray<JsonNode?>()),
            ["layers"] = new JsonArray(layers.Where(l => l != model.HostLayers.Layer0)
                .Select(l => (JsonNode?)new JsonObject { ["name"] = l.Name, ["visible"] = l.IsVisible }).ToArray()),
            ["definitions"] = new JsonArray(definitions.Values.ToArray<JsonNode?>()),
            ["entities"] = entities
        };
        if (attributes != null)
            root["attributes"] = attributes;
        File.WriteAllText(path, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }

    private static void ReadEntities(HostModel model, HostEntities entities, JsonNode? list)
    {
        foreach (var node in Array(list))
        {
            HostDrawingElement element;
            switch (Str(node["type"]))
            {
                case "face":
                    // A face is built from one loop of points only, so the faces with holes that
                    // SketchUp allows cannot be expressed in this format.
                    var face = new HostFace(model, Array(node["points"]).Select(Vec).ToArray(),
                        node["uvs"] is JsonArray uvs ? uvs.Select(uv => new dvec2(Num(uv![0]), Num(uv[1]))).ToArray() : null);
                    face.LoadBackMaterial(Material(model, node["backMaterial"]));
                    element = face;
                    break;
                case "edge":
                    var points = Array(node["points"]).Select(Vec).ToArray();
                    element = new HostEdge(model, points[0], points[1]);
                    break;
                case "instance":
                    var name = Str(node["definition"]);
                    var definition = model.HostDefinitions.FirstOrDefault(d => d.Name == name) ?? throw Missing("definition", node["definition"]);
                    element = new HostComponentInstance(model, definition, Matrix(node["transformation"]));
                    break;
                case "group":
                    var groupDefinition = new HostComponentDefinition(model, $"Group#{model.HostDefinitions.Count}");
                    model.LoadDefinition(groupDefinition);
                    ReadEntities(model, groupDefinition.Entities, node["entities"]);
                    element = new HostGroup(model, groupDefinition, Matrix(node["transformation"]));
                    break;
                default:
                    throw new InvalidDataException($"Unknown entity type {node["type"]}");
            }

            element.Name = node["name"]?.GetValue<string>() ?? "";
            element.Load(Bool(node["hidden"], false), Material(model, node["material"]),
                node["layer"] is { } layer ? model.HostLayers[Str(layer)] ?? throw Missing("layer", layer) : null);
            ReadAttributes(element.Dictionaries, node["attributes"]);
            entities.Load(element);
        }
    }

    private static JsonArray WriteEntities(HostEntities entities, Dictionary<HostComponentDefinition, JsonObject> definitions, HashSet<HostMaterial> materials, HashSet<HostLayer> layers)
    {
        var list = new JsonArray();
        foreach (var element in entities.Items)
        {
            var node = new JsonObject();
            switch (element)
            {
                case HostFace face:
                    node["type"] = "face";
                    node["points"] = new JsonArray(face.Vertices.Select(Write).ToArray<JsonNode?>());
                    if (face.UVs is { } uvs)
                        node["uvs"] = new JsonArray(uvs.Select(uv => (JsonNode?)new JsonArray(uv.x, uv.y)).ToArray());
                    if (face.BackMaterial is { } back)
                        node["backMaterial"] = Use(materials, back).Name;
                    break;
                case HostEdge edge:
                    node["type"] = "edge";
                    node["points"] = new JsonArray(Write(edge.Start), Write(edge.End));
                    break;
                case HostGroup group:
                    node["type"] = "group";
                    node["entities"] = WriteEntities(group.Definition.Entities, definitions, materials, layers);
                    node["transformation"] = Write(group.Transformation);
                    break;
                case HostComponentInstance instance:
                    node["type"] = "instance";
                    if (!definitions.ContainsKey(instance.Definition))
                    {
                        // Nested definitions first: a definition is listed after the ones it uses.
                        var definitionNode = new JsonObject { ["name"] = instance.Definition.Name };
                        definitionNode["entities"] = WriteEntities(instance.Definition.Entities, definitions, materials, layers);
                        if (WriteAttributes(instance.Definition.AttributeDictionaries) is { } definitionAttributes)
                            definitionNode["attributes"] = definitionAttributes;
                        definitions[instance.Definition] = definitionNode;
                    }

                    node["definition"] = instance.Definition.Name;
                    node["transformation"] = Write(instance.Transformation);
                    break;
                default:
                    // Elements other than faces, edges, groups and component instances, such as
                    // section planes, are skipped and leave nothing in the output.
                    continue;
            }

            if (element.Name != "")
                node["name"] = element.Name;
            if (element.Material is { } material)
                node["material"] = Use(materials, material).Name;
            layers.Add(element.Layer);
            if (element.Layer != element.Model.HostLayers.Layer0)
                node["layer"] = element.Layer.Name;
            if (element.Hidden)
                node["hidden"] = true;
            if (WriteAttributes(element.AttributeDictionaries) is { } attributes)
                node["attributes"] = attributes;
            list.Add(node);
        }

        return list;
    }

    private static JsonNode WriteMaterial(HostMaterial material)
    {
        var node = new JsonObject
        {
            ["name"] = material.Name,
            ["color"] = new JsonArray(Math.Round(material.Color.x * 255), Math.Round(material.Color.y * 255), Math.Round(material.Color.z * 255)),
            ["alpha"] = material.Alpha
        };
        if (material.Texture is { } texture)
            node["texture"] = new JsonObject
            {
                ["file"] = texture.FileName, ["width"] = texture.ImageWidth, ["height"] = texture.ImageHeight,
                ["pixels"] = Convert.ToBase64String(texture.Rgba), ["sizeInches"] = new JsonArray(texture.Width, texture.Height)
            };
        if (WriteAttributes(material.AttributeDictionaries) is { } attributes)
            node["attributes"] = attributes;
        return node;
    }

    private static JsonObject? WriteAttributes(IAttributeDictionaries? dictionaries)
    {
        if (dictionaries is null)
            return null;
        var node = new JsonObject();
        foreach (var dictionary in dictionaries)
            node[dictionary.Name] = new JsonObject(dictionary.GetKeys().Select(k => KeyValuePair.Create(k, (JsonNode?)dictionary[k])));
        return node;
    }

    private static void ReadAttributes(HostAttributeDictionaries dictionaries, JsonNode? node)
    {
        if (node is not JsonObject dictionaryNodes)
            return;
        foreach (var (name, values) in dictionaryNodes)
        {
            var dictionary = dictionaries.Load(name);
            foreach (var (key, value) in values!.AsObject())
                dictionary.Load(key, Str(value));
        }
    }

    private static HostMaterial Use(HashSet<HostMaterial> materials, HostMaterial material)
    {
        materials.Add(material);
        return material;
    }

    private static HostCamera Camera(JsonObject node) =>
        new(Vec(node["eye"]), Vec(node["target"]), node["up"] is { } up ? Vec(up) : dvec3.UnitZ, Bool(node["perspective"], true),
            node["fieldOfView"] is { } fov ? Num(fov) : 35, node["height"] is { } height ? Num(height) : 100);

    private static HostMaterial? Material(HostModel model, JsonNode? name) =>
        name is null ? null : model.HostMaterials[Str(name)] ?? throw Missing("material", name);

    private static HostLayerFolder? Folder(HostModel model, JsonNode? name) =>
        name is null ? null : model.HostLayers.Folders.FirstOrDefault(f => f.Name == Str(name)) ?? throw Missing("layer folder", name);

    private static dmat4 Matrix(JsonNode? node)
    {
        if (node is null)
            return dmat4.Identity;
        var m = Array(node).Select(Num).ToArray();
        if (m.Length != 16)
            throw new InvalidDataException("A transformation has 16 numbers");
        return new dmat4(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8], m[9], m[10], m[11], m[12], m[13], m[14], m[15]);
    }

    private static JsonArray Write(dmat4 m) => new(m.m00, m.m01, m.m02, m.m03, m.m10, m.m11, m.m12, m.m13, m.m20, m.m21, m.m22, m.m23, m.m30, m.m31, m.m32, m.m33);

    private static JsonNode Write(dvec3 v) => new JsonArray(v.x, v.y, v.z);

    private static dvec3 Vec(JsonNode? node) => new(Num(node![0]), Num(node[1]), Num(node[2]));

    private static IEnumerable<JsonNode> Array(JsonNode? node) => node is JsonArray array ? array.Select(n => n!) : [];

    private static double Num(JsonNode? node) => node!.GetValue<double>();

    private static string Str(JsonNode? node) => node?.GetValue<string>() ?? throw new InvalidDataException("A name or value is missing");

    private static bool Bool(JsonNode? node, bool fallback) => node?.GetValue<bool>() ?? fallback;

    private static InvalidDataException Missing(string what, JsonNode? name) => new($"Unknown {what} {name?.ToJsonString()}");
}

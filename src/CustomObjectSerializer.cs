/*
 * Converts CAD custom objects (lights, sounds and external documents) to and from the attribute
 * records stored on component definitions, and lights and sounds to exported model content. Write
 * serializes the object and hands the record to the matching attribute serializer. It then
 * replaces the definition's geometry with a proxy shape and sets its scaling behaviour. Read
 * probes the three attribute serializers in turn and rebuilds the object from the first record
 * found. Paired private Serialize and ToCustomObject overloads do the field mapping, converting
 * some light lengths between meters and inches; an external document stores only its file path,
 * and its geometry is the bounding box of the model it names.
 */
using System;
using Eltador.Cad.CustomObjects;
using Eltador.Sketchup.Plugin.CustomObjects;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.Plugin.Tools;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.UnitConversion;
using GlmSharp;

namespace Eltador.Sketchup.Plugin
{
    public class CustomObjectSerializer
    {
        private readonly SerializedLightAttributesSerializer _lightAttributesSerializer;
        private readonly SerializedSoundAttributesSerializer _soundAttributesSerializer;
        private readonly SerializedExternalDocumentAttributesSerializer _externalDocumentAttributesSerializer;
        /// <summary>
        /// Supplies a strategy per object whose proxy geometry replaces a definition's entities in
        /// Write.
        /// </summary>
        private readonly ICustomObjectStrategyFactory _customObjectStrategyFactory;
        /// <summary>
        /// Loads the referenced model file so that its bounds can be measured for external
        /// documents.
        /// </summary>
        private readonly ISketchupNativeModelLoader _nativeModelLoader;
        public CustomObjectSerializer(
            SerializedLightAttributesSerializer lightAttributesSerializer,
            SerializedSoundAttributesSerializer soundAttributesSerializer,
            SerializedExternalDocumentAttributesSerializer externalDocumentAttributesSerializer,
            ICustomObjectStrategyFactory customObjectStrategyFactory,
            ISketchupNativeModelLoader nativeModelLoader)
        {
            _lightAttributesSerializer = lightAttributesSerializer;
            _soundAttributesSerializer = soundAttributesSerializer;
            _externalDocumentAttributesSerializer = externalDocumentAttributesSerializer;
            _customObjectStrategyFactory = customObjectStrategyFactory;
            _nativeModelLoader = nativeModelLoader;
        }

        /// <summary>
        /// Only lights and sounds have an exported form; an ExternalDocument or any other type
        /// reaches the default branch and throws ArgumentOutOfRangeException carrying the object
        /// itself.
        /// </summary>
        public ExportedModelContent ToContent(CustomObject data)
        {
            switch (data)
            {
                case Cad.CustomObjects.Light light:
                    var serializedLight = Serialize(light);
                    return serializedLight.ConvertToExportedLight();
                case Cad.CustomObjects.Sound sound:
                    var serializedSound = Serialize(sound);
                    return serializedSound.ConvertToExportedSound();
                default:
                    throw new ArgumentOutOfRangeException(nameof(data), data, null);
            }
        }

        /// <summary>
        /// Attributes are written before the geometry is replaced, and an unsupported type throws
        /// before the definition is touched at all.
        /// </summary>
        public void Write(IComponentDefinition definition, CustomObject data)
        {
            switch (data)
            {
                case Cad.CustomObjects.Light light:
                    var serializedLight = Serialize(light);
                    _lightAttributesSerializer.WriteTo(definition, serializedLight);
                     // The strategy builds a proxy mesh from the light itself, and
                     // ClearAndAddFaces puts that mesh in place of everything the definition held.
                     var proxyGeometryForLight = _customObjectStrategyFactory.CreateStrategy(light).CreateProxyGeometry();
                    definition.Entities.ClearAndAddFaces(proxyGeometryForLight.Vertices, proxyGeometryForLight.Indices);
                    // The proxy geometry shouldn't be able to change its shape during any transformation since this will change the correct illumination of the light
                    definition.Behavior.NoScaleMask = ScaleMask.All;
                    break;
                case Cad.CustomObjects.Sound sound:
                    var serializedSound = Serialize(sound);
                    _soundAttributesSerializer.WriteTo(definition, serializedSound);
                    var proxyGeometryForSound = _customObjectStrategyFactory.CreateStrategy(sound).CreateProxyGeometry();
                    definition.Entities.ClearAndAddFaces(proxyGeometryForSound.Vertices, proxyGeometryForSound.Indices);
                    // The proxy geometry shouldn't be able to change its shape during any transformation since this will change the correct audibility area of the sound
                    definition.Behavior.NoScaleMask = ScaleMask.All & ~ScaleMask.Uniform;
                    // Only the sound proxy is set to turn toward the camera; the light branch
                    // leaves this flag as it was.
                    definition.Behavior.AlwaysFaceCamera = true;
                    break;
                case Cad.CustomObjects.ExternalDocument externalDocument:
                    var externalDocumentFilepath = Serialize(externalDocument);
                    _externalDocumentAttributesSerializer.WriteTo(definition, externalDocumentFilepath);
                    // The geometry comes from the referenced file rather than from a strategy, so
                    // the file must be loadable at this point or Write fails after the attribute
                    // is already stored.
                    RewriteExternalDocumentDefinition(definition, externalDocument);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(data));
            }
        }

        /// <summary>
        /// Being public, it can be called on its own to refresh the geometry from the file without
        /// touching the stored attribute. The loaded model is disposed as soon as its bounds are
        /// read, and the definition ends up with no faces, only the edges of the box from min to
        /// max.
        /// </summary>
        public void RewriteExternalDocumentDefinition(IComponentDefinition definition, Cad.CustomObjects.ExternalDocument document)
        {
            Tuple<dvec3, dvec3> GetBounds(string filename)
            {
                using IModel model = _nativeModelLoader.LoadModel(filename);
                return model.Bounds;
            }

            // A failure to load the file surfaces here, before the existing entities are cleared,
            // so the old geometry stays in place.
            var (min, max) = GetBounds(document.Filepath);
            definition.Entities.ClearAndAddFaces(Array.Empty<dvec3>(), Array.Empty<int>());
            definition.Entities.AddBoundingBoxEdges(min, max);
        }

        /// <summary>
        /// The probing order sets precedence: a definition that carries both light and sound
        /// attributes is read as a light. Null is returned when none of the three records is
        /// present.
        /// </summary>
        public CustomObject? Read(IComponentDefinition definition)
        {
            var light = _lightAttributesSerializer.ReadFrom(definition);
            if (light != null)
                return ToCustomObject(light);

            var sound = _soundAttributesSerializer.ReadFrom(definition);
            if (sound != null)
                return ToCustomObject(sound);

            var externalDocument = _externalDocumentAttributesSerializer.ReadFrom(definition);
            if (externalDocument != null)
                return ToCustomObject(externalDocument);

            return null;
        }

        /// <summary>
        /// Maps each serialized light back to its CAD type. Disk radius, linear length and
        /// rectangular length and width are converted from inches to meters. The single Luminosity
        /// field becomes LuminousPower for disk and rectangular lights and LuminousIntensity for
        /// the others. Any other record type throws.
        /// </summary>
        private static Cad.CustomObjects.Light ToCustomObject(SerializedLight light)
        {
            return light switch
            {
                SerializedDiskLight diskLight => new Cad.CustomObjects.DiskLight
                {
                    LuminousPower = diskLight.Luminosity,
                    LightSourceRadius = LengthUnitConverter.InchToMeter(diskLight.LightSourceRadius)
                },
                SerializedIesLight iesLight => new Cad.CustomObjects.IesLight
                {
                    LuminousIntensity = iesLight.Luminosity,
                    IesFileContent = iesLight.IesData,
                    FilenameHint = iesLight.OriginalIesFile
                },
                SerializedLinearLight linearLight => new Cad.CustomObjects.LinearLight
                {
                    LuminousIntensity = linearLight.Luminosity,
                    Length = LengthUnitConverter.InchToMeter(linearLight.Length)
                },
                SerializedPointLight pointLight => new Cad.CustomObjects.SphericalLight
                {
                    LuminousIntensity = pointLight.Luminosity,
                    LightSourceRadius = pointLight.LightSourceRadius
                },
                SerializedRectangularLight rectangularLight => new Cad.CustomObjects.RectangularLight
                {
                    LuminousPower = rectangularLight.Luminosity,
                    Length = LengthUnitConverter.InchToMeter(rectangularLight.Length),
                    Width = LengthUnitConverter.InchToMeter(rectangularLight.Width)
                },
                SerializedSpotLight spotLight => new Cad.CustomObjects.SpotLight
                {
                    LuminousIntensity = spotLight.Luminosity,
                    BeamAngle = spotLight.BeamAngle
                },
                _ => throw new ArgumentOutOfRangeException(nameof(light))
            };
        }

        /// <summary>
        /// This is the inverse of the mapping above: SphericalLight is stored as
        /// SerializedPointLight, and the same fields go from meters to inches. A light subtype not
        /// listed here throws, and Write and ToContent let that exception propagate.
        /// </summary>
        private static SerializedLight Serialize(Cad.CustomObjects.Light light)
        {
            return light switch
            {
                Cad.CustomObjects.DiskLight diskLight => new SerializedDiskLight
                {
                    Luminosity = diskLight.LuminousPower,
                    LightSourceRadius = LengthUnitConverter.MeterToInch(diskLight.LightSourceRadius)
                },
                Cad.CustomObjects.IesLight iesLight => new SerializedIesLight
                {
                    Luminosity = iesLight.LuminousIntensity,
                    IesData = iesLight.IesFileContent,
                    OriginalIesFile = iesLight.FilenameHint
                },
                Cad.CustomObjects.LinearLight linearLight => new SerializedLinearLight
                {
                    Luminosity = linearLight.LuminousIntensity,
                    Length = LengthUnitConverter.MeterToInch(linearLight.Length)
                },
                Cad.CustomObjects.RectangularLight rectangularLight => new SerializedRectangularLight
                {
                    Luminosity = rectangularLight.LuminousPower,
                    Length = LengthUnitConverter.MeterToInch(rectangularLight.Length),
                    Width = LengthUnitConverter.MeterToInch(rectangularLight.Width)
                },
                Cad.CustomObjects.SphericalLight pointLight => new SerializedPointLight
                {
                    Luminosity = pointLight.LuminousIntensity,
                    LightSourceRadius = pointLight.LightSourceRadius
                },
                Cad.CustomObjects.SpotLight spotLight => new SerializedSpotLight
                {
                    Luminosity = spotLight.LuminousIntensity,
                    BeamAngle = spotLight.BeamAngle
                },
                _ => throw new ArgumentOutOfRangeException(nameof(light))
            };
        }

        /// <summary>
        /// Sound fields are copied one to one with no unit conversion; only the file field's name
        /// differs between the two types.
        /// </summary>
        private static Cad.CustomObjects.Sound ToCustomObject(SerializedSound sound)
        {
            return new Cad.CustomObjects.Sound
            {
                Volume = sound.Volume,
                SoundFilepath = sound.SoundFile,
                DistanceAtFullVolume = sound.DistanceAtFullVolume,
                DistanceAtZeroVolume = sound.DistanceAtZeroVolume,
            };
        }

        private static SerializedSound Serialize(Cad.CustomObjects.Sound sound)
        {
            return new SerializedSound
            {
                Volume = sound.Volume,
                SoundFile = sound.SoundFilepath,
                DistanceAtFullVolume = sound.DistanceAtFullVolume,
                DistanceAtZeroVolume = sound.DistanceAtZeroVolume,
            };
        }

        /// <summary>
        /// The stored string is the whole record; it becomes the Filepath and nothing else is
        /// restored.
        /// </summary>
        private static Cad.CustomObjects.ExternalDocument ToCustomObject(string externalDocument)
        {
            return new Cad.CustomObjects.ExternalDocument
            {
                Filepath = externalDocument
            };
        }

        private static string Serialize(Cad.CustomObjects.ExternalDocument externalDocument)
        {
            return externalDocument.Filepath;
        }
    }
}

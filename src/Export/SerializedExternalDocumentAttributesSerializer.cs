/*
 * Stores the file name of an external document in an attribute dictionary on a component
 * definition and resolves it again on read. WriteTo saves the string as given. ReadFrom returns
 * the string unchanged when it is empty, rooted or holds invalid path characters. Otherwise it
 * tries the string relative to the definition's file and then to the model's file, returning the
 * first existing candidate or else the raw string.
 */
using System.Collections.Generic;
using System.IO;
using Eltador.FileSystem;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

/// <summary>
/// Serializes and deserializes the attributes of package instances that represent external documents.
/// </summary>
public class SerializedExternalDocumentAttributesSerializer
{
    public const string DictionaryName = "Eltador.Proxy";
    public const string DataKey = "FileName";

    private readonly IFileSystemProvider _fileSystemProvider;
    private readonly char[] _invalidChars = Path.GetInvalidPathChars();

    public SerializedExternalDocumentAttributesSerializer(IFileSystemProvider fileSystemProvider)
    {
        _fileSystemProvider = fileSystemProvider;
    }

    /// <summary>
    /// Any exception during resolution falls back to the stored string, so callers only get null
    /// when nothing is stored.
    /// </summary>
    public string ReadFrom(IComponentDefinition definition)
    {
        // Path is just appended to the Base Path
        string path = definition.AttributeDictionary(DictionaryName, false)?[DataKey];
        try
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }

            // Strings with invalid path characters are returned before any Path method can throw
            // on them.
            if (path.IndexOfAny(_invalidChars) >= 0)
            {
                return path;
            }

            if (Path.IsPathRooted(path))
            {
                return path;
            }

            // Candidates are tried in order and the first existing file wins; for example, a
            // stored "a/b.skp" with the model at "/x/m.skp" checks "/x/a/b.skp".
            foreach (var targetRealPath in GetRelativeTargetPaths(definition))
            {
                if (string.IsNullOrEmpty(targetRealPath) || targetRealPath.IndexOfAny(_invalidChars) >= 0)
                {
                    continue;
                }

                string containingDirectory = Path.GetDirectoryName(targetRealPath);
                // GetDirectoryName yields null for a root path, which leaves no directory to
                // combine with.
                if (containingDirectory == null)
                {
                    continue;
                }

                string candidate = Path.Combine(containingDirectory, path);
                if (_fileSystemProvider.Exists(candidate))
                {
                    return candidate;
                }
            }
            
            return path;
        }
        catch
        {
            return path;
        }
    }

    /// <summary>
    /// Being lazy, this reads the model's path only when the definition's path produced no existing
    /// file.
    /// </summary>
    private IEnumerable<string> GetRelativeTargetPaths(IComponentDefinition definition)
    {
        // If we are reading from an SKP file, definition.Path is set
        yield return definition.Path;
        
        // If we are reading from the Sketchup model, definition.Path is not set
        yield return definition.Model.Path;
    }

    /// <summary>
    /// Overwrites any earlier value, creating the dictionary if needed; path resolution happens
    /// only on read.
    /// </summary>
    public void WriteTo(IComponentDefinition definition, string externalDocumentFile)
    {
        definition.AttributeDictionary(DictionaryName, true)[DataKey] = externalDocumentFile;
    }
}

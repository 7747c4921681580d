// Stand-in for the renderer's CAD interface library: a reference to an external model file.
namespace Eltador.Cad.CustomObjects;

public record ExternalDocument : CustomObject
{
    public string Filepath { get; init; }
}

// Stand-in for the renderer's CAD interface library: an open document (model) of the host.
namespace Eltador.Cad.Documents;

public interface ICadDocument
{
    long UniqueId { get; }
    string? Name { get; }
    string? Filepath { get; }
    bool SupportsEmbeddedData { get; }
    bool IsAccessible { get; }
    bool IsClosed { get; }
    void Close();
    void VerifyAccess();
}

// Stand-in for the renderer's remote link: the server end of the link (placeholder: the stand-in renderer runs in process).
namespace Eltador.Cad.Remote;

public class RemoteCadServer;

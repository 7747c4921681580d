// Stand-in for the renderer's remote link: restarts the link after the renderer went away (nothing calls it in process).
namespace Eltador.Cad.Remote;

public interface ICadConnectionRestartDispatcher;

// Stand-in for the renderer's remote link: restarts the link after the renderer went away (placeholder: nothing calls it).
namespace Eltador.Cad.Remote;

public class CadConnectionRestartDispatcher : ICadConnectionRestartDispatcher;

// Stand-in for the maker's core library: event args of events that are raised and awaited with InvokeAsync.
namespace Eltador;

public class AsyncEventArgs : EventArgs
{
}

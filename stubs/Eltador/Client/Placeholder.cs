// Stand-in for the maker's client library: nothing of it is used; this marker only makes the namespace exist for a using.
namespace Eltador.Client;

internal static class Placeholder
{
}

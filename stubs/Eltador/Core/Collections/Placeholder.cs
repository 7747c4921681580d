// Stand-in for the maker's core collections: nothing of it is used; this marker only makes the namespace exist for a using.
namespace Eltador.Core.Collections;

internal static class Placeholder
{
}

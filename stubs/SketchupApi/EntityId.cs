// Stand-in for the SketchUp host API: an entity's id, unique within the host session (Ruby Entity#entityID).
namespace Eltador.Sketchup.SketchupApi;

public readonly record struct EntityId(int Value)
{
    public static implicit operator long(EntityId id) => id.Value;

    public override string ToString() => Value.ToString();
}

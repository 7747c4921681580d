/*
 * Returns the ICustomObjectStrategy for a given custom object's data.
 */
using Eltador.Cad.CustomObjects;

namespace Eltador.Sketchup.Plugin.Tools
{
	public interface ICustomObjectStrategyFactory
	{
		ICustomObjectStrategy CreateStrategy(CustomObject data);
	}
}

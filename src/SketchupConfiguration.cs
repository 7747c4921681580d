/*
 * Reports fixed Sketchup capabilities: no RPC, no BIM, no CAD input during export, and a localized
 * view name.
 */
using Eltador.Cad;
using Eltador.Localization;

namespace Eltador.Sketchup.Plugin;

public class SketchupConfiguration : ICadConfiguration
{
    public bool HasRpcSupport => false;

    public bool IsBimSupported => false;

    public string NameForViews => SketchUp.View_Name;

    public bool AllowCadInputDuringExport => false;
}

// Stand-in for the renderer's remote link: the renderer's live viewport, which prints one line per call it receives.
using Eltador.Cad.RenderingSync;
using Eltador.Cad.Views;
using static Eltador.Cad.Remote.RendererConsole;

namespace Eltador.Cad.Remote;

using Eltador.Cad.ExportedWorld;

public class PrintingLiveViewport : ILiveViewport
{
    public void InitializeContext(ViewportContext context, ViewContent content, bool reset)
    {
        var parts = new List<string> { $"document '{context.Document?.Name}'" };
        if (context.View is { } view)
        {
            parts.Add($"view '{view.Name}'");
        }

        parts.Add($"reset {reset}");
        if (content.World is { } world)
        {
            parts.Add($"world {Describe(world)}");
        }

        if (content.Camera is { } camera)
        {
            parts.Add($"camera {Describe(camera)}");
        }

        if (content.SunPosition is { } sunPosition)
        {
            parts.Add($"sun {Describe(sunPosition)}");
        }

        if (content.SectionPlane is { } sectionPlane)
        {
            parts.Add($"section plane {Describe(sectionPlane)}");
        }

        Print($"InitializeContext: {string.Join("; ", parts)}");
    }

    public void SetWorld(ExportedWorld world) => Print($"SetWorld: {Describe(world)}");

    public void SetCamera(Camera camera) => Print($"SetCamera: {Describe(camera)}");

    public void SetSunPosition(SunPosition sunPosition) => Print($"SetSunPosition: {Describe(sunPosition)}");

    public void SetCameraSyncState(bool enabled) => Print($"SetCameraSyncState: {enabled}");

    public void SetSectionPlane(SectionPlane sectionPlane) => Print($"SetSectionPlane: {Describe(sectionPlane)}");

    public void SetViewportResolution(int width, int height) => Print($"SetViewportResolution: {width}x{height}");

    public IExportProgress StartExport()
    {
        Print("StartExport");
        return new PrintingExportProgress();
    }

    public void FinishExport() => Print("FinishExport");

    public void SetAreLiveUpdatesRequested(bool areLiveUpdatesRequested) => Print($"SetAreLiveUpdatesRequested: {areLiveUpdatesRequested}");

    /// <summary>Counts what the renderer draws: every use of a definition counts, hidden parts do not.</summary>
    private static string Describe(ExportedWorld world)
    {
        var counts = new Dictionary<ExportedDefinition, (int Instances, int Faces, int Triangles, int Hidden, int Lights, int Sounds)>(ReferenceEqualityComparer.Instance);

        (int Instances, int Faces, int Triangles, int Hidden, int Lights, int Sounds) Count(ExportedDefinition definition)
        {
            if (counts.TryGetValue(definition, out var known))
            {
                return known;
            }

            var visibleFaces = definition.Faces.Where(f => !f.IsHidden).ToArray();
            var result = (Instances: 0, Faces: visibleFaces.Length, Triangles: visibleFaces.Sum(f => f.TriangleIndices.Length / 3),
                Hidden: definition.Faces.Length - visibleFaces.Length,
                Lights: definition.Content is ExportedLight ? 1 : 0, Sounds: definition.Content is ExportedSound ? 1 : 0);
            foreach (var instance in definition.SubInstances)
            {
                if (instance.IsHidden)
                {
                    result.Hidden++;
                    continue;
                }

                var sub = Count(instance.Definition);
                result = (result.Instances + 1 + sub.Instances, result.Faces + sub.Faces, result.Triangles + sub.Triangles,
                    result.Hidden + sub.Hidden, result.Lights + sub.Lights, result.Sounds + sub.Sounds);
            }

            counts[definition] = result;
            return result;
        }

        var total = world.Geometry is { } root ? Count(root.Definition) : default;
        return $"{total.Instances} instances, {total.Faces} faces, {total.Triangles} triangles, {world.Materials?.Materials.Count ?? 0} materials, " +
               $"{total.Lights} lights, {total.Sounds} sounds, {total.Hidden} hidden";
    }

    private static string Describe(Camera camera) =>
        (camera.IsPerspective ? $"perspective fov {Format(camera.FieldOfView)}" : $"parallel height {Format(camera.OrthographicHeight)}") +
        $", position {Format(camera.Position)}, target {Format(camera.Target)}, up {Format(camera.Up)}, aspect {Format(camera.AspectRatio)}";

    private static string Describe(SunPosition sunPosition) => sunPosition switch
    {
        PlaceAndTimeSunPosition p =>
            $"latitude {Format(p.Location?.Latitude ?? 0)}, longitude {Format(p.Location?.Longitude ?? 0)}, time {p.Time:yyyy-MM-dd HH:mm}, north {Format(p.NorthAngle)}",
        _ => sunPosition.ToString()
    };

    private static string Describe(SectionPlane sectionPlane) => sectionPlane switch
    {
        NoSectionPlane => "none",
        ExplicitSectionPlane p => $"normal {Format(p.SectionPlane.xyz)}, d {Format(p.SectionPlane.w)}",
        _ => sectionPlane.ToString()!
    };
}

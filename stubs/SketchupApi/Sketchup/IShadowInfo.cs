// Stand-in for the SketchUp host API: the shadow settings of a model or page (Ruby Sketchup::ShadowInfo): time and place of the sun.
namespace Eltador.Sketchup.SketchupApi.Sketchup;

public interface IShadowInfo
{
    /// <summary>The shadow time, local clock time of the location (Kind unspecified), as SketchUp shows it.</summary>
    DateTime Time { get; set; }

    /// <summary>Degrees, north positive.</summary>
    double Latitude { get; }

    /// <summary>Degrees, east positive.</summary>
    double Longitude { get; }

    /// <summary>Degrees the model's north is turned from the Y axis.</summary>
    double NorthAngle { get; }

    void AddObserver(IShadowInfoObserver observer);

    void RemoveObserver(IShadowInfoObserver observer);
}

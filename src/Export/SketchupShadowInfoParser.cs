using Eltador.Cad;
using Eltador.Cad.Views;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin.Export;

public class SketchupShadowInfoParser : ISketchupShadowInfoParser
{
    /// <summary>
    /// The shadow time is the local clock time of the model's place, as the renderer expects it.
    /// </summary>
    public PlaceAndTimeSunPosition ParseSunPosition(IShadowInfo shadowInfo)
    {
        return new PlaceAndTimeSunPosition
        {
            Location = ParseGeoLocation(shadowInfo),
            Time = shadowInfo.Time,
            NorthAngle = shadowInfo.NorthAngle
        };
    }

    public GeoLocation ParseGeoLocation(IShadowInfo shadowInfo)
    {
        return new GeoLocation { Latitude = shadowInfo.Latitude, Longitude = shadowInfo.Longitude };
    }
}

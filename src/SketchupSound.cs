/*
 * Reports auralization as supported and declares the sound placement event, which this class never
 * raises.
 */
using System;
using Eltador.Cad.Sounds;
namespace Eltador.Sketchup.Plugin
{
	public class SketchupSound : ICadSound
	{
		public event EventHandler<SoundSourcePlacementRequestedEventArgs> SoundSourcePlacementRequested;
		public bool IsAuralizationSupported => true;
	}
}

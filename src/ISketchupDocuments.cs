/*
 * Extends the Cad documents contract with document lookup by SketchUp model, a check for closed
 * documents and events raised while documents open or close.
 */
using System;
using Eltador.Cad.Documents;
using Eltador.Sketchup.SketchupApi.Sketchup;

namespace Eltador.Sketchup.Plugin
{
	public interface ISketchupDocuments : ICadDocuments
	{
		void CheckClosedDocuments();
		SketchupDocument GetDocument(IModel model);

		event EventHandler<DocumentOpenedEventArgs> DocumentOpening;
		event EventHandler<DocumentClosedEventArgs> DocumentClosing;
	}
}

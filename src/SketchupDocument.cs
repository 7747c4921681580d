using Eltador.Cad.Documents;
using Eltador.Localization;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Miscellaneous = Eltador.Localization.Miscellaneous;

namespace Eltador.Sketchup.Plugin;

/// <summary>
/// Represents a document in SketchUp.
/// </summary>
public class SketchupDocument : ICadDocument
{
	/// <summary>
	/// Construct a new instance.
	/// </summary>
	/// <param name="model">The Sketchup model handle of the document.</param>
	public SketchupDocument(IModel model)
	{
		Model = model;
		// The id is copied once at construction, so it stays available after the model handle
		// becomes invalid.
		UniqueId = model.UniqueId;
	}

	/// <summary>
	/// The SketchUp model handle of the document.
	/// </summary>
	public IModel Model { get; }

	/// <inheritdoc/>
	public long UniqueId { get; }

	/// <inheritdoc/>
	public string? Name { get; private set; }

	/// <inheritdoc/>
	public string? Filepath { get; private set; }

	/// <inheritdoc/>
	public bool SupportsEmbeddedData => true;

	/// <inheritdoc/>
	public bool IsAccessible => true;

	/// <inheritdoc/>
	public bool IsClosed { get; private set; }

	/// <inheritdoc/>
	public void Close()
	{
		// Close only sets a flag; from then on VerifyAccess throws even though the model handle
		// may still be valid.
		IsClosed = true;
	}

	/// <summary>
	/// Update the name and filepath from the model.
	/// </summary>
	/// <param name="model">The model handle from which to obtain the data.</param>
	public void Update(IModel model)
	{
		Name = model.Title;
		if (string.IsNullOrEmpty(Name))
		{
			// An empty or missing model title is shown as the localized untitled name, so Name is
			// never empty after Update.
			Name = Miscellaneous.Untitled_Name;
		}

		Filepath = model.Path;
	}

    /// <inheritdoc/>
    public void VerifyAccess()
    {
        // Access fails both after Close and when SketchUp has invalidated the model handle.
        if (IsClosed || !Model.IsValid)
        {
            throw new DocumentClosedException(this);
        }
    }
}

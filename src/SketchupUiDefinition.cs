/*
 * Turns each command definition into one host command object and adds it to both the toolbar and
 * the Extensions submenu, so the two entries share their title, icons, click handler and checked
 * state. A click runs the definition's async action, and a continuation logs the exception of a
 * faulted task. Availability queries read the checked state from the definition's function, and
 * they disable every command once DisableToolbarAfterCrash has set the crash flag. The toggle
 * commands replace the shared RenderingState record held by CurrentRenderingStateProvider. The
 * other commands forward to the dialog, library and license services injected in the constructor.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Eltador.IO;
using Eltador.Sketchup.SketchupApi.UI;
using Eltador.Sketchup.SketchupApi.Sketchup;
using Eltador.Threading;
using Eltador.Async;

namespace Eltador.Sketchup.Plugin
{
	/// <summary>
	/// Builds the Eltador toolbar and the Extensions &gt; Eltador submenu, which carry the same
	/// commands.
	/// </summary>
	public class SketchupUiDefinition
	{
		private readonly IUiFactory _factory;
		private readonly ISpecialPaths _specialPaths;
		private readonly ILogger _logger;
		
		private readonly SketchupRenderingSync _renderingSync;
		private readonly SketchupAssets _assets;
		private readonly SketchupMaterials _materials;
		private readonly SketchupUploadManagement _uploadManagement;
		private readonly SketchupSettings _settings;
		private readonly SketchupFeedbackDialog _feedbackDialog;
		private readonly SketchupAboutDialog _aboutDialog;
		private readonly SketchupLicense _license;
		private readonly SketchupCustomObjects _customObjects;
		private readonly CurrentRenderingStateProvider _renderingStateProvider;
		private readonly ICadDispatcher _dispatcher;
		private readonly ISketchup _sketchup;
		private readonly ISketchupDocuments _sketchupDocuments;
		private readonly ISynchronizedEventQueue _eventQueue;
		
		/// <summary>
		/// Only DisableToolbarAfterCrash sets this, to true, and nothing resets it.
		/// CheckAvailability reads it on every query, so after a crash all commands stay disabled.
		/// </summary>
		private bool _hasCrashed;
		
		/// <summary>
		/// Checked on every access. It decides the icon format, whether the active-document command
		/// is added, and whether the toolbar is restored after being filled.
		/// </summary>
		private static bool IsMacOS =>
#pragma warning disable CA1416
															   OperatingSystem.IsMacOS();
#pragma warning restore CA1416
		
		public SketchupUiDefinition(IUiFactory factory, ISpecialPaths specialPaths, ILogger logger,
			SketchupRenderingSync renderingSync, SketchupAssets assets, SketchupMaterials materials, SketchupUploadManagement uploadManagement, SketchupSettings settings, SketchupFeedbackDialog feedbackDialog, SketchupAboutDialog aboutDialog, SketchupLicense license,
			SketchupCustomObjects customObjects,
			CurrentRenderingStateProvider renderingStateProvider, ICadDispatcher dispatcher, ISketchup sketchup, ISketchupDocuments sketchupDocuments, ISynchronizedEventQueue eventQueue)
		{
			_factory = factory;
			_specialPaths = specialPaths;
			_logger = logger;
			_renderingSync = renderingSync;
			_assets = assets;
			_materials = materials;
			_uploadManagement = uploadManagement;
			_settings = settings;
			_feedbackDialog = feedbackDialog;
			_aboutDialog = aboutDialog;
			_license = license;
			_customObjects = customObjects;
			_renderingStateProvider = renderingStateProvider;
			_dispatcher = dispatcher;
			_sketchup = sketchup;
			_sketchupDocuments = sketchupDocuments;
			_eventQueue = eventQueue;
		}
		
		/// <summary>
		/// Creates the Eltador toolbar and submenu, and fills both with the same commands before
		/// Restore is called on macOS.
		/// </summary>
		public void CreateToolbar()
		{
			IToolbar toolbar = CreateEmptyToolbar("Eltador");
			IMenu menu = CreateEmptyMenu();

			AddCommands(toolbar, menu);
			
			if (IsMacOS)
			{
				toolbar.Restore();
			}
		}
		
		internal IToolbar CreateEmptyToolbar(string name)
		{
			return _factory.CreateToolbar(name);
		}

		internal IMenu CreateEmptyMenu()
		{
			return _factory.GetMenu("Extensions").AddSubmenu("Eltador");
		}
		
		/// <summary>
		/// The order of the AddCommand calls is the order users see. Separators are added to the
		/// toolbar and the menu at the same points, so both show the same groups. The
		/// active-document command exists only on macOS.
		/// </summary>
		private void AddCommands(IToolbar toolbar, IMenu menu)
		{
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.Start_Title,
				HelpText = Localization.Commands.Start_HelpText,
				IconName = "start.png",
				ExecuteAction = () =>
				{
					// Starting the renderer needs an active document; without one, a message box
					// is shown and a completed task is returned.
					if (IsDocumentOpen())
					{
						return _renderingSync.RequestStartRendererAsync();
					}
					
					_factory.CreateMessagebox(Localization.Commands.RequireOpenDocument);
					return Task.FromResult(0);
				}
			});
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.LiveUpdates_Title,
				HelpText = Localization.Commands.LiveUpdates_Enable_HelpText,
				IconName = "live_updates.png",
				ExecuteAction = () =>
				{
					// RenderingState is replaced, not changed in place: a copy with the
					// live-updates flag inverted is stored, so false becomes true. The old state's
					// live viewport, if there is one, then gets the value read back from the
					// provider, sent through the event queue.
					RenderingState state = _renderingStateProvider.CurrentState;
					_renderingStateProvider.CurrentState = state with { AreLiveUpdatesRequested = !state.AreLiveUpdatesRequested };
					state.LiveViewport?.SetAreLiveUpdatesRequested(_eventQueue, _renderingStateProvider.CurrentState.AreLiveUpdatesRequested);
					return Task.FromResult(0);
				},
				IsCheckedFunc = () => _renderingStateProvider.CurrentState.AreLiveUpdatesRequested
			});
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.CameraSync_Title,
				HelpText = string.Format(Localization.Commands.CameraSync_Enable_HelpText, Constants.Sketchup.BrandName),
				IconName = "synch_camera.png",
				ExecuteAction = () =>
				{
					// Only stores a copy with the camera sync flag inverted; unlike the
					// live-updates toggle, no viewport is told here.
					RenderingState state = _renderingStateProvider.CurrentState;
					_renderingStateProvider.CurrentState = state with { IsCameraSyncEnabled = !state.IsCameraSyncEnabled };
					return Task.FromResult(0);
				},
				IsCheckedFunc = () => _renderingStateProvider.CurrentState.IsCameraSyncEnabled
			});

			if (IsMacOS)
			{
				AddCommand(toolbar, menu, new CommandDefinition
				{
					Title = Localization.Commands.ActiveDocument_Title,
					HelpText = Localization.Commands.ActiveDocument_HelpText,
					IconName = "active_document.png",
					ExecuteAction = () =>
					{
						// Opening the document panel needs both an open document and a running
						// renderer. Failing either check shows the same message box.
						if (IsDocumentOpen() && _renderingStateProvider.CurrentState.IsRunning)
						{
							return _renderingSync.RequestOpenDocumentPanelAsync();
						}
						
						_factory.CreateMessagebox(Localization.Commands.ActiveDocument_RequireOpenDocumentAndRenderer);
						return Task.FromResult(0);
					}
				});
			}

			// The separator is added to both containers so the toolbar and menu groups stay
			// aligned.
			toolbar.AddSeparator();
			menu.AddSeparator();
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.SketchUp.Objects_Title,
				HelpText = Localization.SketchUp.Objects_HelpText,
				IconName = "eltador_objects.png",
				ExecuteAction = _customObjects.RequestOpenCustomObjectsDialogAsync
			});
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.AssetLibrary_Title,
				HelpText = string.Format(Localization.Commands.AssetLibrary_HelpText, Constants.Sketchup.BrandName),
				IconName = "asset_library.png",
				ExecuteAction = _assets.RequestOpenAssetLibraryAsync
			});
			
			// The material library, about and user area actions are wrapped in Task.Run. They
			// therefore start on a thread-pool thread, instead of running on the clicking thread
			// until their first await. The other actions are passed as method groups and run
			// directly on the clicking thread.
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.MaterialLibrary_Title,
				HelpText = string.Format(Localization.Commands.MaterialLibrary_HelpText, Constants.Sketchup.BrandName),
				IconName = "material_library.png",
				ExecuteAction = () => Task.Run(_materials.RequestOpenMaterialLibraryAsync)
			});
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.MaterialEditor_Title,
				HelpText = Localization.Commands.MaterialEditor_HelpText,
				IconName = "material_editor.png",
				ExecuteAction = _materials.RequestOpenMaterialEditorAsync
			});
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.UploadManagement_Title,
				HelpText = Localization.Commands.UploadManagement_HelpText,
				IconName = "upload_management.png",
				ExecuteAction = _uploadManagement.RequestOpenUploadManagementDialogAsync
			});

			toolbar.AddSeparator();
			menu.AddSeparator();
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.GeneralSettings_Title,
				HelpText = Localization.Commands.GeneralSettings_HelpText,
				IconName = "settings.png",
				ExecuteAction = _settings.RequestOpenGeneralSettingsDialogAsync
			});

			toolbar.AddSeparator();
			menu.AddSeparator();
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Feedback.Feedback_Title,
				HelpText = Localization.Commands.Feedback_HelpText,
				IconName = "feedback.png",
				ExecuteAction = _feedbackDialog.RequestOpenFeedbackDialogAsync
			});
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.About_Title,
				HelpText = Localization.Commands.About_HelpText,
				IconName = "about.png",
				ExecuteAction = () => Task.Run(_aboutDialog.RequestOpenAboutDialogAsync)
			});
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.BuyEltador_Title,
				HelpText = Localization.Commands.BuyEltador_HelpText,
				IconName = "shop.png",
				ExecuteAction = _license.RequestOpenEltadorStoreAsync

			});

			toolbar.AddSeparator();
			menu.AddSeparator();
			
			AddCommand(toolbar, menu, new CommandDefinition
			{
				Title = Localization.Commands.UserArea_Title,
				HelpText = Localization.Commands.UserArea_HelpText,
				IconName = "user_area.png",
				ExecuteAction = () => Task.Run(_license.RequestOpenUserAreaAsync)
			});
		}

		/// <summary>
		/// Creates a single command object and adds that same instance to the toolbar and to the
		/// menu.
		/// </summary>
		private void AddCommand(IToolbar toolbar, IMenu menu, CommandDefinition command)
		{
			ICommand uiCommand = CreateUiCommand(command);
			
			toolbar.AddItem(uiCommand);
			menu.AddItem(uiCommand);
		}
		
		/// <summary>
		/// Outside macOS, the definition's icon extension is swapped for .svg, so start.png becomes
		/// start.svg; on macOS the PNG name is used as given.
		/// </summary>
		private ICommand CreateUiCommand(CommandDefinition command)
		{
			// On macOS, only PNGs and 28x28 are allowed as icons
			string originalIconName = IsMacOS ? command.IconName : Path.GetFileNameWithoutExtension(command.IconName) + ".svg";
			
			ICommand uiCommand = _factory.CreateCommand(command.Title);
			// The title doubles as the tooltip, and the help text goes to the status bar.
			uiCommand.ToolTip = command.Title;
			uiCommand.StatusBarText = command.HelpText;
			// The small and large icons point to the same file in the resources directory.
			uiCommand.SmallIconPath = Path.Combine(_specialPaths.ResourcesDirectory, originalIconName);
			uiCommand.LargeIconPath = Path.Combine(_specialPaths.ResourcesDirectory, originalIconName);
			// The handler does not await the action. Faults are logged by a continuation that runs
			// only when the task faults, so a successful or cancelled run logs nothing.
			uiCommand.Executed += (sender, args) =>
			{
				command.ExecuteAction().ContinueWith(task => _logger.LogException(task.Exception!), TaskContinuationOptions.OnlyOnFaulted);
			};
			// Answered on every availability query. The checked mark follows the current rendering
			// state, and all commands turn disabled once _hasCrashed is set.
			uiCommand.CheckAvailability += (sender, args) =>
			{
				args.IsChecked = command.IsChecked;
				args.IsEnabled = !_hasCrashed;
			};

			return uiCommand;
		}
		
		/// <summary>
		/// Shows the startup error title, a space and a newline, and then the error report body
		/// formatted with the brand name.
		/// </summary>
		private void ShowProcessCrashedMessageBox()
		{
			string message = string.Format(Localization.Feedback.ErrorReport_Defaults_Body, Constants.Sketchup.BrandName);
			_factory.CreateMessagebox(Localization.Feedback.StartupError_Feedback_Title + " \n" + message);
		}

		/// <summary>
		/// True when SketchUp reports an active document. It guards the start and active-document
		/// commands.
		/// </summary>
		private bool IsDocumentOpen() => _sketchupDocuments.ActiveDocument is not null;

		/// <summary>
		/// Describes one command. IsCheckedFunc defaults to a function returning false, so commands
		/// that do not toggle never show as checked.
		/// </summary>
		private class CommandDefinition
		{
			public string Title { get; init; }
			public string HelpText { get; init; }
			public string IconName { get; init; }
			public Func<Task> ExecuteAction { get; init; }
			public Func<bool> IsCheckedFunc { get; init; } = () => false;
			/// <summary>
			/// Calls IsCheckedFunc each time it is read, so the value is never cached.
			/// </summary>
			public bool IsChecked => IsCheckedFunc();
		}

		/// <summary>
		/// Called when the renderer crashed: the crash message is shown on the host thread, and from
		/// then on the commands show as disabled.
		/// </summary>
		public void DisableToolbarAfterCrash()
		{
			_logger.LogError(Constants.Sketchup.BrandName + " process crashed, toolbar disabled");
			// The flag is set first, so availability queries already see the commands as disabled
			// while the message box is still pending.
			_hasCrashed = true;
			// The task from InvokeAsync is not awaited, so this method returns without waiting for
			// the message box to close.
			_dispatcher.InvokeAsync(ShowProcessCrashedMessageBox);
		}
	}
}

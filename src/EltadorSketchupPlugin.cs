/*
 * Boots the SketchUp plugin: a native host calls InitializePlugin, which builds one
 * EltadorSketchupPlugin. Its constructor sets up logging, loads the Ruby and SketchUp native
 * libraries, builds the dependency-injection container, and then starts the remote CAD consumer
 * and the toolbar. The steps run in a fixed order because later ones dereference the logger fields
 * and use native APIs set up by earlier ones. A quit event from SketchUp triggers Shutdown, which
 * stops the CAD consumer and disposes the container.
 */
using System.IO;
using System.Runtime.InteropServices;
using Eltador.Bootstrapping;
using Eltador.Cad;
using Eltador.Cad.Remote;
using Eltador.DynamicMarshal;
using Eltador.Interop;
using Eltador.IO;
using Eltador.Localization;
using Eltador.Logging;
using Eltador.Settings;
using Eltador.Sketchup.Plugin.Bootstrapping;
using Eltador.Sketchup.Plugin.Export;
using Eltador.Sketchup.Plugin.Observers;
using Eltador.Sketchup.SketchupApi.NativeImpl;
using GlmSharp;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using ParametersList = System.Collections.Generic.List<(string Key, string Value)>;
using Point = System.Drawing.Point;
using SizeF = System.Drawing.SizeF;

namespace Eltador.Sketchup.Plugin
{
    public class EltadorSketchupPlugin
    {
        private ILoggerFactory? _loggerFactory;
        private ILogger? _logger;

        private ServiceProvider Container { get; }

        /// <summary>
        /// This function will be called from C++/C# to load this plugin
        /// </summary>
        [UnmanagedCallersOnly]
        public static unsafe int InitializePlugin(PluginEntryArgs* args)
        {
            // Returns 0 on success and 1 on any exception, so no managed exception crosses into
            // the native caller. The instance stays alive through the handle its constructor
            // allocates, not through this method.
            try
            {
                Console.WriteLine(Constants.Sketchup.BrandName + " .net plugin running");
                Console.WriteLine("corelib location: " + typeof(string).Assembly.Location);

                new EltadorSketchupPlugin(null);

                return 0;
            }
            catch
            {
                // All exceptions are handled by our own code above already, and there might not even be a logger present yet
                // for logging the exception. So we ignore it and report the failure directly to the caller.
                return 1;
            }
        }

        /// <summary>
        /// Startup is split into two guarded phases. The first creates the logger, so its failures
        /// go to a separate boot-error log; the second can use that logger. Both phases rethrow
        /// after logging.
        /// </summary>
        public EltadorSketchupPlugin(string? pluginEntryFile)
        {
            var services = new ServiceCollection();
            try
            {
                ConfigureProcessMainWindow(services);
                ConfigureLogging(services);
                // The null-forgiving operators rely on ConfigureLogging having assigned _logger
                // just above.
                EltadorPluginBase.LogSystemInformation(_logger!);
                EltadorPluginBase.BindToGlobalEvents(_logger!, null);
            }
            catch (Exception ex)
            {
                try
                {
                    // No regular logger may exist yet, so the error goes to a dedicated boot-error
                    // log; if even that fails, both exceptions are written to the console.
                    using var logger = new BootErrorsLogger(Constants.Sketchup.BootErrorLogSuffix);
                    logger.LogException(ex, "Error starting " + Constants.Sketchup.BrandName + " plugin", LogLevel.Critical);
                }
                catch (Exception loggingException)
                {
                    Console.WriteLine(ex);
                    Console.WriteLine(loggingException);
                }

                throw;
            }

            try
            {
                _logger!.LogInformation(Constants.Sketchup.BrandName + " plugin starting...");
                LogIoInfo();

                // The Ruby API becomes a container singleton, while the native API is stored on
                // the static NativeApi.Do. Both are set up before the container is built, so they
                // are in place before any service is constructed.
                InitializeRuby(_loggerFactory!, services);
                InitializeNative(_loggerFactory!);

                var bootstrapper = new Bootstrapping.Bootstrapper();
                bootstrapper.RegisterTypes(services);

                // Container is a get-only property, so it can be assigned only here in the
                // constructor; every later step resolves its services from it.
                Container = services.BuildServiceProvider();
                Initialize();

                _logger.LogInformation(Constants.Sketchup.BrandName + " plugin started.");
                EltadorPluginBase.LogVersionInformation(Container.Resolve<ICadEnvironment>(), _logger!);
                // The CAD consumer is started before the language is set and before the toolbar is
                // created.
                StartCadConsumer();
                LanguageManager.SetLanguage(Container.Resolve<ILanguageSettingProvider>().GetPluginLanguage());
                InitializeUi();

                // The handle roots this instance. InitializePlugin discards the reference it
                // creates, so without the handle the object, its container and its quit
                // subscription could be garbage-collected.
                GCHandle.Alloc(this);
            }
            catch (Exception ex)
            {
                _logger!.LogException(ex, "Error starting " + Constants.Sketchup.BrandName + " plugin", LogLevel.Critical);
                throw;
            }
        }

        private void LogIoInfo()
        {
            _logger!.LogDebug("Repository directory: " + SpecialPaths.EltadorPluginsRepoRoot);
            _logger!.LogDebug("Managed bin directory: " + SpecialPaths.ThisAssemblyDir);
            var specialPaths = new SpecialPaths();
            _logger!.LogDebug("Resources directory: " + specialPaths.ResourcesDirectory);
            _logger!.LogDebug("Data directory: " + specialPaths.DataDirectory);
        }

        private void ConfigureProcessMainWindow(IServiceCollection services)
        {
            // Outside Windows no window lookup is done, and the registered handle is IntPtr.Zero.
            var windowHandle = OperatingSystem.IsWindows() ? WindowHandleFinder.GetMainWindowHandle() : IntPtr.Zero;
            services.AddSingleton(new WindowHandles { ProcessMainWindowHandle = windowHandle });
        }

        private void ConfigureLogging(IServiceCollection services)
        {
            // Assigns both logger fields that the rest of startup dereferences with !, and
            // registers both as singletons so that services can receive them.
            _loggerFactory = Log4NetLoggerFactory.CreateDefault(Constants.Sketchup.LogsDirectoryNameAndFilePrefix);
            services.AddSingleton(_loggerFactory);

            _logger = _loggerFactory.CreateLogger<EltadorSketchupPlugin>();
            ProcessPluginRegistration.RegisterPlugin(nameof(EltadorSketchupPlugin), _logger);

            services.AddSingleton(_logger);
        }

        private void StartCadConsumer()
        {
            var cad = Container.Resolve<ICad>();
            var remoteCadConsumer = Container.Resolve<RemoteCadConsumer>();

            // StartupAsync is waited on synchronously and yields a further task. The continuation
            // runs only if that task faults or is canceled, and it then disables the toolbar.
            remoteCadConsumer.StartupAsync(cad).GetAwaiter().GetResult().ContinueWith(
                task =>
                {
                    // When we have been crashed we can't initialize successfully. We disable the UI to provide a good user experience by indicating that we're not usable
                    Container.Resolve<SketchupUiDefinition>().DisableToolbarAfterCrash();
                },
                TaskContinuationOptions.NotOnRanToCompletion);
        }

        private void InitializeRuby(ILoggerFactory loggerFactory, IServiceCollection services)
        {
            var rubyApi = new DynamicMarshalBuilder(nameof(Ruby.IRubyApi), loggerFactory.CreateLogger<Ruby.IRubyApi>())
                    .Load<Ruby.IRubyApi>(GetRubyDllName());
            services.AddSingleton(rubyApi);
        }

        private void InitializeNative(ILoggerFactory loggerFactory)
        {
            string dllName = GetNativeDllName();

            var nativeApiLogger = loggerFactory.CreateLogger<INativeApi>();
            NativeApi.Do = new DynamicMarshalBuilder(nameof(INativeApi), nativeApiLogger)
                    .Load<INativeApi>(dllName);
        }

        private static string GetRubyDllName()
        {
            var plugin = Environment.ProcessPath;

            if (OperatingSystem.IsMacOS())
            {
                // On macOS the executable sits two levels below the bundle directory that holds
                // Frameworks, so its directory is taken twice.
                return Path.Combine(
                    Path.GetDirectoryName(Path.GetDirectoryName(plugin)!)!,
                    "Frameworks", "Ruby.framework", "Ruby");
            }
            else
            {
                string folder = Path.GetDirectoryName(plugin!)!;
                // On Windows the Ruby DLL name varies, so the executable's folder is searched with
                // a wildcard. Single throws unless exactly one file matches, and only the file
                // name is returned, not the full path.
                string[] files = Directory.GetFiles(folder, "x64-*crt-ruby*.dll");
                return Path.GetFileName(files.Single());
            }
        }

        private static string GetNativeDllName()
        {
            if (OperatingSystem.IsMacOS())
            {
                return Path.Combine(
                    Path.GetDirectoryName(Path.GetDirectoryName(Environment.ProcessPath)!)!,
                    "Frameworks", "SketchUpAPI.framework", "SketchUpAPI");
            }
            else
            {
                // A bare file name, left for the library loader to locate.
                return "SketchUpAPI.dll";
            }
        }

        private void Initialize()
        {
            // Resolving these services makes the container construct them during startup.
            var transformationCache = Container.Resolve<IEditTransformCache>();
            var renderInstancesObserver = Container.Resolve<RenderInstancesObserver>();
            var externalDocumentFileObserver = Container.Resolve<ExternalDocumentFileObservers>();

            var appObserver = Container.Resolve<AppObserver>();
            appObserver.SketchupQuit += (sender, args) => Shutdown();
        }

        private void InitializeUi()
        {
            Container.Resolve<SketchupUiDefinition>().CreateToolbar();
        }

        private void Shutdown()
        {
            // A failing consumer shutdown is logged, but the container is still disposed
            // afterwards.
            var cadConsumer = Container.Resolve<ICadConsumer>();
            try
            {
                cadConsumer.ShutdownAsync().GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                _logger!.LogException(ex, "Shutdown of remote CAD consumer failed", LogLevel.Error);
            }

            Container.Dispose();
        }
    }
}

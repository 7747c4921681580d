/*
 * Gives a CAD document five separately named stores of embedded data objects. Each store is a
 * SketchupEmbeddedDataObjects resolved from the service container, with a configuration supplying
 * its dictionary name passed in as a dependency override. The stores share a type and differ only
 * in that name.
 */
namespace Eltador.Sketchup.Plugin
{
    using System;
    using Eltador.Bootstrapping;
    using Eltador.Cad.EmbeddedData;

    public class SketchupEmbeddedData : ICadEmbeddedData
    {
        /// <summary>
        /// Each Resolve call gets its own override, so every store is built with its own dictionary
        /// name instead of a shared default configuration.
        /// </summary>
        public SketchupEmbeddedData(IServiceProvider container)
        {
            EltadorViews = container.Resolve<SketchupEmbeddedDataObjects>(DependencyOverride.Create(EltadorViewsConfiguration));
            VisualSettingPresets = container.Resolve<SketchupEmbeddedDataObjects>(DependencyOverride.Create(VisualSettingPresetsConfiguration));
            CollaborationIssues = container.Resolve<SketchupEmbeddedDataObjects>(DependencyOverride.Create(CollaborationIssuesConfiguration));
            SiteContextConfiguration = container.Resolve<SketchupEmbeddedDataObjects>(DependencyOverride.Create(SiteContextConfigurationConfiguration));
            SiteContextData = container.Resolve<SketchupEmbeddedDataObjects>(DependencyOverride.Create(SiteContextDataConfiguration));
        }

        /// <summary>
        /// These properties are get-only and set only in the constructor, so each store stays fixed
        /// for the lifetime of this object.
        /// </summary>
        public ICadEmbeddedDataObjects EltadorViews { get;  }

        public ICadEmbeddedDataObjects VisualSettingPresets { get; }

        public ICadEmbeddedDataObjects CollaborationIssues { get; }

        public ICadEmbeddedDataObjects SiteContextConfiguration { get; }

        public ICadEmbeddedDataObjects SiteContextData { get; }

        /// <summary>
        /// Expression-bodied (=&gt;), so every read builds a new configuration object; the
        /// constructor reads each one once.
        /// </summary>
        static EmbeddedDataObjectConfiguration EltadorViewsConfiguration => new EmbeddedDataObjectConfiguration()
        {
            DictionaryName = "Eltador.EmbeddedEltadorViews"
        };

        static EmbeddedDataObjectConfiguration VisualSettingPresetsConfiguration => new EmbeddedDataObjectConfiguration()
        {
            DictionaryName = "Eltador.EmbeddedSettings"
        };

        static EmbeddedDataObjectConfiguration CollaborationIssuesConfiguration => new EmbeddedDataObjectConfiguration()
        {
            DictionaryName = "Eltador.EmbeddedCollaborationIssues"
        };

        static EmbeddedDataObjectConfiguration SiteContextConfigurationConfiguration => new EmbeddedDataObjectConfiguration()
        {
            DictionaryName = "Eltador.SiteModelConfiguration"
        };

        static EmbeddedDataObjectConfiguration SiteContextDataConfiguration => new EmbeddedDataObjectConfiguration()
        {
            DictionaryName = "Eltador.SiteModelData"
        };
    }
}

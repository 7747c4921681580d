// Stand-in for the maker's core library: host-specific constants.
namespace Eltador;

public static class Constants
{
    public static class Sketchup
    {
        public const string BrandName = "SketchUp";
        public const string BootErrorLogSuffix = "SketchUp";
        public const string LogsDirectoryNameAndFilePrefix = "SketchUpPlugin";
    }
}

// Stand-in for the maker's IO library: well-known directories, found next to the plugin's assembly.
namespace Eltador.IO;

public class SpecialPaths : ISpecialPaths
{
    /// <summary>The directory of the plugin's assemblies (the stand-ins are copied next to the plugin).</summary>
    public static string ThisAssemblyDir => Path.GetDirectoryName(typeof(SpecialPaths).Assembly.Location)!;

    /// <summary>The nearest directory above <see cref="ThisAssemblyDir"/> that holds a .git folder, else ThisAssemblyDir.</summary>
    public static string EltadorPluginsRepoRoot
    {
        get
        {
            for (var dir = new DirectoryInfo(ThisAssemblyDir); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, ".git")))
                    return dir.FullName;
            }
            return ThisAssemblyDir;
        }
    }

    public string ResourcesDirectory => Path.Combine(ThisAssemblyDir, "Resources");

    public string DataDirectory => Path.Combine(Path.GetTempPath(), "Eltador", "Data");
}

/// <summary>
/// Constant download locations for a version text file and an installer per platform, one pair for
/// Windows and one for macOS.
/// </summary>
public static class Urls
{
    public const string winVersion = "https://updates.example/abc-maestro/Windows/version.txt";
    public const string macVersion = "https://updates.example/abc-maestro/macOS/version.txt";
    public const string winInstaller = "https://updates.example/abc-maestro/Windows/ABCMaestro.msi";
    public const string macInstaller = "https://updates.example/abc-maestro/macOS/ABCMaestro.pkg";
}

namespace GooglePlayGames
{
  /// <summary>
  /// PluginVersion is essentially a hard-coded class that defines the current version of the
  /// plugin. We use image tracking in places to track key version numbers. The defines
  /// represent the versions that each key value represents.
  /// </summary>
  public class PluginVersion
  {
    /// <summary>
    /// Initial C++ library version.
    /// </summary>
    public const string VersionKeyCPP = "00911";

    /// <summary>
    /// Initial Unity5 support in C++ library.
    /// </summary>
    public const string VersionKeyU5 = "00915";

    /// <summary>
    /// Adding support for C++ v27 with hotfix for client sourceId check.
    /// </summary>
    public const string VersionKey27Patch = "00927a";

    /// <summary>
    /// This version contains changes that remove broken reflection APIs and improvements
    /// to jar resolving logic and outputs.
    /// </summary>
    public const string VersionKeyJarResolver = "00928";

    /// <summary>
    /// Initial C++ Crm library support.
    /// </summary>
    public const string VersionKeyNativeCRM = "00930";

    /// <summary>
    /// This version strips unused JNI interaction and movies it all over to native code. It
    /// will allow for stats tracking.
    /// </summary>
    public const string VersionKeyJNIStats = "00934";

    /// <summary>
    /// This version ships jar containing dlls that help resolve jar conflicts at build time.
    /// </summary>
    public const string VersionKeyJarResolverDLL = "00935";

    /// <summary>
    /// The integer version.
    /// </summary>
    public const int VersionInt = 2358;

    /// <summary>
    /// The human-readable version.
    /// </summary>
    public const string VersionString = "0.9.36";

    /// <summary>
    /// The version key.
    /// </summary>
    public const string VersionKey = "00936";

    /// <summary>
    /// The minimum android GMS core version code that this plugin can support.
    /// </summary>
    public const int MinGmsCoreVersionCode = 8487000;

    /// <summary>
    /// The playservices version constraint used for android resolver.
    /// </summary>
    public const string PlayServicesVersionConstraint = "9+";
  }
}

using System;

namespace QFramework.PerimeterGame
{
    /// <summary>
    /// How the start finds out about a newer version and fetches its files.
    /// </summary>
    public interface IVersionCheckStartegy
    {
        /// <summary>
        /// onHasRes gets whether the server is newer, the local version and the server version.
        /// </summary>
        void VersionCheck(Action<bool, VersionDll, VersionDll> onHasRes);

        /// <summary>
        /// Downloads the files of dll's version, then calls done.
        /// </summary>
        void UpdateRes(VersionDll dll, Action done);
    }
}

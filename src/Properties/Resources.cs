using System.Drawing;

namespace WelriZa.Properties
{
    /// <summary>
    /// The add-in's icons, read once from the PNGs embedded beside this file.
    /// </summary>
    internal static class Resources
    {
        internal static readonly Image PTZ = Load("PTZ");
        internal static readonly Image PTZ_d = Load("PTZ_d");
        internal static readonly Image Snapshot = Load("Snapshot");
        internal static readonly Image Snapshot_d = Load("Snapshot_d");
        internal static readonly Image WelriZa = Load("WelriZa");

        private static Image Load(string name)
        {
            return new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("WelriZa.Properties." + name + ".png"));
        }
    }
}

using VideoOS.Platform;

namespace WelriZa.Client
{
    /// <summary>
    /// Writes the options into the export's folder, where the offline player's options plugin reads them.
    /// </summary>
    class BDewarping_ExportManager : ExportManager
    {
        private BDewarping_OptionsDialogPlugin _optionsDialogPlugin;

        public BDewarping_ExportManager(string destinationFolder, BDewarping_OptionsDialogPlugin optionsDialogPlugin)
            : base(destinationFolder)
        {
            _optionsDialogPlugin = optionsDialogPlugin;
        }

        public override void StartExport()
        {
            _optionsDialogPlugin.Export(DestinationFolder);
        }
    }
}

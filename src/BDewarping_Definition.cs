/*
 * Keeps the add-in's plugins in three lists that stay empty until Init fills them with one view
 * item plugin, one options dialog plugin and two toolbar plugins, presets and snapshot, and the
 * overriding properties hand out those same lists. Close empties them again. The options plugin is
 * also held in its own field, so GenerateExportManager can pass it to each new export manager,
 * which writes the options into the export folder.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace WelriZa.Client
{
    /// <summary>
    /// The add-in's definition: the host creates it, calls Init and takes the plugins from its lists.
    /// </summary>
    public class BDewarping_Definition : PluginDefinition
    {
        internal static Guid WelriZaPluginId = new Guid("8B3F2C5A-61D4-4E0B-A7C9-2F14D6E83B50");
        internal static Guid WelriZaViewItemPlugin = new Guid("C4E19A07-3B8D-4F26-95A1-7D0E2B6C4F18");

        internal static Image TreeNodeImage = WelriZa.Properties.Resources.WelriZa;

        private BDewarping_OptionsDialogPlugin _optionsDialogPlugin;
        private List<ViewItemPlugin> _viewItemPlugins = new List<ViewItemPlugin>();
        private List<OptionsDialogPlugin> _optionsDialogPlugins = new List<OptionsDialogPlugin>();
        private List<ViewItemToolbarPlugin> _viewItemToolbarPlugins = new List<ViewItemToolbarPlugin>();

        #region Properties

        public override Guid Id
        {
            get { return WelriZaPluginId; }
        }

        public override string Name
        {
            get { return "WelriZa"; }
        }

        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugins; }
        }

        public override List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get { return _optionsDialogPlugins; }
        }

        public override List<ViewItemToolbarPlugin> ViewItemToolbarPlugins
        {
            get { return _viewItemToolbarPlugins; }
        }

        /// <summary>
        /// The options go into every export, so the offline player reads the same options.
        /// </summary>
        public override bool IncludeInExport
        {
            get { return true; }
        }

        #endregion

        public override void Init()
        {
            // Kept in a field as well as in the list, because GenerateExportManager needs it; the
            // field is null until Init runs, and Close clears the list but not the field.
            _optionsDialogPlugin = new BDewarping_OptionsDialogPlugin();
            _viewItemPlugins.Add(new BDewarping_ViewItemPlugin());
            _optionsDialogPlugins.Add(_optionsDialogPlugin);
            _viewItemToolbarPlugins.Add(new ToolbarPluginPresets());
            _viewItemToolbarPlugins.Add(new ToolbarPluginSnapshot());
        }

        /// <summary>
        /// Clearing the lists means a later Init adds fresh plugin instances rather than doubling
        /// the lists.
        /// </summary>
        public override void Close()
        {
            _viewItemPlugins.Clear();
            _optionsDialogPlugins.Clear();
            _viewItemToolbarPlugins.Clear();
        }

        public override ExportManager GenerateExportManager(string destinationFolder)
        {
            return new BDewarping_ExportManager(destinationFolder, _optionsDialogPlugin);
        }
    }
}

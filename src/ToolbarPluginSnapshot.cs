/*
 * Registers the toolbar plugin that hosts the snapshot button. It uses the same placement as the
 * preset plugin: WelriZa view items, Live and Playback workspaces, Normal state. It also registers
 * itself for the client's auto-theming, and it creates a new BDewaping_ToolbarSnapshot whenever an
 * instance is requested.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace WelriZa.Client
{
    class ToolbarPluginSnapshot : ViewItemToolbarPlugin
    {
        /// <summary>
        /// This Guid is distinct from the preset plugin's, so the two register as separate plugins.
        /// </summary>
        private static Guid PluginId = new Guid("10120DEF-7D24-4155-967A-714E59B35C91");

        #region Properties

        public override Guid Id
        {
            get { return PluginId; }
        }

        public override string Name
        {
            get { return "Provides a snapshot"; }
        }
        
        public override ToolbarPluginOverflowMode ToolbarPluginOverflowMode
        {
            get { return ToolbarPluginOverflowMode.AllowOverflow; }
        }

        #endregion
        
        public override void Init()
        {
            ViewItemToolbarPlaceDefinition.ViewItemIds = new List<Guid>
                    {
                        BDewarping_Definition.WelriZaViewItemPlugin
                    };
            ViewItemToolbarPlaceDefinition.WorkSpaceIds = new List<Guid>
                    {
                        VideoOS.Platform.ClientControl.LiveBuildInWorkSpaceId,
                        VideoOS.Platform.ClientControl.PlaybackBuildInWorkSpaceId
                    };
            ViewItemToolbarPlaceDefinition.WorkSpaceStates = new List<WorkSpaceState>
                    {
                        WorkSpaceState.Normal
                    };
            // Only this plugin registers with auto-theming; its instances still switch their own
            // icons when the theme changes.
            ClientControl.Instance.RegisterUIControlForAutoTheming(this);
        }

        public override void Close()
        {
        }

        public override ViewItemToolbarPluginInstance GenerateViewItemToolbarPluginInstance()
        {
            // Each call returns a new instance, so every toolbar keeps its own receiver, which its
            // Close unregisters.
            return new BDewaping_ToolbarSnapshot();
        }
    }
}

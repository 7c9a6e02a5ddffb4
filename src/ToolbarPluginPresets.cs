/*
 * Registers the toolbar plugin that hosts the preset button. Init limits where it appears: on
 * WelriZa view items, in the built-in Live and Playback workspaces, in the Normal state only. Each
 * request for an instance creates a new BDewaping_ToolbarPreset.
 */
using System;
using System.Collections.Generic;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace WelriZa.Client
{
    class ToolbarPluginPresets : ViewItemToolbarPlugin
    {
        /// <summary>
        /// Id returns this fixed Guid, which differs from the one in ToolbarPluginSnapshot.
        /// </summary>
        private static Guid PluginId = new Guid("36088E6C-26E4-41B1-9620-EB24EFAD3B08");

        #region Properties

        public override Guid Id
        {
            get { return PluginId; }
        }

        public override string Name
        {
            get { return "Provides PTZ preset access"; }
        }
        
        public override ToolbarPluginOverflowMode ToolbarPluginOverflowMode
        {
            get { return ToolbarPluginOverflowMode.AllowOverflow; }
        }

        #endregion
        
        public override void Init()
        {
            // The three lists together define the placement: a toolbar is offered only where the
            // view item, the workspace and the state all match.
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
        }

        public override void Close()
        {
        }

        /// <summary>
        /// A fresh instance on every call gives each toolbar its own icon and its own theme
        /// receiver.
        /// </summary>
        public override ViewItemToolbarPluginInstance GenerateViewItemToolbarPluginInstance()
        {
            return new BDewaping_ToolbarPreset();
        }
    }
}

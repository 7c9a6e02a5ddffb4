/*
 * Adds a "PTZ Presets" button to a view item's toolbar. Clicking it broadcasts a message carrying
 * the cursor position. Init sets the title, the tooltip and an icon that matches the current
 * theme, then subscribes to theme-change indications. The handler for those indications picks the
 * icon again, and Close removes the subscription made in Init.
 */
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace WelriZa.Client
{
    class BDewaping_ToolbarPreset : ViewItemToolbarPluginInstance
    {
        private Item _viewItemInstance = null;
        private Item _window = null;

        private object _themeChangedReceiver = null;

        private object _ResponseMessageParser;

        private BDewarping_ViewItemManager _viewItemManager;

        public override void Init(Item viewItemInstance, Item window)
        {
            _viewItemInstance = viewItemInstance;
            _window = window;

            Title = "PTZ Presets";
            Tooltip = "Select dewarping presets";
            
            // A Dark theme gets PTZ and any other theme gets PTZ_d; ThemeChangedIndicationHandler
            // repeats this choice, so the two must be kept in step.
            if( VideoOS.Platform.ClientControl.Instance.Theme.ThemeType == VideoOS.Platform.Client.ThemeType.Dark)
            {
                Icon = WelriZa.Properties.Resources.PTZ;
            }
            else
            {
                Icon = WelriZa.Properties.Resources.PTZ_d;
            }
            // The returned receiver handle is stored so that Close can pass it to
            // UnRegisterReceiver.
            _themeChangedReceiver = EnvironmentManager.Instance.RegisterReceiver(ThemeChangedIndicationHandler,
    new MessageIdFilter(MessageId.SmartClient.ThemeChangedIndication));
        }

        /// <summary>
        /// Activate function for preset button
        /// </summary>
        public override void Activate()
        {
            // Cursor.Position is in screen coordinates and is read at click time, so the message
            // carries where the user clicked.
            Point Pos = System.Windows.Forms.Cursor.Position;
            Message Msg = new Message("WelriZa.Client.BDewarping_Toolbar.ptz_preset_context", Pos);
            EnvironmentManager.Instance.SendMessage(Msg);
        }

        public override void Close()
        {
            // This undoes the registration from Init; setting the field to null afterwards drops
            // the stale handle.
            EnvironmentManager.Instance.UnRegisterReceiver(_themeChangedReceiver);
            _themeChangedReceiver = null;
        }

        private object ThemeChangedIndicationHandler(Message message, FQID destination, FQID source)
        {
            if (VideoOS.Platform.ClientControl.Instance.Theme.ThemeType == VideoOS.Platform.Client.ThemeType.Dark)
            {
                Icon = WelriZa.Properties.Resources.PTZ;
            }
            else
            {
                Icon = WelriZa.Properties.Resources.PTZ_d;
            }
            return null;
        }
    }
}

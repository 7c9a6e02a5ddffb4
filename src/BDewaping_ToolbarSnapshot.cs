/*
 * Adds a "Snapshot" button to a view item's toolbar. Clicking it broadcasts a snapshot message
 * carrying the cursor position. Init sets the title, the tooltip and a theme-matched icon, then
 * subscribes to theme-change indications. The handler swaps the icon when the theme changes, and
 * Close removes the subscription.
 */
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;


namespace WelriZa.Client
{
    class BDewaping_ToolbarSnapshot : ViewItemToolbarPluginInstance
    {
        private Item _viewItemInstance = null;
        private Item _window = null;

        private object _themeChangedReceiver = null;

        public override void Init(Item viewItemInstance, Item window)
        {
            _viewItemInstance = viewItemInstance;
            _window = window;

            Title = "Snapshot";
            Tooltip = "Take a snapshot";
            
            // A Dark theme uses Snapshot and any other theme uses Snapshot_d; the handler below
            // makes the same choice and has to match it.
            if( VideoOS.Platform.ClientControl.Instance.Theme.ThemeType == VideoOS.Platform.Client.ThemeType.Dark)
            {
                Icon = WelriZa.Properties.Resources.Snapshot;
            }
            else
            {
                Icon = WelriZa.Properties.Resources.Snapshot_d;
            }
            // The handle is kept only so that Close can unregister this receiver.
            _themeChangedReceiver = EnvironmentManager.Instance.RegisterReceiver(ThemeChangedIndicationHandler,
    new MessageIdFilter(MessageId.SmartClient.ThemeChangedIndication));
        }

        /// <summary>
        /// Activate function for snap shot button
        /// </summary>
        public override void Activate()
        {
            // The screen-coordinate cursor position at click time becomes the message data.
            Point Pos = System.Windows.Forms.Cursor.Position;

            Message Msg = new Message("WelriZa.Client.BDewarping_Toolbar.snapshot", Pos);
            EnvironmentManager.Instance.SendMessage(Msg);
        }

        public override void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_themeChangedReceiver);
            _themeChangedReceiver = null;
        }

        private object ThemeChangedIndicationHandler (Message message, FQID destination, FQID source)
        {
            // The current theme is read again here rather than from the message, so the icon
            // follows whatever theme is active when the indication arrives.
            if (VideoOS.Platform.ClientControl.Instance.Theme.ThemeType == VideoOS.Platform.Client.ThemeType.Dark)
            {
                Icon = WelriZa.Properties.Resources.Snapshot;
            }
            else
            {
                Icon = WelriZa.Properties.Resources.Snapshot_d;
            }
            return null;
        }
    }
}

/*
 * Init asks the host for an image viewer, fills the control with it, and connects it to the camera
 * the manager holds. It then registers two message receivers whose handles Close releases before
 * it closes the viewer. The snapshot receiver saves the viewer's current image to the folder and
 * format given by the options plugin's static settings. The preset receiver builds a context menu
 * from the camera's preset children, and each menu entry sends a trigger command to its preset.
 * Both handlers do nothing while no camera is chosen, and Close depends on the viewer that Init
 * creates.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using Message = VideoOS.Platform.Messaging.Message;

namespace WelriZa.Client
{
    /// <summary>
    /// Shows the view item's camera through the host's image viewer and answers the Snapshot and
    /// PTZ Presets buttons, whose messages it matches by their plain string ids.
    /// </summary>
    class BDewarping_ViewItemUserControl : ViewItemUserControl
    {
        private BDewarping_ViewItemManager _viewItemManager;
        private ImageViewerControl _imageViewer;
        private object _snapshotReceiver = null;
        private object _presetReceiver = null;

        internal ContextMenuStrip _presetMenu = null;

        public BDewarping_ViewItemUserControl(BDewarping_ViewItemManager viewItemManager)
        {
            _viewItemManager = viewItemManager;
        }

        public override void Init()
        {
            _imageViewer = ClientControl.Instance.GenerateImageViewerControl();
            _imageViewer.Dock = DockStyle.Fill;
            Controls.Add(_imageViewer);
            // With no camera the viewer stays unconnected, and the camera is read only here, so a
            // camera chosen later reaches the viewer only through a new control and its Init.
            if (_viewItemManager.Camera != null)
            {
                _imageViewer.CameraFQID = _viewItemManager.Camera.FQID;
                _imageViewer.Connect();
            }

            // Each receiver is called only for its one message id; the handles are kept so that
            // Close can unregister exactly these two.
            _snapshotReceiver = EnvironmentManager.Instance.RegisterReceiver(SnapshotHandler,
                new MessageIdFilter("WelriZa.Client.BDewarping_Toolbar.snapshot"));
            _presetReceiver = EnvironmentManager.Instance.RegisterReceiver(PresetContextHandler,
                new MessageIdFilter("WelriZa.Client.BDewarping_Toolbar.ptz_preset_context"));
        }

        public override void Close()
        {
            // Unregistering comes before closing the viewer so that neither handler can run
            // against a closed viewer.
            EnvironmentManager.Instance.UnRegisterReceiver(_snapshotReceiver);
            EnvironmentManager.Instance.UnRegisterReceiver(_presetReceiver);
            _snapshotReceiver = null;
            _presetReceiver = null;
            _imageViewer.Close();
        }

        /// <summary>
        /// Saves the shown image in the snapshot folder, named after the camera and the time.
        /// </summary>
        private object SnapshotHandler(Message message, FQID destination, FQID source)
        {
            Item camera = _viewItemManager.Camera;
            if (camera == null)
            {
                return null;
            }

            bool usePNG = BDewarping_OptionsDialogPlugin.UsePNG;
            // A camera named Lobby gets a name like Lobby_<date>_<time>_<milliseconds>.jpg; the
            // milliseconds keep snapshots taken within the same second apart.
            string fileName = camera.Name + DateTime.Now.ToString("_yyyyMMdd_HHmmss_fff") + (usePNG ? ".png" : ".jpg");
            try
            {
                // The bitmap is disposed after saving; a missing or unset snapshot folder makes
                // this block throw, and the catch below handles it.
                using (Bitmap image = _imageViewer.GetCurrentDisplayedImageAsBitmap())
                {
                    image.Save(Path.Combine(BDewarping_OptionsDialogPlugin.SnapshotPath, fileName), usePNG ? ImageFormat.Png : ImageFormat.Jpeg);
                }
            }
            catch (Exception e)
            {
                // With DisableWarnings set, a failed save is dropped silently and no file is
                // written.
                if (!BDewarping_OptionsDialogPlugin.DisableWarnings)
                {
                    MessageBox.Show(this, "The snapshot could not be saved: " + e.Message, "WelriZa", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            return null;
        }

        /// <summary>
        /// Lists the camera's PTZ presets at the position the message carries; choosing one sends the
        /// host a trigger command to that preset.
        /// </summary>
        private object PresetContextHandler(Message message, FQID destination, FQID source)
        {
            Item camera = _viewItemManager.Camera;
            if (camera == null)
            {
                return null;
            }

            // A new menu is built for every message, so the list always reflects the camera's
            // current children; the field keeps only the latest menu.
            _presetMenu = new ContextMenuStrip();
            foreach (Item child in camera.GetChildren())
            {
                if (child.FQID.Kind == Kind.Preset)
                {
                    // Each entry's handler captures its own preset and sends the trigger command
                    // addressed to that preset's FQID.
                    Item preset = child;
                    _presetMenu.Items.Add(preset.Name, null, (sender, e) =>
                        EnvironmentManager.Instance.SendMessage(new Message(MessageId.Control.TriggerCommand), preset.FQID));
                }
            }
            // The message data must be a boxed Point in screen coordinates; any other data, or
            // none, makes this cast throw.
            _presetMenu.Show((Point)message.Data);
            return null;
        }
    }
}

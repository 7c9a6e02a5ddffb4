using System;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.UI;

namespace WelriZa.Client
{
    /// <summary>
    /// Keeps the WelriZa view item's camera as a view item property and generates its controls.
    /// </summary>
    public class BDewarping_ViewItemManager : ViewItemManager
    {
        private const string propCamera = "WelriZa.VIM.Camera";

        internal Item Camera { get; private set; }

        /// <summary>
        /// Finds the camera again from the id kept in the view item's properties.
        /// </summary>
        public override void PropertiesLoaded()
        {
            string cameraId = GetProperty(propCamera);
            Camera = cameraId == null ? null : Configuration.Instance.GetItem(new Guid(cameraId), Kind.Camera);
        }

        internal void SelectCamera(Item camera)
        {
            Camera = camera;
            SetProperty(propCamera, camera.FQID.ObjectId.ToString());
            SaveProperties();
        }

        public override ViewItemUserControl GenerateViewItemUserControl()
        {
            return new BDewarping_ViewItemUserControl(this);
        }

        /// <summary>
        /// The setup control: a "Select camera..." button that opens the host's item picker over its cameras.
        /// </summary>
        public override ViewItemPropertiesUserControl GenerateViewItemPropertiesUserControl()
        {
            ViewItemPropertiesUserControl control = new ViewItemPropertiesUserControl();
            Label cameraName = new Label { Dock = DockStyle.Top, Text = Camera == null ? "No camera" : Camera.Name };
            Button selectCamera = new Button { Dock = DockStyle.Top, Text = "Select camera..." };
            selectCamera.Click += (sender, e) =>
            {
                using (ItemPickerForm picker = new ItemPickerForm { KindFilter = Kind.Camera })
                {
                    picker.Init(Configuration.Instance.GetItems());
                    if (picker.ShowDialog() == DialogResult.OK && picker.SelectedItem != null)
                    {
                        SelectCamera(picker.SelectedItem);
                        cameraName.Text = Camera.Name;
                    }
                }
            };
            control.Controls.Add(selectCamera);
            control.Controls.Add(cameraName);
            return control;
        }
    }
}

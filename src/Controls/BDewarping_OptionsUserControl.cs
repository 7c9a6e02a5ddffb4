/*
 * The constructor stacks a label, the folder text box and four check boxes top-down in one panel.
 * Each property reads or writes its control directly, so the values live only in the controls, and
 * a new instance starts with an empty folder and every box unchecked until its properties are set.
 */
using System.Windows.Forms;
using VideoOS.Platform.Client;

namespace WelriZa.Client.Controls
{
    /// <summary>
    /// The options page: each value that the options plugin sets and reads is backed by its control.
    /// </summary>
    public class BDewarping_OptionsUserControl : OptionsDialogUserControl
    {
        private TextBox _snapshotPath = new TextBox { Width = 300 };
        private CheckBox _useGPU = new CheckBox { Text = "Use GPU", AutoSize = true };
        private CheckBox _usePNG = new CheckBox { Text = "Save snapshots as PNG", AutoSize = true };
        private CheckBox _disableWarnings = new CheckBox { Text = "Disable warnings", AutoSize = true };
        private CheckBox _useYUV = new CheckBox { Text = "Use YUV", AutoSize = true };

        public BDewarping_OptionsUserControl()
        {
            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };
            panel.Controls.Add(new Label { Text = "Snapshot folder", AutoSize = true });
            panel.Controls.AddRange(new Control[] { _snapshotPath, _useGPU, _usePNG, _disableWarnings, _useYUV });
            Controls.Add(panel);
        }

        /// <summary>
        /// Returned as typed, with no trimming and no check that the folder exists; an empty box
        /// gives an empty string.
        /// </summary>
        public string SnapshotPath
        {
            get { return _snapshotPath.Text; }
            set { _snapshotPath.Text = value; }
        }

        public bool UseGPU
        {
            get { return _useGPU.Checked; }
            set { _useGPU.Checked = value; }
        }

        public bool UsePNG
        {
            get { return _usePNG.Checked; }
            set { _usePNG.Checked = value; }
        }

        public bool DisableWarnings
        {
            get { return _disableWarnings.Checked; }
            set { _disableWarnings.Checked = value; }
        }

        public bool UseYUV
        {
            get { return _useYUV.Checked; }
            set { _useYUV.Checked = value; }
        }
    }
}

/*
 * A WPF control that asks for a preset name. Setup fills the caption, the button labels and the
 * starting name. Either button raises ClosedEvent with the accepted flag and the name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;


namespace WelriZa.Client
{
    /// <summary>
    /// Interaction logic for BDewarping_PresetName_WPF.xaml
    /// </summary>

    public partial class BDewarping_PresetName_WPF : UserControl
    {
        /// <summary>
        /// ClosedEvent is raised with (Accepted, PresetName). If nothing is subscribed, a click
        /// only updates the properties.
        /// </summary>
        public event Action<bool, string> ClosedEvent;

        public bool Accepted { get; set; }

        public string PresetName { get; set; }

        public bool IsSaveDialog { get; set; }
        
        public BDewarping_PresetName_WPF()
        {
            this.Accepted = false;
            this.InitializeComponent();
        }

        

        /// <summary>
        /// Setup resets Accepted to false, so a reused control never reports an earlier acceptance.
        /// </summary>
        public void Setup(string caption, string presetName, string cancelBtn, string acceptBtn, bool saving)
        {
            this.PresetName = presetName;
            this.IsSaveDialog = saving;

            // set the control appearance/values

            this.Accepted = false;
            this._lblTitle.Content = caption;
            this._tbPreset.Text = presetName;

            this._btnCancel.Content = cancelBtn;
            this._btnSave.Content = acceptBtn;
        }

        private void _btnCancelClick(object sender, RoutedEventArgs e)
        {
            // Cancel reports the name passed to Setup, not any text typed into the box.
            this.Accepted = false;
            if (null != ClosedEvent)
            {
                ClosedEvent(this.Accepted, this.PresetName);
            }
        }

        private void _btnSaveClick(object sender, RoutedEventArgs e)
        {
            // Only Save copies the typed text into PresetName; an empty box yields an empty name.
            this.PresetName = this._tbPreset.Text;
            this.Accepted = true;
            if (null != ClosedEvent)
            {
                ClosedEvent(this.Accepted, this.PresetName);
            }
        }

        
    }
}

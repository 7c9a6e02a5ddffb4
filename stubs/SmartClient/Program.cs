// Stand-in for the Smart Client host: it does the host's part for the WelriZa add-in and no more.
// It creates the add-in's definition, shows its view item in the Live workspace with the toolbar
// buttons that ask for it, and offers setup, the options page, a theme switch and an export.
// Arguments: cameras as "Name=Preset1,Preset2", and --offline.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;
using WelriZa.Client;

static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        EnvironmentManager.Instance.SmartClientInOfflineMode = args.Contains("--offline");
        foreach (string camera in args.Where(arg => arg != "--offline"))
        {
            string[] parts = camera.Split('=');
            Configuration.Instance.AddCamera(parts[0], parts.Length > 1 ? parts[1].Split(',') : new string[0]);
        }

        PluginDefinition definition = new BDewarping_Definition();
        definition.Init();
        definition.ViewItemPlugins.ForEach(plugin => plugin.Init());
        definition.OptionsDialogPlugins.ForEach(plugin => plugin.Init());
        definition.ViewItemToolbarPlugins.ForEach(plugin => plugin.Init());
        Application.Run(new HostForm(definition));
        definition.ViewItemPlugins.ForEach(plugin => plugin.Close());
        definition.ViewItemToolbarPlugins.ForEach(plugin => plugin.Close());
        definition.Close();
    }
}

class HostForm : Form
{
    private readonly PluginDefinition _definition;
    private readonly ViewItemManager _viewItemManager;
    private readonly Dictionary<ToolStripButton, ViewItemToolbarPluginInstance> _buttons = new Dictionary<ToolStripButton, ViewItemToolbarPluginInstance>();
    private readonly Panel _viewPanel = new Panel { Dock = DockStyle.Fill };
    private ViewItemUserControl _viewItem;

    public HostForm(PluginDefinition definition)
    {
        _definition = definition;
        // Only the first view item plugin is used, shown once in a single view, whereas the Smart
        // Client lets the user place view items in any number of views.
        ViewItemPlugin plugin = definition.ViewItemPlugins[0];
        Text = "Smart Client stand-in - Live" + (EnvironmentManager.Instance.SmartClientInOfflineMode ? " (offline)" : "");
        Size = new Size(800, 600);
        _viewItemManager = plugin.GenerateViewItemManager();
        _viewItemManager.LoadProperties(false);
        _viewItemManager.PropertiesLoaded();

        ToolStrip viewItemToolbar = new ToolStrip();
        viewItemToolbar.Items.Add(new ToolStripLabel(plugin.Name, plugin.Icon));
        Item viewItem = new Item(new FQID(plugin.Id, Guid.Empty), plugin.Name);
        Item window = new Item(new FQID(Guid.NewGuid(), Guid.Empty), Text);
        foreach (ViewItemToolbarPlugin toolbarPlugin in definition.ViewItemToolbarPlugins)
        {
            ViewItemToolbarPlaceDefinition place = toolbarPlugin.ViewItemToolbarPlaceDefinition;
            // Only the Live workspace in its normal state is tested, so a button placed only in
            // Playback never appears in this stub, unlike the Smart Client, which shows it in
            // every workspace its place definition lists.
            if (place.ViewItemIds.Contains(plugin.Id) && place.WorkSpaceIds.Contains(ClientControl.LiveBuildInWorkSpaceId)
                && place.WorkSpaceStates.Contains(WorkSpaceState.Normal))
            {
                ViewItemToolbarPluginInstance instance = toolbarPlugin.GenerateViewItemToolbarPluginInstance();
                instance.Init(viewItem, window);
                ToolStripButton button = new ToolStripButton(instance.Title, instance.Icon, (sender, e) => instance.Activate());
                button.ToolTipText = instance.Tooltip;
                _buttons.Add(button, instance);
                viewItemToolbar.Items.Add(button);
            }
        }

        MenuStrip menu = new MenuStrip();
        menu.Items.Add("Setup", null, (sender, e) => Setup());
        menu.Items.Add("Options", null, (sender, e) => ShowOptions());
        menu.Items.Add("Theme", null, (sender, e) => SwitchTheme());
        menu.Items.Add("Export", null, (sender, e) => Export());
        Controls.Add(_viewPanel);
        Controls.Add(viewItemToolbar);
        Controls.Add(menu);
        ShowViewItem();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
        _viewItem.Close();
        foreach (ViewItemToolbarPluginInstance instance in _buttons.Values)
        {
            instance.Close();
        }
        base.OnFormClosed(e);
    }

    private void ShowViewItem()
    {
        if (_viewItem != null)
        {
            _viewItem.Close();
            _viewPanel.Controls.Remove(_viewItem);
        }
        _viewItem = _viewItemManager.GenerateViewItemUserControl();
        _viewItem.Dock = DockStyle.Fill;
        _viewPanel.Controls.Add(_viewItem);
        _viewItem.Init();
    }

    private void Setup()
    {
        using (Form dialog = new Form { Text = "Setup", Size = new Size(300, 150) })
        {
            Control properties = _viewItemManager.GenerateViewItemPropertiesUserControl();
            properties.Dock = DockStyle.Fill;
            dialog.Controls.Add(properties);
            dialog.ShowDialog(this);
        }
        ShowViewItem();
    }

    private void ShowOptions()
    {
        OptionsDialogPlugin options = _definition.OptionsDialogPlugins[0];
        using (Form dialog = new Form { Text = "Options - " + options.Name, Size = new Size(400, 300) })
        {
            Control page = options.GenerateUserControl();
            page.Dock = DockStyle.Fill;
            Button save = new Button { Text = "Save Changes", Dock = DockStyle.Bottom };
            save.Click += (sender, e) => { options.SaveChanges(); dialog.Close(); };
            dialog.Controls.Add(page);
            dialog.Controls.Add(save);
            dialog.ShowDialog(this);
        }
        options.Close();
    }

    private void SwitchTheme()
    {
        Theme theme = ClientControl.Instance.Theme;
        theme.ThemeType = theme.ThemeType == ThemeType.Dark ? ThemeType.Light : ThemeType.Dark;
        EnvironmentManager.Instance.SendMessage(new VideoOS.Platform.Messaging.Message(MessageId.SmartClient.ThemeChangedIndication));
        foreach (KeyValuePair<ToolStripButton, ViewItemToolbarPluginInstance> button in _buttons)
        {
            button.Key.Image = button.Value.Icon;
        }
    }

    /// <summary>
    /// Exports into the Data folder beside this program's folder, where an offline start reads it.
    /// </summary>
    private void Export()
    {
        string folder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "Data"));
        Directory.CreateDirectory(folder);
        if (_definition.IncludeInExport)
        {
            // Only the add-in's export manager runs; the Smart Client's export also writes the
            // recorded video, which this stub leaves out.
            _definition.GenerateExportManager(folder).StartExport();
        }
        MessageBox.Show(this, "Exported to " + folder, "Export");
    }
}

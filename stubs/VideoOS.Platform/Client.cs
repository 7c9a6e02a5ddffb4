// Stand-in for the Smart Client SDK (VideoOS.Platform.Client and VideoOS.Platform.UI), written from
// the add-in's calls: the plugin base classes, the property store, the theme, the image viewer and
// the item picker.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform.Client
{
    public enum ThemeType
    {
        Dark,
        Light
    }

    public enum WorkSpaceState
    {
        Normal
    }

    public enum ToolbarPluginOverflowMode
    {
        AllowOverflow
    }

    public class Theme
    {
        public ThemeType ThemeType { get; set; }
    }

    /// <summary>
    /// A plugin's properties, kept in one XML file named after its class in
    /// EnvironmentManager.Instance.ConfigurationFolder.
    /// </summary>
    public abstract class PropertyStore
    {
        private readonly Dictionary<string, string> _properties = new Dictionary<string, string>();

        private string FileName
        {
            get { return Path.Combine(EnvironmentManager.Instance.ConfigurationFolder, GetType().Name + ".xml"); }
        }

        public void SetProperty(string key, string value)
        {
            _properties[key] = value;
        }

        public string GetProperty(string key)
        {
            string value;
            _properties.TryGetValue(key, out value);
            return value;
        }

        public ICollection GetPropertyKeys()
        {
            return _properties.Keys.ToList();
        }

        public XmlNode SerializeToXmlNode()
        {
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("properties");
            foreach (KeyValuePair<string, string> property in _properties)
            {
                XmlElement element = document.CreateElement("property");
                element.SetAttribute("key", property.Key);
                element.SetAttribute("value", property.Value);
                root.AppendChild(element);
            }
            document.AppendChild(root);
            return root;
        }

        public void Deserialize(XmlNode node)
        {
            _properties.Clear();
            foreach (XmlElement element in node.SelectNodes("property"))
            {
                _properties[element.GetAttribute("key")] = element.GetAttribute("value");
            }
        }

        /// <summary>
        /// Every instance of one plugin class writes the same file, so two view items of the same
        /// kind would overwrite each other's properties in this stub, whereas the Smart Client
        /// keeps each view item's properties with its own view.
        /// </summary>
        public void SaveProperties()
        {
            Directory.CreateDirectory(EnvironmentManager.Instance.ConfigurationFolder);
            SerializeToXmlNode().OwnerDocument.Save(FileName);
        }

        /// <summary>
        /// The stand-in has one user, so global and per-user properties share the one file.
        /// </summary>
        public void LoadProperties(bool global)
        {
            if (File.Exists(FileName))
            {
                XmlDocument document = new XmlDocument();
                document.Load(FileName);
                Deserialize(document.DocumentElement);
            }
        }
    }

    public abstract class OptionsDialogPlugin : PropertyStore
    {
        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public abstract void Init();

        public abstract void Close();

        public abstract OptionsDialogUserControl GenerateUserControl();

        public abstract bool SaveChanges();
    }

    public class OptionsDialogUserControl : UserControl
    {
    }

    public abstract class ViewItemPlugin
    {
        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public abstract Image Icon { get; }

        public abstract void Init();

        public abstract void Close();

        public abstract ViewItemManager GenerateViewItemManager();
    }

    /// <summary>
    /// The host loads a view item's saved properties, then calls PropertiesLoaded.
    /// </summary>
    public abstract class ViewItemManager : PropertyStore
    {
        public virtual void PropertiesLoaded()
        {
        }

        public abstract ViewItemUserControl GenerateViewItemUserControl();

        public virtual ViewItemPropertiesUserControl GenerateViewItemPropertiesUserControl()
        {
            return null;
        }
    }

    public class ViewItemUserControl : UserControl
    {
        public virtual void Init()
        {
        }

        public virtual void Close()
        {
        }
    }

    public class ViewItemPropertiesUserControl : UserControl
    {
    }

    public class ViewItemToolbarPlaceDefinition
    {
        public List<Guid> ViewItemIds { get; set; }

        public List<Guid> WorkSpaceIds { get; set; }

        public List<WorkSpaceState> WorkSpaceStates { get; set; }
    }

    public abstract class ViewItemToolbarPlugin
    {
        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public abstract ToolbarPluginOverflowMode ToolbarPluginOverflowMode { get; }

        /// <summary>
        /// Filled in Init; the host shows the button only where it names the view item, workspace and state.
        /// </summary>
        public ViewItemToolbarPlaceDefinition ViewItemToolbarPlaceDefinition { get; } = new ViewItemToolbarPlaceDefinition();

        public abstract void Init();

        public abstract void Close();

        public abstract ViewItemToolbarPluginInstance GenerateViewItemToolbarPluginInstance();
    }

    public abstract class ViewItemToolbarPluginInstance
    {
        public string Title { get; set; }

        public string Tooltip { get; set; }

        public Image Icon { get; set; }

        public abstract void Init(Item viewItemInstance, Item window);

        public abstract void Activate();

        public abstract void Close();
    }

    /// <summary>
    /// Shows a camera. The stand-in has no video: it paints a plain frame that names the camera and
    /// its current preset, and repaints when a trigger command moves a camera.
    /// </summary>
    public class ImageViewerControl : UserControl
    {
        private Item _camera;
        private object _triggerReceiver;

        public FQID CameraFQID { get; set; }

        public void Connect()
        {
            _camera = Configuration.Instance.GetItem(CameraFQID.ObjectId, CameraFQID.Kind);
            _triggerReceiver = EnvironmentManager.Instance.RegisterReceiver(
                delegate { Invalidate(); return null; }, new MessageIdFilter(MessageId.Control.TriggerCommand));
            Invalidate();
        }

        public void Close()
        {
            EnvironmentManager.Instance.UnRegisterReceiver(_triggerReceiver);
            Dispose();
        }

        public Bitmap GetCurrentDisplayedImageAsBitmap()
        {
            Bitmap image = new Bitmap(Math.Max(Width, 1), Math.Max(Height, 1));
            using (Graphics graphics = Graphics.FromImage(image))
            {
                Render(graphics);
            }
            return image;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Render(e.Graphics);
        }

        private void Render(Graphics graphics)
        {
            graphics.Clear(Color.Black);
            string text = _camera == null ? "No camera" : _camera.Name;
            if (_camera != null && _camera.CurrentPreset != null)
            {
                text += " - " + _camera.CurrentPreset.Name;
            }
            graphics.DrawString(text, Font, Brushes.White, 8, 8);
        }
    }
}

namespace VideoOS.Platform.UI
{
    /// <summary>
    /// Lets the user pick one of the given items of the kind in KindFilter.
    /// </summary>
    public class ItemPickerForm : Form
    {
        private readonly ListBox _items = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Name" };

        public ItemPickerForm()
        {
            Text = "Select item";
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            Controls.Add(_items);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public Guid KindFilter { get; set; }

        public Item SelectedItem
        {
            get { return (Item)_items.SelectedItem; }
        }

        public void Init(List<Item> items)
        {
            _items.Items.AddRange(items.Where(item => item.FQID.Kind == KindFilter).ToArray());
        }
    }
}

// Stand-in for the Smart Client SDK (VideoOS.Platform), written from the add-in's calls: the message
// bus, the host's cameras and presets, its theme and workspaces, and the plugin definition.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using VideoOS.Platform.Client;
using VideoOS.Platform.Messaging;

namespace VideoOS.Platform
{
    public class EnvironmentManager
    {
        public static readonly EnvironmentManager Instance = new EnvironmentManager();

        private readonly Dictionary<object, KeyValuePair<MessageReceiver, MessageIdFilter>> _receivers =
            new Dictionary<object, KeyValuePair<MessageReceiver, MessageIdFilter>>();

        public string EnvironmentProduct
        {
            get { return "Smart Client stand-in"; }
        }

        public bool SmartClientInOfflineMode { get; set; }

        /// <summary>
        /// Where the property stores keep their XML files; the host or a test sets it.
        /// </summary>
        public string ConfigurationFolder { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SmartClientStandIn");

        public object RegisterReceiver(MessageReceiver receiver, MessageIdFilter filter)
        {
            object handle = new object();
            _receivers.Add(handle, new KeyValuePair<MessageReceiver, MessageIdFilter>(receiver, filter));
            return handle;
        }

        public void UnRegisterReceiver(object handle)
        {
            if (handle != null)
            {
                _receivers.Remove(handle);
            }
        }

        /// <summary>
        /// Calls, on the caller's thread, each receiver whose filter names the message's id.
        /// </summary>
        public void SendMessage(Message message, FQID destination = null)
        {
            foreach (KeyValuePair<MessageReceiver, MessageIdFilter> receiver in _receivers.Values.ToList())
            {
                if (receiver.Value.MessageId == message.MessageId)
                {
                    receiver.Key(message, destination, null);
                }
            }
        }
    }

    public class ClientControl
    {
        public static readonly ClientControl Instance = new ClientControl();
        public static readonly Guid LiveBuildInWorkSpaceId = new Guid("5C2E6AC1-5E0B-4C8D-9C6B-4A3D6F1E0A01");
        public static readonly Guid PlaybackBuildInWorkSpaceId = new Guid("5C2E6AC1-5E0B-4C8D-9C6B-4A3D6F1E0A02");

        public Theme Theme { get; } = new Theme();

        /// <summary>
        /// Takes what its caller passes: the stand-in host has no theming of its own to apply.
        /// </summary>
        public void RegisterUIControlForAutoTheming(object control)
        {
        }

        public ImageViewerControl GenerateImageViewerControl()
        {
            return new ImageViewerControl();
        }
    }

    public static class Kind
    {
        public static readonly Guid Camera = new Guid("5C2E6AC1-5E0B-4C8D-9C6B-4A3D6F1E0B01");
        public static readonly Guid Preset = new Guid("5C2E6AC1-5E0B-4C8D-9C6B-4A3D6F1E0B02");
    }

    public class FQID
    {
        public FQID(Guid objectId, Guid kind)
        {
            ObjectId = objectId;
            Kind = kind;
        }

        public Guid ObjectId { get; private set; }

        public Guid Kind { get; private set; }
    }

    public class Item
    {
        internal readonly List<Item> Children = new List<Item>();
        internal Item Parent;

        public Item(FQID fqid, string name)
        {
            FQID = fqid;
            Name = name;
        }

        public FQID FQID { get; private set; }

        public string Name { get; private set; }

        /// <summary>
        /// For a camera, the preset that the last trigger command moved it to.
        /// </summary>
        public Item CurrentPreset { get; internal set; }

        public List<Item> GetChildren()
        {
            return new List<Item>(Children);
        }
    }

    /// <summary>
    /// The host's cameras and their PTZ presets, as its command line gives them; ids follow the names,
    /// so a camera kept in a view item is found again after a restart.
    /// </summary>
    public class Configuration
    {
        public static readonly Configuration Instance = new Configuration();

        private readonly List<Item> _cameras = new List<Item>();

        private Configuration()
        {
            EnvironmentManager.Instance.RegisterReceiver(TriggerCommandHandler, new MessageIdFilter(MessageId.Control.TriggerCommand));
        }

        public Item AddCamera(string name, IEnumerable<string> presets)
        {
            Item camera = new Item(new FQID(IdOf(name), Kind.Camera), name);
            foreach (string preset in presets)
            {
                camera.Children.Add(new Item(new FQID(IdOf(name + "/" + preset), Kind.Preset), preset) { Parent = camera });
            }
            _cameras.Add(camera);
            return camera;
        }

        public List<Item> GetItems()
        {
            return new List<Item>(_cameras);
        }

        public Item GetItem(Guid objectId, Guid kind)
        {
            return _cameras.Concat(_cameras.SelectMany(camera => camera.Children))
                .FirstOrDefault(item => item.FQID.ObjectId == objectId && item.FQID.Kind == kind);
        }

        private static Guid IdOf(string name)
        {
            using (MD5 md5 = MD5.Create())
            {
                return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(name)));
            }
        }

        private object TriggerCommandHandler(Message message, FQID destination, FQID sender)
        {
            Item preset = destination == null ? null : GetItem(destination.ObjectId, Kind.Preset);
            if (preset != null)
            {
                preset.Parent.CurrentPreset = preset;
            }
            return null;
        }
    }

    public abstract class PluginDefinition
    {
        public abstract Guid Id { get; }

        public abstract string Name { get; }

        public virtual List<ViewItemPlugin> ViewItemPlugins
        {
            get { return new List<ViewItemPlugin>(); }
        }

        public virtual List<OptionsDialogPlugin> OptionsDialogPlugins
        {
            get { return new List<OptionsDialogPlugin>(); }
        }

        public virtual List<ViewItemToolbarPlugin> ViewItemToolbarPlugins
        {
            get { return new List<ViewItemToolbarPlugin>(); }
        }

        /// <summary>
        /// When true, the host asks GenerateExportManager for a manager each time it exports.
        /// </summary>
        public virtual bool IncludeInExport
        {
            get { return false; }
        }

        public abstract void Init();

        public abstract void Close();

        public virtual ExportManager GenerateExportManager(string destinationFolder)
        {
            return null;
        }
    }

    public abstract class ExportManager
    {
        protected ExportManager(string destinationFolder)
        {
            DestinationFolder = destinationFolder;
        }

        public string DestinationFolder { get; private set; }

        public abstract void StartExport();
    }
}
